/*
 * Exposes a synchronization job's type to the UI as a presenter job type. The JobType getter first
 * uses any type the base class already reports, and otherwise maps the concrete class of the job
 * held in m_job to the matching presenter value. It falls back to Unknown when no job is attached
 * or the job's class is not listed.
 */
using Renmevik.Library.Publishing;
using Renmevik.Model.Presenter;

namespace Renmevik.Library.Synchronization
{
    /// <summary>
    /// Defines handy status class to expose job properties (status and progress) to UI
    /// </summary>
    public class SynchronizationJobStatus : PublishingJobStatus
    {
        public SynchronizationJobStatus()
            : base()
        {
        }

        /// <summary>
        /// A job class without a branch here shows in the UI as Unknown.
        /// </summary>
        public override PresenterItemJobType JobType
        {
            get
            {
                // A base value other than NONE wins, so the class tests below run only when the
                // base reports NONE.
                if (base.JobType != PresenterItemJobType.NONE)
                    return base.JobType;

                // With no job attached there is nothing to test, so Unknown is returned at once.
                if (m_job == null)
                    return PresenterItemJobType.Unknown;

                // convert related job type
                if (m_job is LocalDocumentToCreate.LocalDocumentToCreateSyncJob)
                    return PresenterItemJobType.LocalDocumentToCreate;
                else
                    if (m_job is RemoteDocumentToCreate.RemoteDocumentToCreateSyncJob)
                    return PresenterItemJobType.RemoteDocumentToCreate;
                else
                    if (m_job is LocalDocumentToUpdate.LocalDocumentToUpdateSyncJob)
                    return PresenterItemJobType.LocalDocumentToUpdate;
                else
                    if (m_job is RemoteDocumentToUpdate.RemoteDocumentToUpdateSyncJob)
                    return PresenterItemJobType.RemoteDocumentToUpdate;
                else
                    if (m_job is LocalDocumentToDelete.LocalDocumentToDeleteSyncJob)
                    return PresenterItemJobType.LocalDocumentToDelete;
                else
                    if (m_job is RemoteDocumentToDelete.RemoteDocumentToDeleteSyncJob)
                    return PresenterItemJobType.RemoteDocumentToDelete;
                else
                    if (m_job is LocalMediaToDownload.MediaToDownloadSyncJob)
                    return PresenterItemJobType.MediaToDownload;
                else
                    if (m_job is LocalMediaToDelete.LocalMediaToDeleteSyncJob)
                    return PresenterItemJobType.MediaToDelete;
                else
                    return PresenterItemJobType.Unknown;
            }
        }
    }
}
