using System.Collections.Generic;

namespace Renmevik.Common
{
    /// <summary>
    /// A worker that books sub-workers when it starts (BookSubContractors) and runs them one after
    /// the other on its thread, each to its end; a failed one ends the contractor's work with its
    /// error. Clear releases them.
    /// </summary>
    public abstract class BackgroundWorkerContractor : BackgroundWorker
    {
        private readonly List<IBackgroundWorker> m_subContractors = new List<IBackgroundWorker>();

        protected abstract void BookSubContractors();

        protected void AddSubContractor(IBackgroundWorker job)
        {
            job.BackgroundWorkCompleted += OnSubContractorEnded;
            job.BackgroundWorkFailed += OnSubContractorFailed;
            lock (m_subContractors)
            {
                m_subContractors.Add(job);
            }
        }

        protected virtual void ReleaseSubContractors()
        {
            lock (m_subContractors)
            {
                foreach (IBackgroundWorker job in m_subContractors)
                {
                    job.BackgroundWorkCompleted -= OnSubContractorEnded;
                    job.BackgroundWorkFailed -= OnSubContractorFailed;
                }
                m_subContractors.Clear();
            }
        }

        protected override void PrepareWork()
        {
            base.PrepareWork();
            BookSubContractors();
        }

        protected override void DoWorkInternal()
        {
            List<IBackgroundWorker> jobs;
            lock (m_subContractors)
            {
                jobs = new List<IBackgroundWorker>(m_subContractors);
            }
            for (int i = 0; i < jobs.Count; i++)
            {
                ResetAsyncCallResponse();
                jobs[i].Resume();
                WaitAsyncCallResponse(true);
                Progress = (double)(i + 1) / jobs.Count;
                CheckUserRequest();
            }
        }

        public override void Clear(bool nuke)
        {
            base.Clear(nuke);
            ReleaseSubContractors();
        }

        private void OnSubContractorEnded(IBackgroundWorker job)
        {
            AcknowledgeAsyncCallResponse();
        }

        private void OnSubContractorFailed(IBackgroundWorker job)
        {
            Error = job.Error;
            AcknowledgeAsyncCallResponse();
        }
    }
}
