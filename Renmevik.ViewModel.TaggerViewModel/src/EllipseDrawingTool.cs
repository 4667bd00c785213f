/*
 * Draws an ellipse by mouse drag. Mouse down creates an ellipse centred at the cursor with zero
 * radius and adds it to the event source. Each mouse move sets the radius from the cursor offset.
 * Mouse up either rolls the ellipse back or commits it and hands it to the selection tool. m_shape
 * holds the ellipse in progress between these events, and IsWorking reports whether it is set.
 */
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using Renmevik.Model.Session;
using System;
using Renmevik.Math;
using System.Windows.Ink;
using System.Windows;

namespace Renmevik.ViewModel.Tagger
{
    public class EllipseDrawingTool : DrawingToolBase, IDrawingTool
    {
        private Ellipse m_shape;
        /// <summary>
        /// Minimum radius length kept on mouse up; for example, a radius of (0.5, 0.5) has length
        /// about 0.707 and is rolled back.
        /// </summary>
        private const double LENGTH_THRESHOLD = 1.0;
        public LineAttribute LineAttribute { get; set; }
        public FillAttribute FillAttribute { get; set; }

        public EllipseDrawingTool()
        {
            Id = DrawingToolIdsEnum.Ellipse;
        }

        #region IDrawingTool Members

        public DrawingToolIdsEnum Id
        {
            get;
            private set;
        }

        public void Activate(IDrawingEventSource drawingEventSource)
        {
            // Handlers are detached from the previous source before attaching to the new one, so
            // events are never handled twice; passing null just detaches.
            if (m_drawingEventSource != null)
            {
                m_drawingEventSource.MouseDown -= m_drawingEventSource_MouseDown;
                m_drawingEventSource.MouseUp -= m_drawingEventSource_MouseUp;
                m_drawingEventSource.MouseMove -= m_drawingEventSource_MouseMove;
            }
            m_drawingEventSource = drawingEventSource;
            if (m_drawingEventSource != null)
            {
                m_drawingEventSource.MouseDown += m_drawingEventSource_MouseDown;
                m_drawingEventSource.MouseUp += m_drawingEventSource_MouseUp;
                m_drawingEventSource.MouseMove += m_drawingEventSource_MouseMove;
            }
        }


        /// <summary>
        /// Ends any drag through the normal mouse-up path. If no shape is in progress, that handler
        /// returns at once and only m_shape is cleared.
        /// </summary>
        public void Finish()
        {
            // finish the current drawing as in m_drawingEventSource_MouseUp
            m_drawingEventSource_MouseUp(null, CreateFinishMouseDrawingEventArgs());

            m_shape = null;
        }

        public bool IsWorking
        {
            get
            {
                return m_shape != null;
            }
        }

        #endregion

        private void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e)
        {
            DoMouseDown();

            // Create the new shape
            m_shape = new Ellipse(e.Position, new Vector2(0, 0));

            if (LineAttribute != null)
            {
                m_shape.LineAttribute = LineAttribute.Clone();

                //unit transform
                m_shape.LineAttribute.StrokeThickness = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.LineAttribute.StrokeThickness);
            }

            if (FillAttribute != null)
            {
                m_shape.FillAttribute = FillAttribute.Clone();
            }

            // Pushed before the shape is added, so Rollback or Commit on mouse up closes this
            // step.
            m_drawingEventSource.PushDocument(true);
            m_drawingEventSource.AddShape(m_shape);
        }

        private void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
        {
            // If nothing in progress, simply return
            if (m_shape == null)
            {
                return;
            }

            DoMouseMove(e.Position);

            // update the ellipse radius (clamp to avoid negative)
            DataTime time = GetTime();
            // The cursor offset is measured from the fixed centre, so the drag sets the radius
            // rather than the diameter. Abs keeps both axes positive in any drag direction: centre
            // (10,10) and cursor (4,13) give r = (6,3).
            Vector2 r =  e.Position - m_shape.Center.GetValue(time);
            r.X = System.Math.Abs(r.X);
            r.Y = System.Math.Abs(r.Y);
                
            DataHelper.SetValue(m_shape.Radius, time, r);

            m_shape.Commit();
        }

        private void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
        {
            // If nothing in progress, simply return
            if (m_shape == null)
            {
                return;
            }

            DoMouseUp();

            // update the ellipse radius
            DataTime time = GetTime();
            Vector2 r = e.Position - m_shape.Center.GetValue(time);
            r.X = System.Math.Abs(r.X);
            r.Y = System.Math.Abs(r.Y);
            DataHelper.SetValue(m_shape.Radius, time, r);

            //required by droptool
            if (MustRollback(e) || System.Math.Abs(r.Length()) < LENGTH_THRESHOLD)
            {
                m_drawingEventSource.Rollback();
                m_shape = null;
                return;
            }

            // commit shape to the drawing
            m_shape.Commit();
            m_drawingEventSource.Commit();

            // This should put the tool to selection mode, with the new created shape selected
            INode oldShape = m_shape;
            m_shape = null;
            m_drawingEventSource.PushSelectionTool(oldShape);
        }
    }
}
