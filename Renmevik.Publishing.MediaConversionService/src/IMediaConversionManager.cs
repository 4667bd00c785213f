using System;
using Renmevik.Component.Media;

namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// Holds the media conversion jobs, grouped in sessions that their clients name by a Guid.
    /// </summary>
    public interface IMediaConversionManager
    {
        /// <summary>
        /// Creates a job of the given kind in the session; its converters come from
        /// VideoComponentFactory.
        /// </summary>
        IMediaConversionJob CreateJobInSession(Guid sessionId, MediaType mediaType);

        IConversionJobSession GetJobsInSession(Guid sessionId);

        /// <summary>
        /// Cancels what still runs in the session and removes all its jobs.
        /// </summary>
        void RemoveJobsOfSession(Guid sessionId);

        IVideoComponentFactory VideoComponentFactory { set; }
    }
}
