namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// The engine's side of a timeline object.
    /// </summary>
    public interface ITimelineObjectInternal
    {
    }
}
