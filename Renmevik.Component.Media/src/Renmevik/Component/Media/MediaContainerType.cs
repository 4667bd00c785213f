namespace Renmevik.Component.Media
{
    /// <summary>
    /// Container and picture format that an encoding profile writes.
    /// </summary>
    public enum MediaContainerType
    {
        Mpeg4,
        Mp4Dv,
        QuickTime960x540,
        MP3
    }
}
