/*
 * Contract for one background transfer. A source and a target are assigned, credentials are
 * attached, and progress is read while the worker runs.
 */
using Renmevik.Common;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Represents a job that moves data from a source to a target. 
    /// Source and target can be uri (websites, file locations, etc).
    /// 
    /// </summary>
    public interface IBackgroundTransferJob : IBackgroundWorker
    {
        /// <summary>
        /// Assign the source and target of the transfer job
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        void Assign(string source, string target);

        /// <summary>
        /// Settable after creation, so credentials can be attached to a job returned by a manager's
        /// CreateJob. The same type serves both uploads and downloads.
        /// </summary>
        IBackgroundTransferCredentials Credentials { get; set; }

        /// <summary>
        /// Gets the job's source.
        /// </summary>
        string Source { get; }

        /// <summary>
        /// Gets the job's target.
        /// </summary>
        string Target { get; }

        /// <summary>
        /// Gets a progress object containing transfer progression information 
        /// </summary>
        ITransferJobProgress TransferProgress { get; }

        /// <summary>
        /// The maximum number of additional attempt to process the request 
        /// in case of network operation failure (produces a WebExceptionStatus.RequestCancelled)
        /// </summary>
        int MaxAttemptsOnNetworkFault { get; set; }

        /// <summary>
        /// Milliseconds to wait before a new attempt after a network fault.
        /// </summary>
        int WaitRetryTimeOut { get; set; }
    }
}
