/*
 * Prepares a document's media for conversion, as the RemoteDocumentToUpdate variant of
 * DocumentMediaConverterBase, working on a local and a remote copy of the same document. Path
 * remapping runs a ConversionRemapVisitor over the remote document on local paths, then a second
 * one over the local document on remote paths. Both visitors are tied to the base's conversion
 * session id. Queuing walks the remote document with a MediaConversionVisitor and then attaches
 * this job's handlers to every conversion job the manager lists for that session.
 */
using System;
using System.Linq;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.Session;
using Renmevik.Publishing.MediaConversionService;

namespace Renmevik.Library.Synchronization.RemoteDocumentToUpdate
{
	public class DocumentMediaConverter : DocumentMediaConverterBase
	{
		private Document m_remoteDocument;
		private Document m_localDocument;

		/// <summary>
		/// The conversion manager may be omitted, in which case null is passed to the base.
		/// </summary>
		public DocumentMediaConverter(Document localDocument, Document remoteDocument,
			IMediaManager mediaManager, IMediaConversionManager mediaConversionManager = null)
			: base(mediaManager, mediaConversionManager)
		{
			m_localDocument = localDocument;
			m_remoteDocument = remoteDocument;

			State = Common.BackgroundWorkerState.Initialized;
		}

		protected override void RemapMediaPaths()
		{
			// Phase 1: Visit m_remoteDocument to generate the targets paths

			var conversionRemapVisitor = new ConversionRemapVisitor(m_mediaConversionManager,
				m_mediaManager,
				m_conversionJobSessionId);
			conversionRemapVisitor.SourcePath = ConversionRemapVisitor.PathType.LocalPath;
			conversionRemapVisitor.PathToMap = ConversionRemapVisitor.PathType.LocalPath;
			conversionRemapVisitor.Logger = Logger;

			m_remoteDocument.Accept(conversionRemapVisitor);

			// Phase 2: Copy the new paths from document in remote space to document in local space

			var conversionRemapVisitor2 = new ConversionRemapVisitor(m_mediaConversionManager,
				m_mediaManager,
				m_conversionJobSessionId);
			conversionRemapVisitor2.SourcePath = ConversionRemapVisitor.PathType.RemotePath;
			conversionRemapVisitor2.PathToMap = ConversionRemapVisitor.PathType.RemotePath;
			conversionRemapVisitor2.Logger = Logger;

			m_localDocument.Accept(conversionRemapVisitor2);
		}

		protected override void QueueConversionJobs()
		{
			// Settings are required only for the conversions that are switched on: with
			// ConvertThumbnails false, a null m_thumbnailSettings passes this check.
			if (ConvertThumbnails && m_thumbnailSettings == null) {
				throw new InvalidOperationException("QueueTransferJobs: no thumbnail settings");
			}
			if (ConvertVideos && m_encodingProfiles == null) {
				throw new InvalidOperationException("QueueTransferJobs: no encoding profiles");
			}

			var jobVisitor = new MediaConversionVisitor(m_mediaConversionManager,
				m_mediaManager,
				m_conversionJobSessionId) {
				Logger = Logger,
				EncodingProfiles = m_encodingProfiles,
				ThumbnailSettings = m_thumbnailSettings,
				ConvertThumbnails = ConvertThumbnails,
				ConvertVideos = ConvertVideos,
				DestinationFolder = DestinationFolder,
			};

			// This call triggers the preparation of the document media to be uploaded
			m_remoteDocument.Accept(jobVisitor);

			// Register to the conversion events of the jobs inside the session
			var conversionJobs = m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId).ToList();
			// ToList takes a snapshot of the session's jobs before the three event handlers are
			// attached to each of them.
			foreach (var conversionJob in conversionJobs) {
				conversionJob.ConversionJobModified += OnConversionJobModified;
				conversionJob.ConversionJobFailed += OnConversionJobFailed;
				conversionJob.ConversionJobCompleted += OnConversionJobCompleted;
			}
		}
	}
}
