using System;
using System.Linq;
using Renmevik.Component.Media;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Publishing.MediaGenerationService
{
    public interface IMediaGenerationManager
    {
        /// <summary>
        /// creates a media generation job, adds it to the queue and returns it.
        /// </summary>
        /// <param name="type">type to create</param>
        /// <returns>new job</returns>
        IMediaGenerationJob CreateJob(MediaGenerationType type);

        /// <summary>
        /// gets a wrapper object for a job identified by guid of its datamodel.
        /// clients of this service should try to choose GUIDs unlikely to occur to avoid clashing with others.
        /// </summary>
        /// <param name="identifier">guid of the job (this is NOT the guid of the session it belongs to!)</param>
        /// <returns>the wrapping MediaGeneratorJob or null, if there is no such job</returns>
        IMediaGenerationJob GetJob(Guid identifier);

        /// <summary>
        /// removes a job from the queue
        /// </summary>
        /// <param name="identifier">guid of the job</param>
        void RemoveJob(Guid identifier);

        Renmevik.Component.Media.IVideoComponentFactory VideoComponentFactory
        {
            set;
        }

        /// <summary>
        /// Creates a job and adds it to the batchservice
        /// </summary>
        /// <param name="SessionId">guid uniquely identifying the session this job is created in. Guid.Empty may lead to unstable behavior, avoid if possible</param>
        /// <param name="type">type of job to create</param>
        /// <returns>new job</returns>
        IMediaGenerationJob CreateJobInSession(Guid SessionId, MediaGenerationType type);

        /// <summary>
        /// returns all jobs in a session.
        /// clients of this service should try to choose GUIDs unlikely to occur to avoid clashing with others.
        /// </summary>
        /// <param name="sessionId">guid of the session</param>
        /// <returns>the list of jobs in the cover of IMediaGenerationJobSession</returns>
        IMediaGenerationJobSession GetJobsInSession(Guid sessionId);

        /// <summary>
        /// removes all finished, cancelled or failed jobs in a session
        /// </summary>
        /// <param name="SessionIdentifier">the session to be removed</param>
        void RemoveJobsOfSession(Guid SessionIdentifier);

        IComponentLogger Logger
        {
            get;
            set;
        }
    }

    /// <summary>
    /// type of media generation job
    /// </summary>
    public enum MediaGenerationType
    {
        /// <summary>
        /// document thumbnail job 
        /// </summary>
        Thumbnail,
        /// <summary>
        /// drawing image generation job
        /// </summary>
        DrawingImage,
        /// <summary>
        /// image job: a thumbnail job
        /// </summary>
        Image = Thumbnail
    }
}
