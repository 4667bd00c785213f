/*
 * Creates smart arrows: the user drags a straight line, and on release its end point becomes an
 * expression that moves from the start to the end point over time. A press adds an uncommitted
 * line after pushing the document, moves stretch its P1, and release either rolls it back or
 * rewrites the end points, commits and returns to the selection tool with the arrow selected.
 * SetSmartArrowEndPoints and IsSmartArrow are static so the selection tool can detect and edit the
 * same arrows.
 */
using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using System;
using System.Globalization;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// SmartArrow drawing tool
    /// Handles the creation of a arrow using the arrow tool
    /// </summary>
    public class SmartArrowDrawingTool : DrawingToolBase, IArrowDrawingTool, IDrawingTool
    {
        #region Constructor

        public SmartArrowDrawingTool()
        {
            Id = DrawingToolIdsEnum.SmartArrow;
        }

        #endregion

        #region IDrawingTool

        /// <summary>
        /// Only mouse events are attached; keyboard input is not used by this tool.
        /// </summary>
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
        /// Runs the release handler with the finishing arguments, so a pending arrow is either kept
        /// or rolled back by the normal rules.
        /// </summary>
        public void Finish()
        {
            m_drawingEventSource_MouseUp(null, CreateFinishMouseDrawingEventArgs());
            m_shape = null;
        }

        public bool IsWorking
        {
            get { return m_shape != null; }
        }

        public LineAttribute LineAttribute { get; set; }
        public FillAttribute FillAttribute { get; set; }
        public ArrowAttribute ArrowAttribute { get; set; }
        public DrawingToolIdsEnum Id { get; private set; }

        #endregion

        #region Private methods

        /// <summary>
        /// Unlike the selection tool, this handler does not check for a null event source, so
        /// Activate must have been called first.
        /// </summary>
        private void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e) {
            DoMouseDown();

            m_p0 = e.Position;

            // Create the arrow shape, starting and ending at the pointer
            m_shape = new Line(m_p0, m_p0);

            if (LineAttribute != null)
            {
                m_shape.LineAttribute = LineAttribute.Clone();
                m_shape.LineAttribute.StrokeThickness = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.LineAttribute.StrokeThickness);
            }
            if (FillAttribute != null)
            {
                m_shape.FillAttribute = FillAttribute.Clone();
            }
            if (ArrowAttribute != null)
            {
                m_shape.EndArrowAttribute = ArrowAttribute.Clone();
                // The model size of one logical pixel; multiplying by it keeps the arrowhead the
                // same size on screen at any zoom.
                double zoom = m_drawingEventSource.TransformLogicalPixelToModel(1);
                m_shape.EndArrowAttribute.Size *= zoom;
            }

            // The document is pushed before the line is added, so the rollback on release restores
            // the state from before the press.
            m_drawingEventSource.PushDocument(true);

            // Add it to the doc but do not commit
            m_drawingEventSource.AddShape(m_shape);
        }

        private void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
        {
            // Moves without a pending arrow, for example hovering before any press, are ignored.
            if (m_shape == null) {
                return;
            }

            DoMouseMove(e.Position);

            DataTime t = GetTime();

            // While dragging, P1 holds a plain position; it becomes an expression only on release.
            DataHelper.SetValue(m_shape.P1, t, e.Position);
            m_shape.Commit();
        }

        private void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
        {
            if (m_shape == null) {
                return;
            }

            DoMouseUp();
            // The returned time is not used here.
            GetTime();

            Vector2 p0 = m_p0;
            Vector2 p1 = e.Position;
            Vector2 v = p1 - p0;

            // With LENGTH_THRESHOLD at 0, no length is below it, so only MustRollback can discard
            // the arrow, and even a zero-length click creates one.
            if (MustRollback(e) || v.Length() < LENGTH_THRESHOLD)
            {
                // Discard this smart arrow
                m_drawingEventSource.Rollback();
                m_shape = null;
                return;
            }

            SetSmartArrowEndPoints(m_shape, p0, p1, true);

            // Add more fields and commit this version
            m_drawingEventSource.Commit();

            // The reference is kept before the field is cleared, so the selection tool receives
            // the new arrow.
            INode node = m_shape;

            m_shape = null;

            // Switch back to selection tool with this object selected
            m_drawingEventSource.PushSelectionTool(node);
        }

        // Returns TRUE if we do have a smart arrow
        static public Boolean IsSmartArrow(INode node)
        {
            // An arrow is recognized only by its P1 being expression data, which
            // SetSmartArrowEndPoints always produces.
            if (node is ILine && (node as ILine).P1 is Vector2ExpressionXYData)
            {
                return true;
            }
            return false;
        }

        // Used by the selection tool as well
        static public void SetSmartArrowEndPoints(ILine shape, Vector2 p0, Vector2 p1, Boolean resetDrawingObjectTime)
        {
            // In S2 units, each axis holds p0 until S2 reaches 0.1, then follows p0 +
            // d·sin(0.5·π·(S2 − 0.1)/0.5), and holds p1 from 0.6 on. At S2 = 0.6 the sine is 1,
            // giving p1 exactly. For example, p0.X = 10 and p1.X = 30 give about 24.14 at S2 =
            // 0.35.
            const Double acceleratingTime = 0.5;
            const Double waitingTime = 0.1;

            // WARNING: Notice the use of S2 and not S
            // S = media time - keyword time (ie 0 for start of keyword)   ("local time")
            // S2 = time passed since the start of arrow instanciation     ("operator time")

            Vector2 d = p1 - p0;

            // Each coordinate is formatted with up to six decimals; the invariant culture keeps
            // '.' as the decimal separator whatever the current locale.
            String expressionX = String.Format(g_formatProvider, "({0:0.######})+({1:0.######})*sin(0.5*pi*(S2-({2:0.######}))/({3:0.######}))", p0.X, d.X, waitingTime, acceleratingTime);
            String expressionY = String.Format(g_formatProvider, "({0:0.######})+({1:0.######})*sin(0.5*pi*(S2-({2:0.######}))/({3:0.######}))", p0.Y, d.Y, waitingTime, acceleratingTime);
            // The curve is wrapped in range checks so that times outside 0.1 to 0.6 return the
            // fixed end points instead of the sine value.
            String safeExpressionX = String.Format(g_formatProvider, "if(lt(S2,({0:0.######})),({1:0.######}),if(ge(S2,({2:0.######})),({3:0.######}),({4})))", waitingTime, p0.X, acceleratingTime + waitingTime, p1.X, expressionX);
            String safeExpressionY = String.Format(g_formatProvider, "if(lt(S2,({0:0.######})),({1:0.######}),if(ge(S2,({2:0.######})),({3:0.######}),({4})))", waitingTime, p0.Y, acceleratingTime + waitingTime, p1.Y, expressionY);

            // P0 becomes a constant start, and the movement is described only by P1.
            shape.P0 = new Vector2ConstData(p0);
            shape.P1 = new Vector2ExpressionXYData(safeExpressionX, safeExpressionY);
            if (resetDrawingObjectTime)
            {
                shape.TempFlags |= TempNodeFlags.ResetDrawingObjectTime;
            }
            shape.Commit();
        }

        /// <summary>
        /// Shared invariant-culture format provider used to build the expression strings.
        /// </summary>
        protected static IFormatProvider g_formatProvider = CultureInfo.InvariantCulture;

        #endregion

        #region Variables

        /// <summary>
        /// Arrow shape being created
        /// </summary>
        private Line m_shape;
        /// <summary>
        /// Press position, used as the arrow's fixed start on release.
        /// </summary>
        private Vector2 m_p0;

        #endregion

        #region Constants

        /// <summary>
        /// Zero means the length check never discards an arrow.
        /// </summary>
        private const Double LENGTH_THRESHOLD = 0;  // Disabled

        #endregion
    }
}
