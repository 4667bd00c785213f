#region Imports
using System;
using System.Collections.Generic;
using System.Linq;


using Renmevik.DCPSecurity;
using Renmevik.Common;
using Renmevik.Model.Session;
using Renmevik.DCPSecurity.Base;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Library.Publishing;



using RenmevikModel = Renmevik.Model;
using PairMetaData = System.Collections.Generic.KeyValuePair<string, string>;
using Renmevik.Library.Base;

#endregion

namespace Renmevik.Library.Synchronization.RemoteDocumentToCreate
{
	#region DocumentMediaConverter 
	/// <summary>
	/// Class responsible for the media conversion for the creation job, from remote to local
	/// </summary>
	public class DocumentMediaConverter : DocumentMediaConverterBase
	{
		#region Construction / Destruction
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="localDocument"></param>
		/// <param name="remoteDocument"></param>
		/// <param name="mediaManager"></param>
		/// <param name="mediaConversionManager"></param>
		public DocumentMediaConverter(Document localDocument, Document remoteDocument, IMediaManager mediaManager, IMediaConversionManager mediaConversionManager = null)
			: base(mediaManager, mediaConversionManager)
		{
			m_localDocument = localDocument;
			m_remoteDocument = remoteDocument;

			// we don't need to upload destination to dropbox, we want local media and source is remote.
			State = BackgroundWorkerState.SuppressSourceAndKeepDestination;
		} 
		#endregion 
 
		#region MediaConverterManagerBase

		protected override void RemapMediaPaths()
		{
			// remap remote path to local paths
			ConversionRemapVisitor conversionRemapVisitor2 = new ConversionRemapVisitor( m_mediaConversionManager, m_mediaManager, m_conversionJobSessionId);
			conversionRemapVisitor2.SourcePath = ConversionRemapVisitor.PathType.LocalPath;
			conversionRemapVisitor2.PathToMap = ConversionRemapVisitor.PathType.LocalPath;
			conversionRemapVisitor2.Logger = Logger;
			m_remoteDocument.Accept(conversionRemapVisitor2);

			// remap local path to remote path
			ConversionRemapVisitor conversionRemapVisitor = new ConversionRemapVisitor( m_mediaConversionManager, m_mediaManager, m_conversionJobSessionId);
			conversionRemapVisitor.SourcePath = ConversionRemapVisitor.PathType.LocalPath;
			conversionRemapVisitor.PathToMap = ConversionRemapVisitor.PathType.RemotePath;
			conversionRemapVisitor.Logger = Logger;
			m_localDocument.Accept(conversionRemapVisitor);
		}

		protected override void QueueConversionJobs()
		{
			Guard.ThrowExceptionIf<InvalidOperationException>(
				ConvertThumbnails && m_thumbnailSettings == null,
				"QueueTransferJobs: no thumbnail settings");
			Guard.ThrowExceptionIf<InvalidOperationException>(
				ConvertVideos && m_encodingProfiles == null,
				"QueueTransferJobs: no encoding profiles");

			// Enqueue the uploads to the batch
			MediaConversionVisitor conversionVisitor = new MediaConversionVisitor(m_mediaConversionManager, m_mediaManager, m_conversionJobSessionId)
			{
				Logger = Logger,
				EncodingProfiles = m_encodingProfiles,
				ThumbnailSettings = m_thumbnailSettings,
				ConvertThumbnails = ConvertThumbnails,
				ConvertVideos = ConvertVideos,
				DestinationFolder = DestinationFolder
			};
			m_localDocument.Accept(conversionVisitor);

			// hook up to conversion events sent from the service
			foreach (var job in m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId))
			{
				job.ConversionJobModified += OnConversionJobModified;
				job.ConversionJobFailed += OnConversionJobFailed;
				job.ConversionJobCompleted += OnConversionJobCompleted;
			}
		}
		#endregion 


		#region  Members
		private Document m_remoteDocument;
		private Document m_localDocument;

		#endregion 
	}
	#endregion 
}
