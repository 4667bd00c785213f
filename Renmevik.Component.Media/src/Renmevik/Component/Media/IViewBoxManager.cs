using Renmevik.Math;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Which part of a composition (ViewBox, in model coordinates) is shown in which part of the
    /// view (ViewPort, in view coordinates), and the zoom and shift that change it.
    /// OriginalViewBox is the whole composition, ViewBox0 the view box at zoom 1.
    /// </summary>
    public interface IViewBoxManager
    {
        Rect2 ViewBox { get; }

        Rect2 ViewPort { get; }

        Rect2 OriginalViewBox { get; set; }

        Rect2 ViewBox0 { get; }

        Vector2 ViewBoxCenter { get; }

        double ZoomFactor { get; set; }

        /// <summary>
        /// The transform from view to model coordinates; invalid while the view is empty.
        /// </summary>
        Transform2 ViewToModelTransform { get; }

        Vector2 TransformViewToModel(Vector2 viewPoint);

        Vector2 TransformModelToView(Vector2 modelPoint);

        Vector2 ScaleViewToModel(Vector2 viewVector);

        void Shift(Vector2 modelVector, bool notify);

        void SetZoom(Vector2 modelCenter, double zoomFactor, bool notify);

        /// <summary>
        /// Zooms by a factor, keeping the model point where it shows.
        /// </summary>
        void Zoom(Vector2 modelCenter, double relativeZoomFactor, bool notify);

        void BeginViewBoxConstraintMode(ViewBoxConstraintMode viewBoxConstraintMode);

        void EndViewBoxConstraintMode(ViewBoxConstraintMode viewBoxConstraintMode);

        void MaximizeWidth();

        void MaximizeHeight();

        event ViewBoxChangedHandler ViewBoxChanged;
    }
}
