namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// An image of a timeline.
    /// </summary>
    public interface IImageTimelineObject : ITimelineObject
    {
        IImageVisualObject ImageVisualObject { get; }

        string MediaPath { get; }
    }
}
