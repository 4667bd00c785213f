/*
 * Wraps a synchronization job with the data a queue needs to schedule it: who started it, which
 * session it belongs to, when it was submitted and how often it has failed.
 */
using System;

namespace Renmevik.Library.Synchronization
{
	public class JobItem
	{
        /// <summary>
        /// Neither constructor sets this, so it keeps the default DateTime until the caller assigns
        /// it; the prioritizer uses it as the final tie-break.
        /// </summary>
        public DateTime SubmissionTime;


        /// <summary>
        /// Id and JobType are copied from the job once here; JobType has a public setter, so it can
        /// later be changed and then no longer match the wrapped job.
        /// </summary>
        public JobItem(ISynchronizationJob job)
        {
            SynchronizationJob = job;
            Id = job.Id;
            JobType = job.JobType;
            NbrOfFailures = 0;
        }

        /// <summary>
        /// Lets a resubmitted job keep its failure count; the count cannot change after
        /// construction because its setter is private.
        /// </summary>
        public JobItem(ISynchronizationJob job, int nbrOfFailures)
            : this(job)
        {
            NbrOfFailures = nbrOfFailures;
        }

        #region Properties

        public Guid Id
        {
            get; private set;
        }

        public Guid SessionId
        {
            get; set;
        }

        public SynchronizationJobType JobType
        {
            get; set;
        }

        public SynchronizationJobInitiator Initiator
        {
            get; set;
        }

        public ISynchronizationJob SynchronizationJob
        {
            get; private set;
        }

        public int NbrOfFailures
        {
            get; private set;
        }

        #region ToString Implementation

        public override string ToString()
        {
            return string.Format("JobItem: Initiator({0}), SessionId{4}, JobType({1}), Submission Time({2}), Id({3})"
                                     , Initiator.ToString(), JobType.ToString(), SubmissionTime.ToString(), Id.ToString(), SessionId.ToString());
        }

        #endregion

        #endregion
    }
}
