/*
 * Orders queued JobItems for execution. Compare applies a fixed chain of pairwise rules and
 * returns at the first one that decides, falling back to submission time. Local actions come
 * before reconciliation, creations before ownership updates, and ownership updates before
 * deletions. On the same side, collections are created before documents and documents are deleted
 * before collections, and otherwise earlier submissions go first.
 */
using System.Collections.Generic;

namespace Renmevik.Library.Synchronization
{
	public class SynchronizationJobPrioritizer : IComparer<JobItem>
	{
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create the comparer.
        /// </summary>
        internal SynchronizationJobPrioritizer()
        { }

        #region IComparer<JobItem> Members

        /// <summary>
        /// Neither argument may be null, because Initiator is read without a check. Example: x is a
        /// Reconciliation RemoteDocumentToCreate submitted first and y a LocalAction
        /// LocalDocumentToDelete submitted later. The first initiator rule returns 1, so y runs
        /// first even though it is a deletion and arrived later.
        /// </summary>
        public int Compare(JobItem x, JobItem y)
        {
            // local actions first...
            if ((x.Initiator == SynchronizationJobInitiator.LocalAction) && (y.Initiator == SynchronizationJobInitiator.Reconciliation))
                return -1; //x happens first

            if ((x.Initiator == SynchronizationJobInitiator.Reconciliation) && (y.Initiator == SynchronizationJobInitiator.LocalAction))
                return 1; //y happens first

            // creation first
            if (IsCreationJob(x) && IsDeletionJob(y))
                return -1;

            if (IsDeletionJob(x) && IsCreationJob(y))
                return 1;

            if (IsCreationJob(x) && (y.JobType == SynchronizationJobType.DocumentOwnershipToUpdate))
                return -1;

            if ((x.JobType == SynchronizationJobType.DocumentOwnershipToUpdate) && IsCreationJob(y))
                return 1;

            if (IsDeletionJob(x) && (y.JobType == SynchronizationJobType.DocumentOwnershipToUpdate))
                return 1;

            if ((x.JobType == SynchronizationJobType.DocumentOwnershipToUpdate) && IsDeletionJob(y))
                return -1;

            // These pairs apply only within one side: a local collection create precedes a local
            // document create, and likewise on the remote side. Mixed local and remote pairs fall
            // through to submission time.
            if ((x.JobType == SynchronizationJobType.LocalCollectionToCreate) && (y.JobType == SynchronizationJobType.LocalDocumentToCreate))
                return -1;

            if ((x.JobType == SynchronizationJobType.LocalDocumentToCreate) && (y.JobType == SynchronizationJobType.LocalCollectionToCreate))
                return 1;

            if ((x.JobType == SynchronizationJobType.RemoteCollectionToCreate) && (y.JobType == SynchronizationJobType.RemoteDocumentToCreate))
                return -1;

            if ((x.JobType == SynchronizationJobType.RemoteDocumentToCreate) && (y.JobType == SynchronizationJobType.RemoteCollectionToCreate))
                return 1;

            // For deletions the order flips: on the same side, document deletes come before
            // collection deletes.
            if ((x.JobType == SynchronizationJobType.RemoteDocumentToDelete) && (y.JobType == SynchronizationJobType.RemoteCollectionToDelete))
                return -1;

            if ((x.JobType == SynchronizationJobType.RemoteCollectionToDelete) && (y.JobType == SynchronizationJobType.RemoteDocumentToDelete))
                return 1;

            if ((x.JobType == SynchronizationJobType.LocalDocumentToDelete) && (y.JobType == SynchronizationJobType.LocalCollectionToDelete))
                return -1;

            if ((x.JobType == SynchronizationJobType.LocalCollectionToDelete) && (y.JobType == SynchronizationJobType.LocalDocumentToDelete))
                return 1;

            // Reached when no rule above applies, including pairs of the same kind and any media
            // job. Equal times return 0, leaving their relative order to whatever sorts the items.
            if (x.SubmissionTime < y.SubmissionTime)
                return -1;

            if (x.SubmissionTime > y.SubmissionTime)
                return 1; //x arrived after y

            return 0;
        }

        #endregion

        /// <summary>
        /// MediaToDelete is not one of these, so media jobs are ordered by initiator and submission
        /// time only.
        /// </summary>
        protected bool IsDeletionJob(JobItem jobItem)
        {
            switch (jobItem.JobType)
            {
                case SynchronizationJobType.LocalCollectionToDelete:
                case SynchronizationJobType.LocalDocumentToDelete:
                case SynchronizationJobType.RemoteCollectionToDelete:
                case SynchronizationJobType.RemoteDocumentToDelete:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// These are the four create types; MediaToDownload does not count as a creation.
        /// </summary>
        protected bool IsCreationJob(JobItem jobItem)
        {
            switch (jobItem.JobType)
            {
                case SynchronizationJobType.LocalCollectionToCreate:
                case SynchronizationJobType.LocalDocumentToCreate:
                case SynchronizationJobType.RemoteCollectionToCreate:
                case SynchronizationJobType.RemoteDocumentToCreate:
                    return true;
            }

            return false;
        }
    }
}
