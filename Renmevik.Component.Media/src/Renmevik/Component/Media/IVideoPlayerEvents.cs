namespace Renmevik.Component.Media
{
    /// <summary>
    /// The notifications of a video player.
    /// </summary>
    public interface IVideoPlayerEvents
    {
    }
}
