/*
 * Creates an ellipse centred on the press point; dragging sets its radius from the pointer's
 * distance to the centre on each axis. A press pushes the document and adds a zero-radius ellipse
 * uncommitted. Release sets the final radius, rolls back a cancelled or too small ellipse, or
 * commits and switches back to the selection tool with the ellipse selected.
 */
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Drawing tools creating an unsized ellipse on demand
    /// </summary>
    public class SmartSightDrawingTool : DrawingToolBase, IDrawingTool
    {
        #region Constructor

        public SmartSightDrawingTool()
        {
            Id = DrawingToolIdsEnum.SmartSight;
        }

        #endregion

        #region IDrawingTool

        public void Activate(IDrawingEventSource drawingEventSource) {
            if (m_drawingEventSource != null)
            {
                m_drawingEventSource.MouseDown -= new MouseDrawingEventHandler(m_drawingEventSource_MouseDown);
                m_drawingEventSource.MouseUp -= new MouseDrawingEventHandler(m_drawingEventSource_MouseUp);
                m_drawingEventSource.MouseMove -= new MouseDrawingEventHandler(m_drawingEventSource_MouseMove);
            }

            m_drawingEventSource = drawingEventSource;

            if (m_drawingEventSource != null)
            {
                m_drawingEventSource.MouseDown += new MouseDrawingEventHandler(m_drawingEventSource_MouseDown);
                m_drawingEventSource.MouseUp += new MouseDrawingEventHandler(m_drawingEventSource_MouseUp);
                m_drawingEventSource.MouseMove += new MouseDrawingEventHandler(m_drawingEventSource_MouseMove);
            }
        }

        /// <summary>
        /// Runs the release handler with the finishing arguments, so a pending ellipse is kept or
        /// rolled back by the usual rules.
        /// </summary>
        public void Finish()
        {
            m_drawingEventSource_MouseUp(null, CreateFinishMouseDrawingEventArgs());
            m_shape = null;
        }

        public bool IsWorking
        {
            // Busy only between a press and its release or rollback.
            get { return m_shape != null; }
        }

        public LineAttribute LineAttribute { get; set; }
        public FillAttribute FillAttribute { get; set; }
        public DrawingToolIdsEnum Id { get; private set; }

        #endregion

        #region Private methods

        private void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e)
        {
            DoMouseDown();

            // The centre is fixed at the press point and the radius starts at zero.
            m_shape = new Ellipse(e.Position, new Renmevik.Math.Vector2(0.0, 0.0));

            if (LineAttribute != null)
            {
                m_shape.LineAttribute = LineAttribute.Clone();
                m_shape.LineAttribute.StrokeThickness = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.LineAttribute.StrokeThickness);
            }
            if (FillAttribute != null)
            {
                m_shape.FillAttribute = FillAttribute.Clone();
            }

            // The document is pushed before the ellipse is added, so a rollback removes it
            // entirely.
            m_drawingEventSource.PushDocument(true);

            // Add it to the doc but do not commit
            m_drawingEventSource.AddShape(m_shape);
        }

        private void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
        {
            if (m_shape == null) {
                return;
            }

            DoMouseMove(e.Position);

            Renmevik.Model.Data.DataTime t = GetTime();
            // Each radius axis is the absolute distance from the centre. For example, centre
            // (50,50) and pointer (40,70) give a radius of (10,20), whichever direction the drag
            // goes.
            Renmevik.Math.Vector2 r = e.Position - m_shape.Center.GetValue(t);
            r.X = System.Math.Abs(r.X);
            r.Y = System.Math.Abs(r.Y);
            Renmevik.Model.Data.DataHelper.SetValue(m_shape.Radius, t, r);

            m_shape.Commit();
        }

        private void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
        {
            if (m_shape == null) {
                return;
            }

            DoMouseUp();

            Renmevik.Model.Data.DataTime t = GetTime();
            Renmevik.Math.Vector2 r = e.Position - m_shape.Center.GetValue(t);
            r.X = System.Math.Abs(r.X);
            r.Y = System.Math.Abs(r.Y);
            Renmevik.Model.Data.DataHelper.SetValue(m_shape.Radius, t, r);

            // A cancelled gesture or a radius whose length is below 1 discards the ellipse; for
            // example, (0.5,0.5) has a length of about 0.71.
            if (MustRollback(e) || System.Math.Abs(r.Length()) < LENGTH_THRESHOLD)
            {
                // Discard this ellipse
                m_drawingEventSource.Rollback();
                m_shape = null;
                return;
            }

            // Commits the final radius to the shape before the document-level commit.
            m_shape.Commit();

            // Add more fields and commit this version
            m_drawingEventSource.Commit();

            // The reference is kept before the field is cleared, so the selection tool receives
            // the new ellipse.
            INode node = m_shape;

            m_shape = null;

            // Switch back to selection tool with this object selected
            m_drawingEventSource.PushSelectionTool(node);
        }

        #endregion

        #region Variables

        /// <summary>
        /// Ellipse shape being created
        /// </summary>
        private Ellipse m_shape;

        #endregion

        #region Constants

        /// <summary>
        /// Minimum radius length; below this, release discards the ellipse.
        /// </summary>
        private const double LENGTH_THRESHOLD = 1;

        #endregion
    }
}
