using Renmevik.Library.Base;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.Session;

namespace Renmevik.Publishing.MediaGenerationService
{
    /// <summary>
    /// an object that contains the description and settings for a media generation job that can be added to the IMediaGenerationManager queue
    /// </summary>
    public interface IMediaGenerationJob : IBackgroundWorker
    {
        /// <summary>
        /// sets the segment to be processed
        /// </summary>
        Segment Segment
        {
            set;
        }

        /// <summary>
        /// logger for logging
        /// </summary>
        IComponentLogger Logger
        {
            get;
            set;
        }

        IMediaManager MediaManager
        {
            set;
        }
    }
}
