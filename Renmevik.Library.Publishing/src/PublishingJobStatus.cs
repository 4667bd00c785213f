/*
 * Presents an IPublishingJob through the presenter's job-status interface. Each getter reads the
 * current job on demand and returns a neutral value (0, null or NONE) when no job is set.
 * Assigning Job moves the completed, modified and failed handlers from the old job to the new one.
 * Those handlers turn the job's notifications into property-change notifications for Progress,
 * State and Error.
 */
using Renmevik.Common;
using System;

namespace Renmevik.Library.Publishing
{
    public class PublishingJobStatus : BindableObject, Renmevik.Model.Presenter.IPresenterItemJobStatus
    {
        protected IPublishingJob m_job;

        public PublishingJobStatus()
        {
        }

        #region IPresenterItemJobStatus

        public virtual double Progress
        {
            get
            {
                if (m_job == null)
                    return 0;

                return m_job.Progress;
            }
        }

        public virtual Exception Error
        {
            get
            {
                if (m_job == null)
                    return null;

                return m_job.Error;
            }
        }

        public virtual Renmevik.Model.Presenter.PresenterItemJobType JobType
        {
            get
            {
                if (m_job == null)
                    return Model.Presenter.PresenterItemJobType.NONE;

                // Importers show as downloads and publishers as uploads; every other job type
                // reports NONE.
                if (m_job is DocumentImporter)
                    return Model.Presenter.PresenterItemJobType.DOWNLOAD;
                else if (m_job is DocumentPublisher)
                    return Model.Presenter.PresenterItemJobType.UPLOAD;

                return Model.Presenter.PresenterItemJobType.NONE;
            }
        }

        /// <summary>
        /// Several worker states share one presenter state. NotNeeded shows as PENDING, Cancelling
        /// and Suspending show as UPLOADING, and WaitingForJob shows as SUSPENDED. Any state not
        /// listed falls through to ERROR.
        /// </summary>
        public virtual Renmevik.Model.Presenter.PresenterItemJobState State
        {
            get
            {
                if (m_job == null)
                    return Model.Presenter.PresenterItemJobState.NONE;

                if (m_job.State == BackgroundWorkerState.Completed)
                    return Model.Presenter.PresenterItemJobState.COMPLETED;

                if (m_job.State == BackgroundWorkerState.Cancelled)
                    return Model.Presenter.PresenterItemJobState.CANCELLED;

                if (m_job.State == BackgroundWorkerState.NotNeeded || m_job.State == BackgroundWorkerState.Pending)
                    return Model.Presenter.PresenterItemJobState.PENDING;

                if (m_job.State == BackgroundWorkerState.Error)
                    return Model.Presenter.PresenterItemJobState.ERROR;

                if (m_job.State == BackgroundWorkerState.Running || m_job.State == BackgroundWorkerState.Cancelling || m_job.State == BackgroundWorkerState.Suspending)
                    return Model.Presenter.PresenterItemJobState.UPLOADING;

                if (m_job.State == BackgroundWorkerState.Suspended || m_job.State == BackgroundWorkerState.WaitingForJob)
                    return Model.Presenter.PresenterItemJobState.SUSPENDED;

                return Model.Presenter.PresenterItemJobState.ERROR;
            }
        }
        #endregion

        public IPublishingJob Job
        {
            get { return m_job; }
            set
            {
                // Assigning the job already held does nothing, so its handlers are not subscribed
                // a second time.
                if (m_job == value)
                {
                    return;
                }

                // Handlers come off the old job first, so it no longer raises changes on this
                // status.
                if (m_job != null)
                {
                    m_job.BackgroundWorkCompleted -= OnJobCompleted;
                    m_job.BackgroundWorkModified -= OnJobModified;
                    m_job.BackgroundWorkFailed -= OnJobFailed;
                }

                m_job = value;

                if (m_job != null)
                {
                    m_job.BackgroundWorkCompleted += OnJobCompleted;
                    m_job.BackgroundWorkModified += OnJobModified;
                    m_job.BackgroundWorkFailed += OnJobFailed;
                }
            }
        }

        /// <summary>
        /// Only Progress and State changes are forwarded; other property names, such as
        /// Description, are ignored.
        /// </summary>
        private void OnJobModified(IBackgroundWorker job, string propertyName)
        {
            if (propertyName == "Progress")
            {
                RaisePropertyChanged("Progress");
            }
            else if (propertyName == "State")
            {
                RaisePropertyChanged("State");
            }
        }

        private void OnJobCompleted(IBackgroundWorker job)
        {
            RaisePropertyChanged("State");
        }

        private void OnJobFailed(IBackgroundWorker job)
        {
            // A failure raises a change for Error only.
            RaisePropertyChanged("Error");
        }
    }
}
