namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// A composition of videos in a timeline.
    /// </summary>
    public interface IVideoCompositionTimelineObject : ITimelineObject
    {
    }
}
