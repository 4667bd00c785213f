namespace Renmevik.Component.Media
{
    /// <summary>
    /// How a view box is held while it is zoomed or shifted.
    /// </summary>
    public enum ViewBoxConstraintMode
    {
        NoConstraint
    }
}
