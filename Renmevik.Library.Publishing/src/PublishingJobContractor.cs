/*
 * Runs a list of sub-jobs in order as one publishing job. PrepareWork calls the abstract
 * BookSubContractors, whose implementations add jobs through AddSubContractor; this subscribes the
 * contractor to each job's completed, failed and modified events. DoWorkInternal then loops:
 * StartNextJob resumes the first job that is not Completed, the worker waits for a response that
 * OnSubcontractedJobCompleted acknowledges, and user requests are checked before the next pick.
 * Suspend and Cancel are forwarded to the current sub-job while it runs. A sub-job that is
 * cancelled, suspended or fails drives the same change on the contractor. Clear clears every
 * sub-job and then detaches and removes them all.
 */
using System;
using Renmevik.Common;
using Renmevik.Library.Publishing.Resources;
using System.Collections.Generic;

namespace Renmevik.Library.Publishing
{
    public abstract class PublishingJobContractor : PublishingJobImp, IPublishingJobProgressAdvanced, IPublishingJobContractor
    {
        /// <summary>
        /// Contains all jobs that are to be processed by this contractor
        /// </summary>
        protected List<IPublishingJob> m_subcontractors = null;

        /// <summary>
        /// Represent the last booked job that has been analyzed by this generic
        /// contractor working loop; it is also the last one to be resumed.
        /// </summary>
        protected IPublishingJob m_currentSubcontractor = null;


        #region Abstract Methods
        /// <summary>
        /// Concrete instances should use the method to book all the sub contractors
        /// required by this job.
        /// </summary>
        protected abstract void BookSubContractors();
        #endregion

        #region Helpers
        public PublishingJobContractor()
            : base()
        {
            m_subcontractors = new List<IPublishingJob>();
        }
        #endregion

        #region Properties
        public override Renmevik.Component.ReporterLib.IComponentLogger Logger
        {
            // Only the setter is overridden, so reading Logger uses the base value. Setting it
            // also pushes the new logger to every sub-job booked so far.
            set
            {
                base.Logger = value;

                lock ( m_subcontractors )
                {
                    foreach ( IPublishingJob job in m_subcontractors )
                    {
                        job.Logger = Logger;
                    }
                }
            }
        }

        /// <summary>
        /// Progress is weighted by WorkLoad. Completed jobs count in full, the current job counts
        /// by its own Progress, and all other jobs count nothing. Example: A (2, completed), B (6,
        /// current at 0.5) and C (2, not started) give a work load of 10 and work done of 2 + 3 =
        /// 5, so the result is 0.5.
        /// </summary>
        public override double Progress
        {
            get
            {
                // not started
                if ( State == BackgroundWorkerState.Pending )
                    return 0;

                // completed
                if ( State == BackgroundWorkerState.Completed )
                    return 1;

                // With no booked jobs or no job started yet, nothing is counted as done.
                if ( m_subcontractors.Count == 0 )
                    return 0;

                if ( CurrentSubContractor == null )
                    return 0;

                float workLoad = 0;
                float workDone = 0;
                lock ( m_subcontractors )
                {
                    foreach ( IPublishingJob job in m_subcontractors )
                    {
                        workLoad += job.WorkLoad;
                        // completed
                        if ( job.State == BackgroundWorkerState.Completed )
                            workDone += job.WorkLoad;
                        else if ( job == CurrentSubContractor )
                            workDone += (float)((job.Progress) * job.WorkLoad);
                    }
                }

                // When every sub-job reports zero work load, the contractor reports itself as
                // fully done.
                if ( workLoad == 0 )
                    return 1;

                return workDone / workLoad;
            }
        }

        /// <summary>
        /// Only sub-jobs that implement IPublishingJobProgressAdvanced add bytes to the totals; all
        /// other sub-jobs are skipped.
        /// </summary>
        public JobProgress JobProgress
        {
            get
            {
                JobProgress jobProgress = new JobProgress();

                lock ( m_subcontractors )
                {
                    foreach ( IPublishingJob job in m_subcontractors )
                    {
                        if ( job is IPublishingJobProgressAdvanced )
                        {
                            JobProgress subJobProgress = ( job as IPublishingJobProgressAdvanced ).JobProgress;

                            jobProgress.BytesTotal += subJobProgress.BytesTotal;
                            jobProgress.BytesTransferred += subJobProgress.BytesTransferred;
                        }
                    }
                }

                if ( jobProgress.BytesTotal != 0 )
                {
                    // The percentage is truncated: 999 of 1000 bytes gives 99. When the byte total
                    // is zero, Percent keeps the value a new JobProgress starts with.
                    jobProgress.Percent = (int)(((double)jobProgress.BytesTransferred / (double)jobProgress.BytesTotal) * 100);
                }

                return jobProgress;
            }
        }

        public int NbrOfContractors
        {
            get
            {
                lock ( m_subcontractors )
                {
                    return m_subcontractors == null ? 0 : m_subcontractors.Count;
                }
            }
        }

        /// <summary>
        /// Returns the zero-based index of the current job in the list. It is 0 both when there is
        /// no current job and when the first job is current, and -1 if the current job is no longer
        /// in the list.
        /// </summary>
        public int CurrentContractor
        {
            get
            {
                if ( m_currentSubcontractor == null )
                    return 0;

                if ( m_subcontractors == null || m_subcontractors.Count == 0 )
                    return 0;

                lock ( m_subcontractors )
                {
                    return m_subcontractors.FindIndex(x => x == m_currentSubcontractor);
                }
            }
        }

        /// <summary>
        /// This is the current sub-job's own progress, unlike Progress, which weights all sub-jobs
        /// together.
        /// </summary>
        public double CurrentContractorProgress
        {
            get
            {
                if ( m_currentSubcontractor == null )
                    return 0;

                return m_currentSubcontractor.Progress;
            }
        }
        #endregion

        #region BackgroundJob

        /// <summary>
        /// After the base resume, the current sub-job is woken only if it is suspended or
        /// suspending; in any other state it is left as it is.
        /// </summary>
        public override void Resume()
        {
            base.Resume();

            if ( CurrentSubContractor != null )
            {
                if ( CurrentSubContractor.State == BackgroundWorkerState.Suspended || CurrentSubContractor.State == BackgroundWorkerState.Suspending )
                {
                    CurrentSubContractor.Resume();
                }
            }
        }

        /// <summary>
        /// With no live worker thread the state is set directly. Otherwise the request goes to a
        /// running sub-job, and that sub-job turning Suspended comes back through
        /// OnSubcontractedJobModified into Suspend again. On that second call the sub-job is no
        /// longer running, so the suspend events are signalled for the worker instead.
        /// </summary>
        public override void Suspend()
        {
            LogInfo(string.Format("{0}: Suspend ({1})", this.GetType(), Id));

            if ( m_workerThread == null || m_workerThread.IsAlive == false )
            {
                State = BackgroundWorkerState.Suspended;
            }
            else
            {
                State = BackgroundWorkerState.Suspending;

                if ( CurrentSubContractor != null && CurrentSubContractor.IsRunning )
                {
                    CurrentSubContractor.Suspend();
                }
                else
                {
                    m_resumeEvent.Reset();
                    m_suspendEvent.Set();
                }
            }
        }

        /// <summary>
        /// Works like Suspend. A live sub-job is cancelled first, its Cancelled state calls back
        /// into Cancel, and once the sub-job is not alive m_cancelEvent is set for the worker loop.
        /// </summary>
        public override void Cancel()
        {
            LogInfo(string.Format("{0}: Cancel ({1})", this.GetType(), Id));

            if ( m_workerThread == null || m_workerThread.IsAlive == false )
            {
                State = BackgroundWorkerState.Cancelled;
                Clear(true);
            }
            else
            {
                State = BackgroundWorkerState.Cancelling;

                if ( CurrentSubContractor != null && CurrentSubContractor.IsAlive )
                {
                    CurrentSubContractor.Cancel();
                }
                else
                {
                    m_cancelEvent.Set();
                }
            }
        }

        protected override void DoWorkInternal()
        {
            // The loop ends when StartNextJob finds no job whose state is anything but Completed.
            while ( StartNextJob() )
            {
                // Blocks until OnSubcontractedJobCompleted acknowledges; StartNextJob reset the
                // response before resuming the job.
                WaitAsyncCallResponse();
                //Monitor user request while waiting for the subJob to complete. IOMM-1873
                CheckUserRequest();
            }
        }

        protected override void PrepareWork()
        {
            base.PrepareWork();

            // Booking comes after the base preparation, so the list is filled before
            // DoWorkInternal starts picking jobs.
            BookSubContractors();
        }

        protected override void CheckUserRequest()
        {
            // A Suspending or Cancelling state re-enters Suspend or Cancel, which signals the
            // worker's events now that the sub-job has stopped.
            if ( State == BackgroundWorkerState.Suspending )
            {
                Suspend();
            }
            // CancelJob received
            else if ( State == BackgroundWorkerState.Cancelling )
            {
                Cancel();
            }
            base.CheckUserRequest();
        }

        /// <summary>
        /// Sub-jobs get the same nuke flag, and ReleaseSubContractors then detaches and drops them,
        /// so the list is empty after Clear.
        /// </summary>
        public override void Clear(bool nuke)
        {
            base.Clear(nuke);

            lock ( m_subcontractors )
            {
                foreach ( IPublishingJob job in m_subcontractors )
                {
                    job.Clear(nuke);
                }
            }

            ReleaseSubContractors();
        }
        #endregion

        #region Subcontractor management
        /// <summary>
        /// StartNextJob is the only caller of this setter, and it passes jobs taken from the list.
        /// The setter reads the new job's Description, so the value must not be null.
        /// </summary>
        protected IPublishingJob CurrentSubContractor
        {
            get
            {
                return m_currentSubcontractor;
            }
            set
            {
                if ( m_currentSubcontractor == value )
                    return;

                m_currentSubcontractor = value;
                NotifyBackgroundWorkModified("Progress");

                Description = m_currentSubcontractor.Description;
            }
        }

        /// <summary>
        /// Mirrors AddSubContractor for every job and empties the list. m_currentSubcontractor is
        /// left as it was.
        /// </summary>
        protected virtual void ReleaseSubContractors()
        {
            lock ( m_subcontractors )
            {
                foreach ( IPublishingJob job in m_subcontractors )
                {
                    job.BackgroundWorkCompleted -= OnSubcontractedJobCompleted;
                    job.BackgroundWorkFailed -= OnSubcontractedJobFailed;
                    job.BackgroundWorkModified -= OnSubcontractedJobModified;
                    job.Logger = null;
                }
                m_subcontractors.Clear();
            }
        }

        /// <summary>
        /// Handlers are attached before the job enters the list. Adding the same job twice
        /// subscribes it twice and lists it twice.
        /// </summary>
        protected void AddSubContractor(IPublishingJob job)
        {
            job.BackgroundWorkCompleted += OnSubcontractedJobCompleted;
            job.BackgroundWorkFailed += OnSubcontractedJobFailed;
            job.BackgroundWorkModified += OnSubcontractedJobModified;
            job.Logger = Logger;
            lock ( m_subcontractors )
            {
                m_subcontractors.Add(job);
            }
        }

        protected void RemoveSubContractor(IPublishingJob job)
        {
            job.BackgroundWorkCompleted -= OnSubcontractedJobCompleted;
            job.BackgroundWorkFailed -= OnSubcontractedJobFailed;
            job.BackgroundWorkModified -= OnSubcontractedJobModified;
            job.Logger = null;

            lock (m_subcontractors)
            {
                m_subcontractors.Remove(job);
            }
        }

        /// <summary>
        /// Jobs are tried in booking order. Any state other than Completed qualifies, so Pending,
        /// NotNeeded and Error jobs are all resumed.
        /// </summary>
        protected virtual bool StartNextJob()
        {
            lock (m_subcontractors)
            {
                foreach (IPublishingJob job in m_subcontractors)
                {
                    // skip completed jobs e.g DocumentImporter when document does not contain any external media
                    if (job.State != BackgroundWorkerState.Completed)
                    {
                        CurrentSubContractor = job;

                        // Subscribe to process completion before lauching job
                        ResetAsyncCallResponse();
                        // The response is reset before Resume, so a job that completes during
                        // Resume still releases the wait.
                        job.Resume();
                        State = BackgroundWorkerState.Running;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Events

        /// <summary>
        /// State changes come back from sub-jobs here. A Cancelled sub-job cancels the contractor
        /// and a Suspended sub-job suspends it. A running sub-job moves a WaitingForJob contractor
        /// back to Running. Progress notifications are raised again, and descriptions are copied.
        /// </summary>
        protected virtual void OnSubcontractedJobModified(IBackgroundWorker job, string propertyName)
        {
            if ( propertyName == "State" )
            {
                if ( job.State == BackgroundWorkerState.Cancelled )
                {
                    Cancel();
                }
                else if ( job.State == BackgroundWorkerState.Suspended )
                {
                    Suspend();
                }
                else if ( job.State == BackgroundWorkerState.Running && State == BackgroundWorkerState.WaitingForJob )
                {
                    State = BackgroundWorkerState.Running;
                }
            }
            else if ( propertyName == "Progress" )
            {
                NotifyBackgroundWorkModified("Progress");
            }
            else if ( propertyName == "Description" )
            {
                Description = job.Description;
            }
        }

        protected virtual void OnSubcontractedJobFailed(IBackgroundWorker job)
        {
            // The sub-job's error is copied onto the contractor before it cancels itself.
            Error = job.Error;
            Cancel();
        }

        protected virtual void OnSubcontractedJobCompleted(IBackgroundWorker job)
        {
            // Generic behavior for jobs waiting for sub contractors to complete
            AcknowledgeAsyncCallResponse();
        }
        #endregion
    }
}
