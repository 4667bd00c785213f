namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// A video of a timeline.
    /// </summary>
    public interface IVideoTimelineObject : ITimelineObject
    {
        IVideoVisualObject VideoVisualObject { get; }

        IMediaDescriptor MediaDescriptor { get; }
    }
}
