namespace Renmevik.Component.Media
{
    /// <summary>
    /// How a video with sound is encoded.
    /// </summary>
    public interface IVideoAudioEncodingProfile : IEncodingProfile
    {
    }
}
