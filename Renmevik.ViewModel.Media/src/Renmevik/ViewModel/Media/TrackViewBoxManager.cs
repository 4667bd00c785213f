using Renmevik.Component.Media;
using Renmevik.Math;

namespace Renmevik.ViewModel.Media
{
    /// <summary>
    /// The view box of a part of a composition: its view port is the part's rectangle in the
    /// composition, its view box the part of the video shown there. At zoom 1 the whole video shows
    /// (ViewBox0, the video fitted to the view port); zooming shrinks the view box around a point.
    /// </summary>
    internal class TrackViewBoxManager : IViewBoxManager
    {
        private Rect2 m_viewPort;
        private Rect2 m_originalViewBox;
        private Rect2 m_viewBox;

        public TrackViewBoxManager(Rect2 viewPort, Rect2 originalViewBox)
        {
            m_viewPort = viewPort;
            m_originalViewBox = originalViewBox;
            m_viewBox = ViewBox0;
        }

        public event ViewBoxChangedHandler ViewBoxChanged;

        public Rect2 ViewBox
        {
            get { return m_viewBox; }
        }

        public Rect2 ViewPort
        {
            get { return m_viewPort; }
            set { m_viewPort = value; }
        }

        public Rect2 OriginalViewBox
        {
            get { return m_originalViewBox; }
            set
            {
                m_originalViewBox = value;
                SetViewBox(ViewBox0, true);
            }
        }

        /// <summary>
        /// The original view box widened to the view port's proportions, centred on it.
        /// </summary>
        public Rect2 ViewBox0
        {
            get
            {
                if (!m_originalViewBox.IsValid || !m_viewPort.IsValid || m_viewPort.Width <= 0 || m_viewPort.Height <= 0)
                {
                    return m_originalViewBox;
                }
                double scale = System.Math.Max(m_originalViewBox.Width / m_viewPort.Width, m_originalViewBox.Height / m_viewPort.Height);
                return Centered(m_originalViewBox.Center, m_viewPort.Width * scale, m_viewPort.Height * scale);
            }
        }

        public Vector2 ViewBoxCenter
        {
            get { return m_viewBox.Center; }
        }

        public double ZoomFactor
        {
            get { return m_viewBox.IsValid && m_viewBox.Width > 0 ? ViewBox0.Width / m_viewBox.Width : 1.0; }
            set { SetZoom(ViewBoxCenter, value, true); }
        }

        public Transform2 ViewToModelTransform
        {
            get
            {
                Vector2 scale = new Vector2(m_viewBox.Width / m_viewPort.Width, m_viewBox.Height / m_viewPort.Height);
                return new Transform2(scale, new Vector2(m_viewBox.P00.X - m_viewPort.P00.X * scale.X, m_viewBox.P00.Y - m_viewPort.P00.Y * scale.Y));
            }
        }

        public Vector2 TransformViewToModel(Vector2 viewPoint)
        {
            return ViewToModelTransform.Transform(viewPoint);
        }

        public Vector2 TransformModelToView(Vector2 modelPoint)
        {
            return new Vector2(
                m_viewPort.P00.X + (modelPoint.X - m_viewBox.P00.X) * m_viewPort.Width / m_viewBox.Width,
                m_viewPort.P00.Y + (modelPoint.Y - m_viewBox.P00.Y) * m_viewPort.Height / m_viewBox.Height);
        }

        public Vector2 ScaleViewToModel(Vector2 viewVector)
        {
            return new Vector2(viewVector.X * m_viewBox.Width / m_viewPort.Width, viewVector.Y * m_viewBox.Height / m_viewPort.Height);
        }

        public void Shift(Vector2 modelVector, bool notify)
        {
            SetViewBox(m_viewBox.Shift(modelVector), notify);
        }

        public void SetZoom(Vector2 modelCenter, double zoomFactor, bool notify)
        {
            Rect2 viewBox0 = ViewBox0;
            SetViewBox(Centered(modelCenter, viewBox0.Width / zoomFactor, viewBox0.Height / zoomFactor), notify);
        }

        /// <summary>
        /// Zooms by a factor, keeping the model point where it shows.
        /// </summary>
        public void Zoom(Vector2 modelCenter, double relativeZoomFactor, bool notify)
        {
            SetViewBox(new Rect2(modelCenter + (m_viewBox.P00 - modelCenter) / relativeZoomFactor, modelCenter + (m_viewBox.P11 - modelCenter) / relativeZoomFactor), notify);
        }

        public void MaximizeWidth()
        {
            double width = m_originalViewBox.Width;
            SetViewBox(Centered(m_viewBox.Center, width, width * m_viewPort.Height / m_viewPort.Width), true);
        }

        public void MaximizeHeight()
        {
            double height = m_originalViewBox.Height;
            SetViewBox(Centered(m_viewBox.Center, height * m_viewPort.Width / m_viewPort.Height, height), true);
        }

        /// <summary>
        /// The compositions use no constraint on the view box while it is zoomed or shifted.
        /// </summary>
        public void BeginViewBoxConstraintMode(ViewBoxConstraintMode viewBoxConstraintMode)
        {
        }

        public void EndViewBoxConstraintMode(ViewBoxConstraintMode viewBoxConstraintMode)
        {
        }

        internal TrackViewBoxManager Copy()
        {
            TrackViewBoxManager copy = new TrackViewBoxManager(m_viewPort, m_originalViewBox);
            copy.m_viewBox = m_viewBox;
            return copy;
        }

        private void SetViewBox(Rect2 viewBox, bool notify)
        {
            m_viewBox = viewBox;
            if (notify && ViewBoxChanged != null)
            {
                ViewBoxChanged(this);
            }
        }

        private static Rect2 Centered(Vector2 center, double width, double height)
        {
            return new Rect2(center.X - width / 2, center.Y - height / 2, width, height);
        }
    }
}
