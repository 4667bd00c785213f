using Renmevik.Math;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Which part of a composition (ViewBox, in document coordinates) is shown in which part of
    /// the view (ViewPort).
    /// </summary>
    public interface IViewBoxManager
    {
        Rect2 ViewBox { get; }

        Rect2 ViewPort { get; }

        event ViewBoxChangedHandler ViewBoxChanged;
    }
}
