#region Imports
using System;
using System.Collections.Generic;

using Renmevik.Common;
using Renmevik.Library.Publishing;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;

using RenmevikModel = Renmevik.Model;
using PairMetaData = System.Collections.Generic.KeyValuePair<string, string>;
using Renmevik.Library.Base;
#endregion

namespace Renmevik.Library.Synchronization.RemoteDocumentToCreate
{
	#region DocumentMediaUploader
	/// A class encapsulating the processing of a single document in the batch.
	public class DocumentMediaUploader : DocumentMediaUploaderBase
	{
		#region Construction

		/// <summary>
		/// Construction
		/// </summary>
		/// <param name="srcDocument"></param>
		/// <param name="targetDocument"></param>
		/// <param name="mediaManager"></param>
		/// <param name="collectionId"></param>
		/// <param name="sessionManager"></param>
		/// <param name="backgroundUploadManager"></param>
		public DocumentMediaUploader(Document srcDocument, Document targetDocument, IMediaManager mediaManager, Int64 collectionId, Model.Session.ISessionManager sessionManager, IBackgroundUploadManager backgroundUploadManager) :
			base(targetDocument, mediaManager, collectionId, sessionManager, backgroundUploadManager)

		{
			m_sourceDocument = srcDocument;
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Message queueing
		/// </summary>
		protected override void QueueTransferJobs()
		{
			// ensure the thread has the same culture as the UI
			EnsureThreadUICulture();
			MediaUploadVisitor mediaUploadVisitor = new MediaUploadVisitor(m_backgroundUploadManager, m_mediaManager, m_transferJobSessionId);
			mediaUploadVisitor.Logger = Logger;
			m_targetDocument.Accept(mediaUploadVisitor);
			RegisterToJobsInSession(m_transferJobSessionId);
		}

		protected override void RemapMediaPaths()
		{
			// remap local paths to remote path
			UploadRemapVisitor uploadRemapVisitor = new UploadRemapVisitor(m_backgroundUploadManager, m_mediaManager, m_transferJobSessionId);
			uploadRemapVisitor.SourcePath = UploadRemapVisitor.PathType.LocalPath;
			uploadRemapVisitor.PathToMap = UploadRemapVisitor.PathType.LocalPath;
			uploadRemapVisitor.Logger = Logger;
			m_targetDocument.Accept(uploadRemapVisitor);

			// remap remote path to remote path
			UploadRemapVisitor uploadRemapVisitor2 = new UploadRemapVisitor(m_backgroundUploadManager, m_mediaManager, m_transferJobSessionId);
			uploadRemapVisitor2.SourcePath = UploadRemapVisitor.PathType.RemotePath;
			uploadRemapVisitor2.PathToMap = UploadRemapVisitor.PathType.RemotePath;
			uploadRemapVisitor2.Logger = Logger;
			m_sourceDocument.Accept(uploadRemapVisitor2);
		}
		#endregion

		#region Attributes

		private Document m_sourceDocument;

		#endregion
	}
	#endregion
}
