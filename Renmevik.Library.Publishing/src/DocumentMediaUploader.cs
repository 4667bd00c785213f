/*
 * Uploads a document's media through a background upload manager. One visitor walks the document
 * and queues transfer jobs under m_transferJobSessionId, and a second visitor walks it again to
 * remap media paths. Both visitors receive the same managers and session id.
 */
using Renmevik.Library.Base;
using Renmevik.Library.Publishing.Resources;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Publishing
{
    public class DocumentMediaUploader : DocumentMediaUploaderBase
    {
        public DocumentMediaUploader(Document document
            , IMediaManager mediaManager
            , long collectionId
            , ISessionManager sessionManager
            , IBackgroundUploadManager backgroundUploadManager
            )
            : base(document, mediaManager, collectionId, sessionManager, backgroundUploadManager)
        {

        }

        protected override void QueueTransferJobs()
        {
            EnsureThreadUICulture();

            MediaUploadVisitor visitor = new MediaUploadVisitor(m_backgroundUploadManager, m_mediaManager, m_transferJobSessionId);
            visitor.Logger = Logger;

            m_targetDocument.Accept(visitor);

            // Bind to the transfer job updates
            foreach (IBackgroundTransferJob job in m_backgroundUploadManager.GetJobsInSession(m_transferJobSessionId))
            {
                job.BackgroundWorkModified += OnTransferJobModified;
                job.BackgroundWorkFailed += OnTransferJobFailed;
                job.BackgroundWorkCompleted += OnTransferJobCompleted;
            }
        }

        protected override void RemapMediaPaths()
        {
            // Receives the same upload manager, media manager and session id that
            // QueueTransferJobs gave its visitor.
            UploadRemapVisitor visitor = new UploadRemapVisitor(m_backgroundUploadManager, m_mediaManager, m_transferJobSessionId);
            visitor.Logger = Logger;

            m_targetDocument.Accept(visitor);
        }
    }
}
