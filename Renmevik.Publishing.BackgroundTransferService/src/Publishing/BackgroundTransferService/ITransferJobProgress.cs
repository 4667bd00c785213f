/*
 * Read-only progress snapshot, shared by single transfer jobs and by sessions that combine the
 * progress of several jobs.
 */
namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// BytesTransferred and BytesTotal units depend on the type of job.
    /// For example it may represent bytes downloaded and bytes to download
    /// for a download job. It may also represent, for an uploadJob, the amount
    /// of bytes processed by the file writer and the amount of bytes to process.
    /// In both cases Percent represent the percentage of success of the job.
    /// </summary>
    public interface ITransferJobProgress
    {
        /// <summary>
        /// Unsigned 64-bit counts, so totals above 4 GB fit. The unit is whatever the job counts.
        /// </summary>
        ulong BytesTransferred { get; }

        ulong BytesTotal { get; }

        /// <summary>
        /// Percent of success of the job
        /// </summary>
        int Percent { get; }
    }
}
