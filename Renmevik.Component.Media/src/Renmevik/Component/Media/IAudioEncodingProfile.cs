namespace Renmevik.Component.Media
{
    /// <summary>
    /// How sound is encoded.
    /// </summary>
    public interface IAudioEncodingProfile : IEncodingProfile
    {
        AudioFormatType AudioFormatType { get; set; }
    }
}
