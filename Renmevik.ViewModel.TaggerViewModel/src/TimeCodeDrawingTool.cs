/*
 * Places a time-code text node on the drawing surface. A press creates a hidden TextNode sized
 * from TextBoxSize in logical pixels and placed relative to the pointer according to the text
 * alignment, then adds it. The node's text is set to a TimeCodeData built from the current data
 * time minus the node's AbsoluteStart, and its stroke colors come from expressions on that same
 * value. Moves drag the node, and a release schedules TryCommit after 500 ms: a second press in
 * that window rolls the node back, otherwise TryCommit commits and hands the node to the selection
 * tool. Only mouse events are hooked, and Finish always rolls back.
 */
using System;

using Renmevik.Math;
using Renmevik.Common;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
    public class TimeCodeDrawingTool : DrawingToolBase, ITextDrawingTool, ITimeProvider
    {
        Renmevik.Model.Drawing.ITextNode m_shape = null;
        Vector2                          m_mouseDownPos;
        Vector2                          m_offset;
        bool                             m_pendingCommit = false;
        bool                             m_didRollbackDueToDoubleTap = false;

        public TimeCodeDrawingTool() : base()
        {
            Id = DrawingToolIdsEnum.TimeCode;
        }

        public LineAttribute LineAttribute { get; set; }

        public TextAttribute TextAttribute { get; set; }

        public FillAttribute FillAttribute { get; set; }

        public Vector2 TextBoxSize { get; set; }

        #region IDrawingTool members

        public DrawingToolIdsEnum Id { get; private set; }
       
        /// <summary>
        /// Unhooks the previous source before hooking the new one, so handlers are not attached
        /// twice; passing null only detaches.
        /// </summary>
        public void Activate(IDrawingEventSource drawingEventSource)
        {
            if (m_drawingEventSource != null)
            {
                m_drawingEventSource.MouseDown -= new MouseDrawingEventHandler(m_drawingEventSource_MouseDown);
                m_drawingEventSource.MouseUp   -= new MouseDrawingEventHandler(m_drawingEventSource_MouseUp);
                m_drawingEventSource.MouseMove -= new MouseDrawingEventHandler(m_drawingEventSource_MouseMove);
            }

            m_drawingEventSource = drawingEventSource;

            if (m_drawingEventSource != null)
            {
                m_drawingEventSource.MouseDown += new MouseDrawingEventHandler(m_drawingEventSource_MouseDown);
                m_drawingEventSource.MouseUp   += new MouseDrawingEventHandler(m_drawingEventSource_MouseUp);
                m_drawingEventSource.MouseMove += new MouseDrawingEventHandler(m_drawingEventSource_MouseMove);
            }
        }

        /// <summary>
        /// Rolls back even a node still waiting for TryCommit. Clearing the pending flag first
        /// turns that queued call into a no-op.
        /// </summary>
        public void Finish()
        {
            m_pendingCommit = false;
            m_didRollbackDueToDoubleTap = false;

            if (m_drawingEventSource == null) 
                return;
            
            m_drawingEventSource.Rollback();
            m_shape = null;
        }

        public bool IsWorking
        {
            get { return m_shape != null; }
        }
       

        void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e)
        {
            // Presses are ignored after a double-tap rollback until TryCommit or Finish clears the
            // flag.
            if (m_didRollbackDueToDoubleTap)
                return;

            // A press while the previous node waits for TryCommit is a double tap and undoes that
            // node.
            if (m_pendingCommit)
            {
                m_drawingEventSource.Rollback();
                m_shape = null;
                m_didRollbackDueToDoubleTap = true;
                return;
            }

            DoMouseDown();
            m_mouseDownPos = e.Position;

            DataTime time = GetTime();

            m_shape = new TextNode();

            double factor = m_drawingEventSource.TransformLogicalPixelToModel(1);
            // With factor 0.5 and TextBoxSize (200, 40), size is (100, 20) and the offset starts
            // at (0, -20). Center sets its X to 50 and Right to 100, so a press at (10, 10) with
            // Center places the node at (60, -10).
            Vector2 size = TextBoxSize * factor;
            m_offset = new Vector2(0, -size.Y);

            if (TextAttribute != null)
            {
                if (TextAttribute.HorizontalAlignment == HorizontalAlignment.Center)
                    m_offset.X = size.X * 0.5;
                else if (TextAttribute.HorizontalAlignment == HorizontalAlignment.Right)
                    m_offset.X = size.X;
            }

            DataHelper.SetValue(m_shape.Position, time, e.Position + m_offset);
            DataHelper.SetValue(m_shape.TextBoxSize, time, size);

            m_shape.IsEditing = false;

            if (LineAttribute != null)
            {
                m_shape.LineAttribute = LineAttribute.Clone();
                m_shape.LineAttribute.StrokeThickness = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.LineAttribute.StrokeThickness);
            }
                  
            if (FillAttribute != null)
                m_shape.FillAttribute = FillAttribute.Clone();
                        
            if (TextAttribute != null)
            {
                m_shape.TextAttribute = TextAttribute.Clone();
                m_shape.TextAttribute.Size = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.TextAttribute.Size);
            }
 
            m_shape.IsVisible = false;

            ITextNode shape = m_shape;
            // The dispatcher shows the node 50 ms later; unlike the text tool, it is not selected
            // here.
            ExtendedDispatcher.Dispatcher.TimedInvoke(50, delegate { shape.IsVisible = true; } );

            m_drawingEventSource.PushDocument(false);

            m_drawingEventSource.AddShape(m_shape);

            // AbsoluteStart is read after AddShape. With time.Time 5000 and AbsoluteStart 3000,
            // the time code and the stroke expressions both use 2000.
            long deltaTime = time.Time - m_shape.AbsoluteStart;
            var data = new TimeCodeData(deltaTime);
            m_shape.Text = data;
			TimeCodeDrawingTool.UpdateTimeCodeTextStroke(m_shape, deltaTime);

        }

     

        void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
        {
            if (m_shape == null) 
                return;

            if (m_pendingCommit)
                return;

            DoMouseMove(e.Position);

            // A drag within 400 ms of the press that moves more than 1 unit hides the node;
            // otherwise it stays visible while following the pointer.
            if ((DateTime.Now - m_mouseDownTime).TotalMilliseconds < 400 &&
                (e.Position - m_mouseDownPos).Length() > 1)
            {
                m_shape.IsVisible = false;
            }
            else
            {
                m_shape.IsVisible = true;
            }

            DataTime time = GetTime();
            DataHelper.SetValue(m_shape.Position, time, e.Position + m_offset);
            m_shape.Commit();
        }

        void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
        {
            if (m_shape == null)
                return;

            if (m_pendingCommit)
                return;

            DoMouseUp();

            bool mouseMovedTooMuch = false;
            // A release flagged as cancel aborts only if the pointer moved more than 3 units from
            // the press.
            if (e.CancelCurrentWork)
            {
                if ((e.Position - m_mouseDownPos).Length() > 3)
                    mouseMovedTooMuch = true;
            }

            if (mouseMovedTooMuch)
            {
                m_drawingEventSource.Rollback();
                m_shape = null;
            }
            else
            {
                m_shape.IsVisible = true;
                m_shape.Commit();

                m_pendingCommit = true;
                m_didRollbackDueToDoubleTap = false;
                // The second press gets 500 ms here, longer than the text tool's 200 ms window.
                ExtendedDispatcher.Dispatcher.TimedInvoke(500, TryCommit);
            }
        }

        /// <summary>
        /// After a double tap it only drops the reference, because the press already rolled back.
        /// Otherwise m_shape is cleared before PushSelectionTool, so IsWorking already reads false
        /// when the selection tool takes over.
        /// </summary>
        void TryCommit()
        {
            if (!m_pendingCommit)
                return;

            if (m_drawingEventSource == null)
            {
                m_pendingCommit = false;
                m_didRollbackDueToDoubleTap = false;
                return;
            }

            if (m_didRollbackDueToDoubleTap)
            {
                m_shape = null;
            }
            else
            {
                m_drawingEventSource.Commit();
                Renmevik.Model.Drawing.INode shape = m_shape;
                m_shape = null;
                m_drawingEventSource.PushSelectionTool(shape);
            }

            m_pendingCommit = false;
            m_didRollbackDueToDoubleTap = false;
        }

        #endregion
		/// <summary>
		/// Replaces the stroke on the node's existing TextAttribute with a brush whose red and blue
		/// are fixed at 1.0. Its green and alpha are expression strings formatted with refTime:
		/// refTime 2000 gives if(lt(T,(2000)),0.5,1.0) for both.
		/// </summary>
		public static void UpdateTimeCodeTextStroke ( ITextNode textNode, long refTime)
		{
            string strokeAlphaStr = String.Format("if(lt(T,({0})),0.5,1.0)", refTime);
            string strokeGreenStr = String.Format("if(lt(T,({0})),0.5,1.0)", refTime);

            DoubleExpressionData colorR = new DoubleExpressionData("1.0");
            DoubleExpressionData colorA = new DoubleExpressionData(strokeAlphaStr);
            DoubleExpressionData colorG = new DoubleExpressionData(strokeGreenStr);
            DoubleExpressionData colorB = new DoubleExpressionData("1.0");

            Color strokeColor = new Color (colorR, colorG, colorB, colorA);
			textNode.TextAttribute.Stroke = new SolidColorBrush(strokeColor);
		}
    }
}
