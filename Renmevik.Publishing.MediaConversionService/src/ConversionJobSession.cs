using System.Collections.Generic;
using Renmevik.Component.Media;

namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// The jobs of one session; the progress of an empty session is complete.
    /// </summary>
    public class ConversionJobSession : List<IMediaConversionJob>, IConversionJobSession
    {
        public MediaProgress SessionProgress
        {
            get
            {
                if (Count == 0)
                {
                    return new MediaProgress(1.0);
                }
                double cumulatedJobsProgress = 0.0;
                foreach (IMediaConversionJob job in this)
                {
                    cumulatedJobsProgress += job.Progress.Ratio;
                }
                return new MediaProgress(cumulatedJobsProgress / Count);
            }
        }
    }
}
