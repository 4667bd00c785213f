using System.Linq;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Common;
using Renmevik.Library.Publishing;

namespace Renmevik.Library.Synchronization.RemoteDocumentToUpdate
{
	public class DocumentMediaUploader : DocumentMediaUploaderBase
	{
		private Document m_sourceDocument;

		public DocumentMediaUploader(Document srcDocument, Document targetDocument,
			IMediaManager mediaManager, long collectionId,
			ISessionManager sessionManager,
			IBackgroundUploadManager backgroundUploadManager)
			: base(targetDocument, mediaManager, collectionId, sessionManager, backgroundUploadManager)
		{
			m_sourceDocument = srcDocument;
		}

		protected override void OpenTransferSession()
		{
			string localFolder = (m_sourceDocument as IDocument).MediaRootDirRemote;

			m_backgroundUploadManager.OpenSession(m_transferJobSessionId,
				m_targetDocument.Uuid,
				m_targetCollectionId,
				m_sessionManager.SecurityToken,
				localFolder);
		}

		protected override void QueueTransferJobs()
		{
			// Make sure the Thread UI has the right language in case we add jobs from different documents
			EnsureThreadUICulture();

			// This call triggers the preparation of the document media to be uploaded
			var jobVisitor = new MediaUploadVisitor(m_backgroundUploadManager,
				m_mediaManager,
				m_transferJobSessionId);
			jobVisitor.Logger = Logger;
			m_targetDocument.Accept(jobVisitor);

			// Register OnTransferCompleted event associated with jobs inside the session
			RegisterToJobsInSession(m_transferJobSessionId);
		}

		protected override void RemapMediaPaths()
		{
			// Phase 1: Visit m_targetDocument to generate the target image paths

			var remappingVisitor = new UploadRemapVisitor(m_backgroundUploadManager,
				m_mediaManager,
				m_transferJobSessionId);
			remappingVisitor.SourcePath = UploadRemapVisitor.PathType.LocalPath;
			remappingVisitor.PathToMap = UploadRemapVisitor.PathType.LocalPath;
			remappingVisitor.Logger = Logger;

			m_targetDocument.Accept(remappingVisitor);

			// Phase 2: Copy the new paths from document in remote space to document in local space

			var transferVisitor = new CopyRemoteToLocalVisitor(m_mediaManager);

			m_targetDocument.Accept(transferVisitor);

			// Phase 3: Visit m_sourceDocument to generate the target image paths

			var remappingVisitor2 = new UploadRemapVisitor(m_backgroundUploadManager,
				m_mediaManager,
				m_transferJobSessionId);
			remappingVisitor2.SourcePath = UploadRemapVisitor.PathType.RemotePath;
			remappingVisitor2.PathToMap = UploadRemapVisitor.PathType.RemotePath;
			remappingVisitor2.Logger = Logger;

			m_sourceDocument.Accept(remappingVisitor2);
		}
	}
}
