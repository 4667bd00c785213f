/*
 * Stand-in for the native DF media engine (see README): what a file renderer writes. Times are
 * reference times; a cue of long.MinValue / long.MaxValue, a size or a bit rate of 0 leaves the
 * source's own.
 */
namespace df_CorePlayer
{
    public sealed class ConversionSettings
    {
        public string InputPath;
        public string OutputPath;
        public long CueIn = long.MinValue;
        public long CueOut = long.MaxValue;
        public int Width;
        public int Height;
        public int VideoKbps;
        public int AudioKbps;
        public int AudioSampleRate;
        public int AudioChannels;
        public double AudioVolume = 1.0;
        public bool AudioOnly;
        /// <summary>
        /// For an image output: its JPEG quality, from 0 to 1.
        /// </summary>
        public double ImageQuality = -1.0;
    }
}
