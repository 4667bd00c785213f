namespace Renmevik.Component.Media
{
    /// <summary>
    /// Raised when a timeline object changes: its id and the composer position.
    /// </summary>
    public delegate void TimelineObjectChangedHandler(string timelineObjectId, long composerPosition);
}
