namespace Renmevik.Component.Media
{
    /// <summary>
    /// Audio coding that an encoding profile writes.
    /// </summary>
    public enum AudioFormatType
    {
        Aac,
        MP3
    }
}
