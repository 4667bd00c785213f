namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// Why timeline objects are made.
    /// </summary>
    public enum TimelineObjectCreationPhase
    {
    }
}
