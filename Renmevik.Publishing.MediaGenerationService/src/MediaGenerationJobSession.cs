using System;
using System.Collections.Generic;

namespace Renmevik.Publishing.MediaGenerationService
{
    /// <summary>
    /// Represents a session of jobs within a session
    /// </summary>
    public class MediaGenerationJobSession : List<IMediaGenerationJob>, IMediaGenerationJobSession
    {
        #region IMediaGenerationJobSession Members

        /// <summary>
        /// gets the overall progress of all jobs in this session.
        /// </summary>
        public double SessionProgress
        {
            get
            {
                int jobsCount = 0;
                double cumulatedJobsProgress = 0;
                
                // iterate over all jobobjects
                foreach (IMediaGenerationJob job in this)
                {
                    cumulatedJobsProgress += job.Progress;
                    jobsCount++;
                }

                if (jobsCount == 0)
                {
                    return 1;
                }
                else
                {
                    return cumulatedJobsProgress / jobsCount;
                }
            }
        }
        #endregion
    }
}
