namespace Renmevik.Component.Media
{
    /// <summary>
    /// The notifications of a video player.
    /// </summary>
    public interface IVideoPlayerEvents
    {
        event VideoEventHandler VideoPositionChanged;

        event VideoEventHandler TransportStateChanged;

        event VideoEventHandler PlayToVideoPositionReached;

        event VideoEventHandler MediaOpened;

        event VideoExceptionEventHandler MediaFailed;

        event VideoEventHandler SectionCueOutReached;
    }
}
