/*
 * Contract shared by upload and download managers. It creates jobs, finds and removes them by
 * Guid, groups them under session Guids and exposes a logger. Jobs made with CreateJobInSession
 * can later be fetched or removed all at once through their session identifier, and a fetched
 * IJobSession reports their combined progress.
 */
using System; 
using Renmevik.Common;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Both the upload and the download manager interfaces extend this one, so code written against
    /// it works with either.
    /// </summary>
    public interface IBackgroundTransferManager
    {
        /// <summary>
        /// Create a new transfer job. The job object returned is ready 
        /// to be assigned a source and a target.
        /// </summary>
        /// <returns></returns>
        IBackgroundTransferJob CreateJob();
        /// <summary>
        /// Retrieves an existing transfer job
        /// </summary>
        /// <param name="identifier">The identification number of the job to retrieve</param>
        /// <returns>The corresponding job</returns>
        IBackgroundTransferJob GetJob(Guid identifier);
        /// <summary>
        /// Removes a Job
        /// </summary>
        /// <param name="identifier"></param>
        void RemoveJob(Guid identifier);

        /// <summary>
        /// Creates a Job and attach it a session identifier that can be used to
        /// identify it later.
        /// </summary>
        /// <param name="SessionId">An identifier for the session</param>
        /// <returns>The created job</returns>
        IBackgroundTransferJob CreateJobInSession(Guid SessionId);
        /// <summary>
        /// Retrieves all jobs in a session.
        /// </summary>
        /// <param name="sessionId">The session identifier</param>
        /// <returns>A job session</returns>
        IJobSession GetJobsInSession(Guid sessionId);
        /// <summary>
        /// Removes all jobs in a session.
        /// </summary>
        /// <param name="SessionIdentifier">The identifier of the session</param>
        void RemoveJobsOfSession(Guid SessionIdentifier);

        /// <summary>
        /// Gets or sets a logger object.
        /// </summary>
        IComponentLogger Logger { get; set; }

    }
}
