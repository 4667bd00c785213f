namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// Told by the native engine of its stream media's events.
    /// </summary>
    public interface IManagedTimelineEventCallback
    {
    }
}
