/*
 * Stand-in for the native DF media engine (see README): what the engine reads from a media file.
 * Times are reference times (10,000,000 per second); Rotation is how far the picture is turned
 * clockwise for display, in degrees.
 */
namespace df_CorePlayer
{
    public sealed class SourceInfo
    {
        public string Path;
        public long Duration;
        public long FileSize;
        public long BitRate;
        public bool HasVideo;
        public string VideoCodec;
        public int Width;
        public int Height;
        public bool IsInterlaced;
        public int FrameRateNumerator;
        public int FrameRateDenominator;
        public int Rotation;
        public bool HasAudio;
        public string AudioCodec;
        public int AudioSampleRate;
        public int AudioChannels;
    }
}
