using Renmevik.Library.Base;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// The frame rate of a video, as the average time of a frame in reference time; 0 when the
    /// rate is unknown.
    /// </summary>
    public class FrameRate
    {
        public FrameRate(double framesPerSecond)
        {
            AverageTimePerFrame = framesPerSecond > 0.0 ? 10000000.0 / framesPerSecond : 0.0;
        }

        /// <summary>
        /// The rate of a video described by its properties.
        /// </summary>
        public FrameRate(MediaProperties mediaProperties)
            : this(mediaProperties != null ? mediaProperties.FramesPerSecond : 0.0)
        {
        }

        public double AverageTimePerFrame { get; private set; }

        public long AverageTimePerFrameRoundedAsLong
        {
            get { return (long)System.Math.Round(AverageTimePerFrame); }
        }
    }
}
