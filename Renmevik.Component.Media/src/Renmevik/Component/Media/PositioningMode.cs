namespace Renmevik.Component.Media
{
    /// <summary>
    /// How a position is given.
    /// </summary>
    public enum PositioningMode
    {
        Relative
    }
}
