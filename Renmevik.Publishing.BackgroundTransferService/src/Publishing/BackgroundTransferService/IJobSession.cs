/*
 * A session is a plain editable list of jobs with one extra member that reports their combined
 * progress.
 */
using System.Collections.Generic;

namespace Renmevik.Publishing.BackgroundTransferService
{
    public interface IJobSession : IList<IBackgroundTransferJob>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Computes an aggregation of all progresses of jobs of the session.
        /// </summary>
        ITransferJobProgress SessionProgress { get; }
    }
}
