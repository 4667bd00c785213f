/*
 * Declares the scheduler that queues and runs synchronization jobs, which come from one of two
 * initiators, reconciliation or local actions. Reconciliation jobs are submitted with a
 * reconciliation type and local and remote references, or with a snapshot for ownership. Local
 * action jobs take a job type and can be tied to a session id. Run, Pause and Cancel act on the
 * scheduler, whose state, progress and pending job count are exposed. Events report a finished
 * session with an error flag, and a cancellation.
 */
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Renmevik.Library.Synchronization
{
    /// <summary>
    /// Each member has an explicit value, so reordering the members does not change the number a
    /// name maps to.
    /// </summary>
    public enum SchedulerState
    {
        Running = 0,
        Resuming = 1,
        Paused = 2,
        Pausing = 3,
        Cancelled = 4,
        Cancelling = 5,
        Idle = 6,
        Starting = 7
    }

    public enum SynchronizationJobInitiator
    {
        Reconciliation = 0,
        LocalAction = 1
    }

    /// <summary>
    /// Seven explicit values, each naming the side to change and the operation;
    /// LocalAndRemoteToMerge is the only one that names both sides.
    /// </summary>
    public enum ReconciliationType
    {
        LocalToCreate = 0,
        LocalToDelete = 1,
        LocalToUpdate = 2,
        RemoteToCreate = 3,
        RemoteToDelete = 4,
        RemoteToUpdate = 5,
        LocalAndRemoteToMerge = 6
    }

    public delegate void SynchronizationSessionCompletedHandler(Guid sessionId, bool withErrors);
    public delegate void SynchronizationCancelledHandler();

    public interface ISynchronizationJobScheduler : INotifyPropertyChanged
    {
        event SynchronizationSessionCompletedHandler SynchronizationSessionCompleted;
        event SynchronizationCancelledHandler SynchronizationCancelled;

        void StartReconciliationSubmission(Guid reconciliationId);
        void EndReconciliationSubmission(Guid reconciliationId);

        void SubmitDocumentReconciliationJob(ReconciliationType reconciliationType, 
            DCPReference localReference, DCPReference remoteReference);
        void SubmitCollectionReconciliationJob(ReconciliationType reconciliationType,
            DCPReference localReference, DCPReference remoteReference);
        void SubmitOwnershipReconciliationJob(SynchSnapshot snapshot);

        void SubmitLocalActionJob(SynchronizationJobType jobType, Guid sessionId, 
            DCPReference localReference, DCPReference remoteReference);
        void SubmitLocalActionJob(SynchronizationJobType jobType,
            DCPReference localReference, DCPReference remoteReference);

        void Run();
        void Pause();
        void Cancel();

        /// <summary>
        /// Takes an initiator, so reconciliation jobs can be removed without touching local action
        /// jobs, and the other way round.
        /// </summary>
        void RemoveJobsFrom(SynchronizationJobInitiator initiator);

        SchedulerState State { get; }
        double Progress { get; }
        int PendingJobsCount { get; }
        bool HasReconciliationJobs { get;}
        bool HasLocalActionJobs { get;}

        IReadOnlyCollection<JobItem> SynchronizationJobs { get;}
    }
}
