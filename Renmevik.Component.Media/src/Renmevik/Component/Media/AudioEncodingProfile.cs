namespace Renmevik.Component.Media
{
    /// <summary>
    /// Encoding of sound alone.
    /// </summary>
    public class AudioEncodingProfile : IAudioEncodingProfile
    {
        public AudioEncodingProfile(string id, string name, MediaContainerType mediaContainerType, AudioFormatType audioFormatType, int audioKbps, int sampleRate, int channels)
        {
            Id = id;
            Name = name;
            MediaContainerType = mediaContainerType;
            AudioFormatType = audioFormatType;
            AudioKbps = audioKbps;
            SampleRate = sampleRate;
            Channels = channels;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public MediaContainerType MediaContainerType { get; set; }

        public AudioFormatType AudioFormatType { get; set; }

        public int AudioKbps { get; private set; }

        public int SampleRate { get; private set; }

        public int Channels { get; private set; }
    }
}
