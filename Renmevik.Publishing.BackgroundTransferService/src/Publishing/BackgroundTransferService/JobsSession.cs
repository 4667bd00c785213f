/*
 * Groups the jobs that share one session id in a plain list and reports their combined progress by
 * summing each job's byte counts into a new TransferJobProgress on every read.
 */
using System.Collections.Generic;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Session that keeps track of jobs with the same identifier.
    /// </summary>
    internal class JobsSession : List<IBackgroundTransferJob>, IJobSession
    {
        #region Implementation of IJobSession

        public ITransferJobProgress SessionProgress
        {
            get
            {
                ulong totalSize = 0;
                ulong bytesTransfered = 0;
                foreach (var job in this)
                {
                    totalSize += job.TransferProgress.BytesTotal;
                    bytesTransfered += job.TransferProgress.BytesTransferred;
                }
                // An empty session gives 0 of 0 bytes, which reports 0 percent.
                return new TransferJobProgress(bytesTransfered, totalSize);
            }
        }

        #endregion
    }
}
