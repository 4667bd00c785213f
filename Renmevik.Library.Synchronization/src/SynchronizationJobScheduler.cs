using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Library.Synchronization.LocalDocumentToCreate;
using Renmevik.LibraryCore.WebServices;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renmevik.Library.Synchronization
{
    /// <summary>
    /// Manages the content of the synchronization job pool, with job
    /// scheduling and monitoring
    /// - creates a job from parameters
    /// - submits jobs and assesses congestion
    /// - schedules jobs from set of queues (pool)
    /// - provides a view of the synchronization activity
    /// </summary>
    internal class SynchronizationJobScheduler : BindableObject, ISynchronizationJobScheduler
    {
        public const MediaReferer OfflineDocumentMediaSet = (MediaReferer)1983;

        #region private fields

        /// <summary>
        /// Factory for synchonization jobs instanciation
        /// </summary>
        private ISynchronizationJobFactory m_synchronizationJobFactory;

        /// <summary>
        /// a logger for this component
        /// </summary>
        private Renmevik.Component.ReporterLib.IComponentLogger m_logger;

        /// <summary>
        /// Specifies the job item currently under treatment
        /// with optionally all entities that have initiated it
        /// </summary>
        private JobItem m_currentJobItem;

        /// <summary>
        /// The actual job queue
        /// </summary>
        private List<JobItem> m_scheduledJobs = new List<JobItem>();

        /// <summary>
        /// Current state of the manager
        /// </summary>
        private SchedulerState m_state;

        /// <summary>
        /// State to be restored in some specific cases (i.e. when cancelling)
        /// </summary>
        private SchedulerState m_stateToRestore;

        /// <summary>
        /// An instance to manage jobs prioritisation
        /// </summary>
        private SynchronizationJobPrioritizer m_prioritizer = new SynchronizationJobPrioritizer();

        /// <summary>
        /// Id of the current reconciliation session
        /// </summary>
        private Guid m_reconciliationSessionId = Guid.Empty;

        /// <summary>
        /// Number of submitted reconciliation jobs in current session
        /// </summary>
        private int m_nbrOfJobsInReconciliationSession;

        /// <summary>
        /// Statust ow known sessions. True means failed.
        /// </summary>
        private Dictionary<Guid, bool> m_sessionCompletionStatus = new Dictionary<Guid, bool>();

        #endregion private fields


        #region public methods

        public SynchronizationJobScheduler(
            ISynchronizationJobFactory synchronizationJobFactory,
            Renmevik.Component.ReporterLib.IComponentLogger logger)
            : base()
        {
            // save factory instance
            m_synchronizationJobFactory = synchronizationJobFactory;
            m_logger = logger;

            m_state = SchedulerState.Idle;
        }

        /// <summary>
        /// Current state of the scheduler
        /// </summary>
        public SchedulerState State
        {
            get { return m_state; }
            protected set
            {
                if (value == m_state)
                    return;

                m_state = value;

                Component.ReporterLib.LogHelper.LogInfo(m_logger, string.Format("SynchronizationJobScheduler: state switching to {0}", m_state));
                RaisePropertyChanged("State");
            }
        }

        /// <summary>
        /// Indicates progress state (0.0 to 1.0) of jobs of current initiator 
        /// session from when submission has started (SubmissionStarted command) to now.
        /// </summary>
        public double Progress
        {
            get
            {
                if (m_nbrOfJobsInReconciliationSession == 0)
                    return 0.0;
                if (PendingJobsCount == 0)
                    return 1.0;

                int terminatedJobs = m_nbrOfJobsInReconciliationSession - PendingReconciliationJobs;
                double currentJobProgress = (CurrentJob != null) ? CurrentJob.Progress : 0.0;
                double progressVal = (terminatedJobs + currentJobProgress) / m_nbrOfJobsInReconciliationSession;
                return progressVal;
            }
        }

        /// <summary>
        /// Counts jobs currently in queue
        /// </summary>
        public int PendingJobsCount
        {
            get
            {
                return m_scheduledJobs.Count;
            }
        }

        /// <summary>
        /// Indicates if job queue contains reconciliation jobs
        /// </summary>
        public bool HasReconciliationJobs
        {
            get
            {
                return ((m_scheduledJobs.Find(x => x.Initiator == SynchronizationJobInitiator.Reconciliation) != null) ||
                        ((CurrentJobItem != null) && (CurrentJobItem.Initiator == SynchronizationJobInitiator.Reconciliation)));
            }
        }

        /// <summary>
        /// Indicates if job queue contains local action jobs
        /// </summary>
        public bool HasLocalActionJobs
        {
            get
            {
                return m_scheduledJobs.Find(x => x.Initiator == SynchronizationJobInitiator.LocalAction) != null;
            }
        }

        /// <summary>
        /// Get the list of remote synchronization jobs (pending and active)
        /// </summary>
        public IReadOnlyCollection<JobItem> SynchronizationJobs
        {
            get { return m_scheduledJobs.AsReadOnly(); }
        }

        /// <summary>
        /// Resumes the synchronisation process
        /// </summary>
        public void Run()
        {
            if ((State == SchedulerState.Starting) ||
                (State == SchedulerState.Idle) ||
                (State == SchedulerState.Resuming))
                return;

            if (State == SchedulerState.Cancelling)
            {
                m_stateToRestore = SchedulerState.Idle;
                return;
            }

            State = SchedulerState.Resuming;

            StartNextJobOrResumeCurrent();
        }

        /// <summary>
        /// Pause scheduler untill explicitly resumed (by calling run)
        /// or new job is submitted
        /// </summary>
        public void Pause()
        {
            if ((State == SchedulerState.Pausing) || (State == SchedulerState.Paused))
                return;

            if (State == SchedulerState.Cancelling)
            {
                m_stateToRestore = SchedulerState.Paused;
                return;
            }

            if ((CurrentJob != null) && CurrentJob.IsRunning)
            {
                // if a job is being handled, suspends it
                // and state will evolve to paused when job is effectively suspended.
                State = SchedulerState.Pausing;
                CurrentJobItem.SynchronizationJob.Suspend();
            }
            else
            {
                // else scheduler is directly paused, no more job could be triggered
                State = SchedulerState.Paused;
            }
        }

        /// <summary>
        /// Cancel all jobs
        /// </summary>
        public void Cancel()
        {
            if (State != SchedulerState.Cancelling)
                m_stateToRestore = State;
            State = SchedulerState.Cancelling;

            if ((CurrentJob != null) && CurrentJob.IsRunning)
            {
                CurrentJobItem.SynchronizationJob.Cancel();
            }
            else
            {
                // no job is currently being treated
                // simply clear queue
                CurrentJobItem = null;

                // remove reconciliation jobs from queue
                RemoveJobsFrom(SynchronizationJobInitiator.Reconciliation);

                // remove package handling jobs from queue
                RemoveJobsFrom(SynchronizationJobInitiator.LocalAction);

                // job queue is now empty, manager is idle
                if (SynchronizationCancelled != null)
                    SynchronizationCancelled();

                State = SchedulerState.Cancelled;
                State = (m_stateToRestore == SchedulerState.Starting) ? SchedulerState.Idle : m_stateToRestore;
            }
        }

        /// <summary>
        /// Prepares the manager to receive reconciliation jobs for a new session
        /// </summary>
        public void StartReconciliationSubmission(Guid reconciliationId)
        {
            if (State == SchedulerState.Cancelling)
                throw new InvalidOperationException("SynchronizationJobScheduler: can not start reconciliation submission while in Cancelling state");
            if (m_reconciliationSessionId != Guid.Empty)
                throw new InvalidOperationException("SynchronizationJobScheduler: can not start reconciliation submission while previous has not completed");

            m_nbrOfJobsInReconciliationSession = 0;
            m_reconciliationSessionId = reconciliationId;
        }

        /// <summary>
        /// Indicates that all reconciliation jobs have been submitted for a new session
        /// </summary>
        public void EndReconciliationSubmission(Guid reconciliationId)
        {
            // get nb of jobs in session
            m_nbrOfJobsInReconciliationSession = m_scheduledJobs.FindAll(x => x.SessionId == reconciliationId).Count;

            // if no job has been submitted during 
            if (m_nbrOfJobsInReconciliationSession == 0)
            {
                NotifySessionCompleted(reconciliationId);
            }
            else
            {
                m_sessionCompletionStatus.Add(reconciliationId, false);
            }

            RaisePropertyChanged("Progress");

            Component.ReporterLib.LogHelper.LogInfo(m_logger, "End of reconciliation submission =======================");
            LogSynchronizationJobQueue();
            Component.ReporterLib.LogHelper.LogInfo(m_logger, "========================================================");

            m_reconciliationSessionId = Guid.Empty;


            // inform state machine
            // start process if idle
            if (CurrentJob == null)
            {
                StartNextJobOnCondition();
            }
        }

        /// <summary>
        /// Submks a document reconciliation job for synchronization
        /// </summary>
        public void SubmitDocumentReconciliationJob(ReconciliationType reconciliationType, DCPReference localReference, DCPReference remoteReference)
        {
            if (State == SchedulerState.Cancelling)
                throw new InvalidOperationException("SynchronizationJobScheduler: can not submit jobs while in Cancelling state");

            try
            {
                ISynchronizationJob job = m_synchronizationJobFactory.CreateDocumentSynchronizationJob(DocumentReconciliationTypeToJobType(reconciliationType), localReference, remoteReference, true);

                if (job == null)
                    throw new Exception(
                        string.Format("SynchronizationJobScheduler: request rejected, job type not supported ({0})",
                        DocumentReconciliationTypeToJobType(reconciliationType)));

                QueueSynchronizationJob(job, m_reconciliationSessionId, 0);
            }
            catch (Exception e)
            {
                Exception ee = new Exception("SynchronizationJobScheduler: job submission failed. Details follow.", e);

                Component.ReporterLib.LogHelper.LogException(m_logger, ee);
            }
        }

        /// <summary>
        /// Submks a collection reconciliation job for synchronization
        /// </summary>
        public void SubmitCollectionReconciliationJob(ReconciliationType reconciliationType, DCPReference localReference, DCPReference remoteReference)
        {
            if (State == SchedulerState.Cancelling)
                throw new InvalidOperationException("SynchronizationJobScheduler: can not submit jobs while in Cancelling state");

            try
            {
                ISynchronizationJob job = m_synchronizationJobFactory.CreateCollectionSynchronizationJob(CollectionReconciliationTypeToJobType(reconciliationType), localReference, remoteReference, true);

                if (job == null)
                    throw new Exception(
                        string.Format("SynchronizationJobScheduler: request rejected, job type not supported ({0})",
                        CollectionReconciliationTypeToJobType(reconciliationType)));

                QueueSynchronizationJob(job, m_reconciliationSessionId, 0);
            }
            catch (Exception e)
            {
                Exception ee = new Exception("SynchronizationJobScheduler: job submission failed. Details follow.", e);

                Component.ReporterLib.LogHelper.LogException(m_logger, ee);
            }
        }

        /// <summary>
        /// Submit an ownership reconciliation job for synchronization
        /// </summary>
        public void SubmitOwnershipReconciliationJob(SynchSnapshot snapshot)
        {
            if (State == SchedulerState.Cancelling)
                throw new InvalidOperationException("SynchronizationJobScheduler: can not submit jobs while in Cancelling state");

            try
            {
                ISynchronizationJob job = m_synchronizationJobFactory.CreateOwnershipSynchronizationJob(snapshot, true);

                if (job == null)
                    throw new Exception("SynchronizationJobScheduler: cannot create document ownership update synchronization job");

                QueueSynchronizationJob(job, m_reconciliationSessionId, 0);
            }
            catch (Exception e)
            {
                Exception ee = new Exception("SynchronizationJobScheduler: job submission failed. Details follow.", e);

                Component.ReporterLib.LogHelper.LogException(m_logger, ee);
            }
        }

        /// <summary>
        /// Submks a local action job for synchronization
        /// </summary>
        public void SubmitLocalActionJob(SynchronizationJobType jobType, Guid sessionId, DCPReference localReference, DCPReference remoteReference)
        {
            if (State == SchedulerState.Cancelling)
                throw new InvalidOperationException("SynchronizationJobScheduler: can not submit jobs while in Cancelling state");

            SubmitSynchronizationJob(
                SynchronizationJobInitiator.LocalAction,
                sessionId,
                jobType,
                0, // nb failures
                localReference,
                remoteReference);
        }

        /// <summary>
        /// Submits a local action job for synchronization
        /// </summary>
        public void SubmitLocalActionJob(SynchronizationJobType jobType, DCPReference localReference, DCPReference remoteReference)
        {
            if (State == SchedulerState.Cancelling)
                throw new InvalidOperationException("SynchronizationJobScheduler: can not submit jobs while in Cancelling state");

            SubmitLocalActionJob(jobType, Guid.Empty, localReference, remoteReference);
        }

        /// <summary>
        /// remove reconciliation job from pool
        /// </summary>
        public void RemoveJobsFrom(SynchronizationJobInitiator initiator)
        {
            lock (m_scheduledJobs)
            {
                if (m_scheduledJobs.RemoveAll(x => (x.Initiator == initiator) && (x != CurrentJobItem)) > 0)
                {
                    RaisePropertyChanged("SynchronizationJobs");
                    RaisePropertyChanged("PendingJobsCount");
                    RaisePropertyChanged("Progress");
                    if (initiator == SynchronizationJobInitiator.Reconciliation)
                    {
                        RaisePropertyChanged("HasReconciliationJobs");
                    }
                    else
                    {
                        RaisePropertyChanged("HasLocalActionJobs");
                    }
                }
            }
        }

        public event SynchronizationSessionCompletedHandler SynchronizationSessionCompleted;

        public event SynchronizationCancelledHandler SynchronizationCancelled;

        #endregion public methods

        #region private methods

        /// <summary>
        /// Counts reconciliation jobs in scheduled queue
        /// </summary>
        private int PendingReconciliationJobs
        {
            get
            {
                List<JobItem> reconciliationJobs = m_scheduledJobs.FindAll(x => x.Initiator == SynchronizationJobInitiator.Reconciliation);
                if (reconciliationJobs == null)
                    return 0;
                else
                    return reconciliationJobs.Count;
            }
        }

        /// <summary>
        /// Logs the content of queue
        /// </summary>
        private void LogSynchronizationJobQueue()
        {
            foreach (JobItem jobItem in m_scheduledJobs)
            {
                Component.ReporterLib.LogHelper.LogInfo(m_logger, jobItem.ToString());
            }
        }

        /// <summary>
        /// Use to submit a created job to manager:
        /// - add it to queue and send network requests if needed
        /// - perform job if it can be performed locally
        /// </summary>
        private void QueueSynchronizationJob(
            ISynchronizationJob job,
            Guid reconciliationSessionId,
            int nbrOfFailures)
        {
            try
            {
                JobItem jobItem = new JobItem(job, nbrOfFailures);
                jobItem.Initiator = ((reconciliationSessionId != Guid.Empty) &&
                                     ((reconciliationSessionId == m_reconciliationSessionId) || m_sessionCompletionStatus.ContainsKey(reconciliationSessionId)))
                                    ? SynchronizationJobInitiator.Reconciliation : SynchronizationJobInitiator.LocalAction;
                jobItem.SubmissionTime = DateTime.Now;
                jobItem.SessionId = reconciliationSessionId;
                job.Logger = m_logger;

                if (!Consolidate(jobItem))
                {
                    // job request is rejected
                    return;
                }

                if (!job.RequiresNetwork)
                {
                    // job may be performed locally,
                    job.Logger = m_logger;
                    job.BackgroundWorkCompleted += completedJob => NotifySessionCompleted(reconciliationSessionId);
                    job.BackgroundWorkFailed += failedJob => { m_sessionCompletionStatus[reconciliationSessionId] = true; NotifySessionCompleted(reconciliationSessionId); };
                    StartJob(job);
                }
                else
                {
                    // job requests remote access
                    // job is queued

                    // add to job queue
                    QueueJob(jobItem);
                }
            }
            catch (Exception e)
            {
                Exception ee = new Exception("SynchronizationJobScheduler: job submission failed. Details follow.", e);

                Component.ReporterLib.LogHelper.LogException(m_logger, ee);
            }
        }
        private void SubmitSynchronizationJob(
            SynchronizationJobInitiator initiator,
            Guid sessionId,
            SynchronizationJobType jobType,
            int nbrOfFailures,
            DCPReference localReference,
            DCPReference remoteReference)
        {
            try
            {
                Component.ReporterLib.LogHelper.LogInfo(m_logger, string.Format("SynchronizationJobScheduler: request to submit job of type {0}, initiated by {1} [session {2}]", jobType, initiator, sessionId));

                ISynchronizationJob job = m_synchronizationJobFactory.CreateSynchronizationJob(jobType, localReference, remoteReference, true);

                if (job == null)
                    throw new Exception(string.Format("SynchronizationJobScheduler: request rejected, job type not supported ({0})", jobType));

                QueueSynchronizationJob(job, sessionId, nbrOfFailures);
            }
            catch (Exception e)
            {
                Exception ee = new Exception("SynchronizationJobScheduler: job submission failed. Details follow.", e);

                Component.ReporterLib.LogHelper.LogException(m_logger, ee);
            }
        }

        protected JobItem CurrentJobItem
        {
            get { return m_currentJobItem; }
            set
            {
                if (value == m_currentJobItem)
                    return;

                if (m_currentJobItem != null)
                    UnregisterFromSynchronizationJob(m_currentJobItem.SynchronizationJob);

                m_currentJobItem = value;

                if (m_currentJobItem != null)
                    RegisterToSynchronizationJob(m_currentJobItem.SynchronizationJob);
            }
        }

        protected ISynchronizationJob CurrentJob
        {
            get 
            { 
                if (CurrentJobItem == null)
                    return null;

                return CurrentJobItem.SynchronizationJob;
            }
        }

        private void RegisterToSynchronizationJob(ISynchronizationJob job)
        {
            job.BackgroundWorkCompleted += OnSynchronizationJobCompleted;
            job.BackgroundWorkFailed += OnSynchronizationJobFailed;
            job.BackgroundWorkModified += OnSynchronizationJobModified;
        }

        private void UnregisterFromSynchronizationJob(ISynchronizationJob job)
        {
            job.BackgroundWorkCompleted -= OnSynchronizationJobCompleted;
            job.BackgroundWorkFailed -= OnSynchronizationJobFailed;
            job.BackgroundWorkModified -= OnSynchronizationJobModified;
        }

        /// <summary>
        /// starts a job in the background
        /// </summary>
        private void StartJob(IPublishingJob job)
        {
            Task.Run(() =>
            {
                job.Resume();
            });
        }

        private void StartNextJobOrResumeCurrent()
        {
            if (CurrentJobItem != null)
            {
                StartJob(CurrentJobItem.SynchronizationJob);
                State = SchedulerState.Running;
            }
            else
            {
                StartNextJobOnCondition();
            }
        }

        private void StartNextJob()
        {
            CurrentJobItem = SelectNextJob();

            if (CurrentJobItem != null)
            {
                Component.ReporterLib.LogHelper.LogInfo(m_logger, string.Format("SynchronizationJobScheduler: starting job {0}", CurrentJobItem));
                StartJob(CurrentJobItem.SynchronizationJob);
                State = SchedulerState.Running;
            }
            else
            {
                State = SchedulerState.Idle;
            }
        }

        private void StartNextJobOnCondition()
        {
            lock (m_scheduledJobs)
            {
                if ((State == SchedulerState.Pausing) || (State == SchedulerState.Paused))
                {
                    CurrentJobItem = null;
                    State = SchedulerState.Paused;
                    return;
                }

                if (m_reconciliationSessionId != Guid.Empty)
                {
                    // do not start next job while there are reconcilation jobs to submit
                    CurrentJobItem = null;
                    State = SchedulerState.Idle;
                    return;
                }

                StartNextJob();
            }
        }

        private void DequeueCurrentJob(bool willResubmit = false)
        {
            DequeueJob(CurrentJobItem, willResubmit);
        }

        private void DequeueJob(JobItem jobItem, bool willResubmit = false)
        {
            lock (m_scheduledJobs)
            {
                if (jobItem == null)
                    return;

                if (!m_scheduledJobs.Contains(jobItem))
                {
                    // item is not in queue
                    // nothing to do
                    return;
                }

                // remove job from list
                m_scheduledJobs.Remove(jobItem);

                if (!willResubmit)
                {
                    // inform UI
                    RaisePropertyChanged("SynchronizationJobs");
                    RaisePropertyChanged("PendingJobsCount");
                    RaisePropertyChanged("Progress");
                    if (jobItem.Initiator == SynchronizationJobInitiator.LocalAction)
                    {
                        RaisePropertyChanged("HasLocalActionJobs");
                    }
                    else
                    {
                        RaisePropertyChanged("HasReconciliationJobs");
                    }

                    if ((jobItem.SessionId != Guid.Empty) && (m_scheduledJobs.Find(x => x.SessionId == jobItem.SessionId) == null))
                    {
                        // last job of session has been dequeued
                        m_nbrOfJobsInReconciliationSession = 0;
                        NotifySessionCompleted(jobItem.SessionId);
                    }

                }
            }
        }

        /// <summary>
        /// delete job references when job is completed
        /// </summary>
        private void DequeueJob(ISynchronizationJob job, bool willResubmit = false)
        {
            // find item
            JobItem jobItem = JobItemWithId(job.Id);

            // dequeue job
            DequeueJob(jobItem, willResubmit);
        }

        /// <summary>
        /// a new job is queued
        /// </summary>
        private void QueueJob(JobItem jobItem)
        {
            Component.ReporterLib.LogHelper.LogInfo(m_logger, string.Format("SynchronizationJobScheduler: queuing job {0}", jobItem));
            lock (m_scheduledJobs)
            {
                m_scheduledJobs.Add(jobItem);
                // sorts queue according to sort policy
                m_scheduledJobs.Sort(m_prioritizer);

                // inform UI
                RaisePropertyChanged("SynchronizationJobs");
                RaisePropertyChanged("PendingJobsCount");

                if ((CurrentJobItem == null) && (State == SchedulerState.Idle))
                {
                    // NOTE: idle state with an empty queue inevitably implies an empty CurrentJob
                    StartNextJobOnCondition();
                }
            }

            // else new job will be taken in pool after current one finishes
            // and queue is always sorted.
            // (pool is not modified/switched)
        }

        /// <summary>
        /// returns job to be performed now
        /// </summary>
        private JobItem SelectNextJob()
        {
            if (m_scheduledJobs.Count == 0)
                return null;

            // job to be performed first is put at head of queue
            return m_scheduledJobs[0];
        }

        private JobItem JobItemWithId(Guid id)
        {
            lock (m_scheduledJobs)
            {
                return m_scheduledJobs.Find(x => x.Id == id);
            }
        }

        private void NotifySessionCompleted(Guid sessionId)
        {
            // Retrieve completion status.
            bool failed = false;
            if (m_sessionCompletionStatus.ContainsKey(sessionId))
            {
                failed = m_sessionCompletionStatus[sessionId];
                m_sessionCompletionStatus.Remove(sessionId);
            }

            if (SynchronizationSessionCompleted != null)
                SynchronizationSessionCompleted(sessionId, failed); // notify completion status.
        }
        #endregion private methods

        private bool Consolidate(JobItem jobItem)
        {
            lock (m_scheduledJobs)
            {
                JobItem existingJobItem = m_scheduledJobs.Find(x => (x.JobType == jobItem.JobType) &&
                                                             (x.SynchronizationJob.LocalId == jobItem.SynchronizationJob.LocalId) &&
                                                             (x.SynchronizationJob.RemoteId == jobItem.SynchronizationJob.RemoteId));
                if (existingJobItem != null)
                {
                    // job already requested
                    return false;
                }

                existingJobItem = null;

                switch (jobItem.JobType)
                {
                    case SynchronizationJobType.MediaToDelete:
                    case SynchronizationJobType.LocalDocumentToDelete:
                        // search for corresponding media download job
                        // remove item from queue and stop it if already running
                        existingJobItem = m_scheduledJobs.Find(x => (x.JobType == SynchronizationJobType.MediaToDownload) &&
                                                             (x.SynchronizationJob.LocalId == jobItem.SynchronizationJob.LocalId));
                        break;
                }

                if (existingJobItem != null)
                {
                    if (existingJobItem == CurrentJobItem)
                    {
                        // this job is currently running
                        // stop it and resume next jobs when current one suspends
                        existingJobItem.SynchronizationJob.Cancel();
                    }
                    else
                    {
                        // we remove the job from queue
                        DequeueJob(existingJobItem);
                    }
                }

                // reject none of the jobs
                return true;
            }
        }

        /// <summary>
        /// Test job execution state and conditions to determine if job shall
        /// be resubmitted for another attempt
        /// </summary>
        protected bool ShouldResubmit(JobItem jobItem)
        {
            Component.ReporterLib.LogHelper.LogWarning(m_logger, "Evaluating conditions for job resubmission");

            if (jobItem == null)
                return false;

            // check if job has completed without error
            if (jobItem.SynchronizationJob.Error == null)
                return true;

            if (jobItem.SynchronizationJob.Error is SynchronizationException)
            {
                SynchronizationException sce = jobItem.SynchronizationJob.Error as SynchronizationException;

                if (sce.ShouldRetry)
                {
                    Component.ReporterLib.LogHelper.LogWarning(m_logger, "Job will be resubmitted because of 'ShouldRetry'");
                    return true;
                }

                if (!sce.CanRetry)
                {
                    Component.ReporterLib.LogHelper.LogWarning(m_logger, "Job will not be resubmitted");
                    return false;
                }
            }

            const int MAX_NB_FAILURES = 2;
            Component.ReporterLib.LogHelper.LogWarning(m_logger, string.Format("Verifying max. nbr of failures {0} of {1}", jobItem.NbrOfFailures, MAX_NB_FAILURES));

            // resubmit job if number of failed attempts is not too high
            return (jobItem.NbrOfFailures < MAX_NB_FAILURES);
        }

        protected void Resubmit(JobItem jobItem)
        {
            if (jobItem == null)
                return;

            Component.ReporterLib.LogHelper.LogWarning(m_logger, string.Format("Resubmitting job {0}", jobItem));

            // clone job
            ISynchronizationJob job = m_synchronizationJobFactory.CloneSynchronizationJob(jobItem.SynchronizationJob, true);

            // requeue job
            QueueSynchronizationJob(job, jobItem.SessionId, jobItem.NbrOfFailures + 1);
        }

        /// <summary>
        /// Converts a document reconciliation type to the matching job type
        /// </summary>
        private static SynchronizationJobType DocumentReconciliationTypeToJobType(ReconciliationType reconciliationType)
        {
            switch (reconciliationType)
            {
                case ReconciliationType.LocalToCreate:
                    return SynchronizationJobType.LocalDocumentToCreate;
                case ReconciliationType.RemoteToCreate:
                    return SynchronizationJobType.RemoteDocumentToCreate;
                case ReconciliationType.LocalToDelete:
                    return SynchronizationJobType.LocalDocumentToDelete;
                case ReconciliationType.LocalToUpdate:
                    return SynchronizationJobType.LocalDocumentToUpdate;
                case ReconciliationType.RemoteToDelete:
                    return SynchronizationJobType.RemoteDocumentToDelete;
                case ReconciliationType.RemoteToUpdate:
                    return SynchronizationJobType.RemoteDocumentToUpdate;
                case ReconciliationType.LocalAndRemoteToMerge:
                    return SynchronizationJobType.RemoteAndLocalDocumentToUpdate;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Unsupported Document ReconciliationType value: {0}", reconciliationType));
            }
        }

        /// <summary>
        /// Converts a collection reconciliation type to the matching job type
        /// </summary>
        private static SynchronizationJobType CollectionReconciliationTypeToJobType(ReconciliationType reconciliationType)
        {
            switch (reconciliationType)
            {
                case ReconciliationType.LocalToCreate:
                    return SynchronizationJobType.LocalCollectionToCreate;
                case ReconciliationType.RemoteToCreate:
                    return SynchronizationJobType.RemoteCollectionToCreate;
                case ReconciliationType.LocalToDelete:
                    return SynchronizationJobType.LocalCollectionToDelete;
                case ReconciliationType.LocalToUpdate:
                    return SynchronizationJobType.LocalCollectionToUpdate;
                case ReconciliationType.RemoteToDelete:
                    return SynchronizationJobType.RemoteCollectionToDelete;
                case ReconciliationType.RemoteToUpdate:
                    return SynchronizationJobType.RemoteCollectionToUpdate;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Unsupported Collection ReconciliationType value: {0}", reconciliationType));
            }
        }

        protected virtual void OnSynchronizationJobModified(IBackgroundWorker job, string propertyName)
        {
            if (propertyName == "State")
            {
                if (job.State == BackgroundWorkerState.Suspended)
                {
                    // job has commited suspension
                    // switch scheduler state accordingly

                    if (State == SchedulerState.Pausing)
                    {
                        State = SchedulerState.Paused;
                    }
                    else
                    {
                        switch (State)
                        {
                            case SchedulerState.Resuming:
                            case SchedulerState.Starting:
                                // this is not a user pause
                                // simply start again job
                                StartJob(job as ISynchronizationJob);
                                break;

                            case SchedulerState.Cancelling:
                                Cancel();
                                break;
                        }
                    }
                }
                else
                {
                    if (job.State == BackgroundWorkerState.Completed)
                    {
                        if (State == SchedulerState.Cancelling)
                        {
                            Cancel();
                        }
                        else
                        {
                            DequeueCurrentJob();
                            StartNextJobOnCondition();
                        }
                    }
                }
            }
            else if (propertyName == "Progress")
            {
                RaisePropertyChanged("Progress");
            }
        }

        protected virtual void OnSynchronizationJobFailed(IBackgroundWorker job)
        {
            // handle error
            JobItem jobItem = JobItemWithId(job.Id);

            string errorMessage;
            if (jobItem != null)
            {
                errorMessage = string.Format("SynchronizationJobScheduler: a synchronization job has failed.Job of type {0}, initiated by {1} [session {2}]",
                    jobItem.JobType,
                    jobItem.Initiator,
                    jobItem.SessionId);
            }
            else
            {
                errorMessage = string.Format("SynchronizationJobScheduler: a synchronization job has failed. Job of type {0}, with id {1}",
                    job.GetType(),
                    job.Id);
            }

            // this job failed !
            Exception ee = new Exception(errorMessage, job.Error);

            Component.ReporterLib.LogHelper.LogException(m_logger, ee);

            if (State == SchedulerState.Cancelling)
            {
                // any error encountered while cancelling shall be ignored since
                // we are removing all remaining jobs from queue
                Cancel();
            }
            else
            {
                if (ShouldResubmit(jobItem))
                {
                    // wait a while before launching retry
                    Task.Delay(5000).ContinueWith(_ =>
                    {
                        Component.ReporterLib.LogHelper.LogWarning(m_logger, "Job is resubmitted");

                        DequeueCurrentJob(true);
                        Resubmit(jobItem);

                        StartNextJobOnCondition();
                    });
                }
                else
                {
                    Component.ReporterLib.LogHelper.LogWarning(m_logger, "Job is not resubmitted. Giving up on it");

                    // Mark session in progress as failed. So that we notify session completion with the failure flag.
                    if ((jobItem != null) && m_sessionCompletionStatus.ContainsKey(jobItem.SessionId))
                    {
                        m_sessionCompletionStatus[jobItem.SessionId] = true;
                    }

                    DequeueCurrentJob();
                    StartNextJobOnCondition();
                }
            }
        }

        protected virtual void OnSynchronizationJobCompleted(IBackgroundWorker job)
        {
            // handle success
            // NOTE: job Error property should be null in this case

            if (State == SchedulerState.Cancelling)
            {
                Cancel();
            }
            else
            {
                DequeueCurrentJob();
                StartNextJobOnCondition();
            }
        }
    }
}
