using System.Collections.Generic;

namespace Renmevik.Publishing.MediaGenerationService
{
    /// <summary>
    /// Represents a session of jobs within a session
    /// </summary>
    public interface IMediaGenerationJobSession : IList<IMediaGenerationJob>
    {
        /// <summary>
        /// gets the overall progress of all jobs in this session.
        /// </summary>
        double SessionProgress
        {
            get;
        }
    }
}
