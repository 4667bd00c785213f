namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Makes the timeline objects of a drawing document.
    /// </summary>
    public interface ITimelineObjectFactory
    {
    }
}
