namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// A player of drawing documents with their videos.
    /// </summary>
    public interface ICorePlayer
    {
    }
}
