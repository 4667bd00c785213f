/*
 * Draws a line with an end arrow by dragging. The press creates a zero-length line at the pointer
 * and adds it to the drawing. Moves and the release set its end point P1, and the release either
 * rolls the addition back, or commits it and passes the shape to the selection tool. The handlers
 * share m_shape, which is non-null only while a drag is in progress.
 */
using System.Windows;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
	public class ArrowDrawingTool : DrawingToolBase, IArrowDrawingTool, IDrawingTool
	{
		#region Constructor

		public ArrowDrawingTool()
			: base()
		{
			this.Id = DrawingToolIdsEnum.Arrow;
		}

		#endregion

		#region Public Members

		#region Properties

		/// <summary>
		/// The resulting shape has the line attribute
		/// </summary>
		public LineAttribute LineAttribute { get; set; }

		/// <summary>
		/// The resulting shape has the fill attribute
		/// </summary>
		public FillAttribute FillAttribute { get; set; }

		/// <summary>
		/// The resulting shape has the arrow attribute
		/// </summary>
		public ArrowAttribute ArrowAttribute { get; set; }

		public DrawingToolIdsEnum Id
		{
			get;
			private set;
		}

		/// <summary>
		/// Unhooks the three handlers from the previous source before hooking them to the new one;
		/// null leaves the tool detached.
		/// </summary>
		public void Activate(IDrawingEventSource drawingEventSource)
		{
			if (m_drawingEventSource != null)
			{
				m_drawingEventSource.MouseDown -= new MouseDrawingEventHandler(this.m_drawingEventSource_MouseDown);
				m_drawingEventSource.MouseUp -= new MouseDrawingEventHandler(this.m_drawingEventSource_MouseUp);
				m_drawingEventSource.MouseMove -= new MouseDrawingEventHandler(this.m_drawingEventSource_MouseMove);
			}

			m_drawingEventSource = drawingEventSource;

			if (m_drawingEventSource != null)
			{
				m_drawingEventSource.MouseDown += new MouseDrawingEventHandler(this.m_drawingEventSource_MouseDown);
				m_drawingEventSource.MouseUp += new MouseDrawingEventHandler(this.m_drawingEventSource_MouseUp);
				m_drawingEventSource.MouseMove += new MouseDrawingEventHandler(this.m_drawingEventSource_MouseMove);
			}
		}

		/// <summary>
		/// Replays a release at the last moved-to position; when no drag is under way, the handler
		/// returns at once and only m_shape is cleared.
		/// </summary>
		public void Finish()
		{
			m_drawingEventSource_MouseUp(null, this.CreateFinishMouseDrawingEventArgs());

			m_shape = null;
		}

		public bool IsWorking
		{
			get
			{
				return (m_shape != null);
			}
		}
		#endregion

		#endregion

		#region Private Methods

		void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e)
		{
			this.DoMouseDown();

			m_shape = new Line(e.Position, e.Position);

			if (this.LineAttribute != null)
			{
				m_shape.LineAttribute = this.LineAttribute.Clone();

				m_shape.LineAttribute.StrokeThickness = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.LineAttribute.StrokeThickness);
			}

			if (this.FillAttribute != null)
			{
				m_shape.FillAttribute = this.FillAttribute.Clone();
			}

			if (this.ArrowAttribute != null)
			{
				m_shape.EndArrowAttribute = this.ArrowAttribute.Clone();
				
				// The arrowhead size is scaled by the model size of one logical pixel, so a size
				// of 10 with a factor of 0.5 becomes 5 model units.
				double scale = this.m_drawingEventSource.TransformLogicalPixelToModel(1);
				
				m_shape.EndArrowAttribute.Size *= scale;
			}

			m_drawingEventSource.PushDocument(true);

			m_drawingEventSource.AddShape(m_shape);
		}

		void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
		{
			if (m_shape == null)
				return;

			this.DoMouseMove(e.Position);

			DataTime time = this.GetTime();

			m_shape.P1.SetValue(time, e.Position);

			m_shape.Commit();
		}

		void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
		{
			if (m_shape == null)
				return;

			this.DoMouseUp();

			DataTime time = this.GetTime();

			// The release position is written to P1 before the rollback test, so the committed
			// line ends where the button was let go.
			m_shape.P1.SetValue(time, e.Position);

			const double LENGTH_THRESHOLD = 0;

			if (this.MustRollback(e) || System.Math.Abs((m_shape.P1.GetValue(time) - m_shape.P0.GetValue(time)).Length()) < LENGTH_THRESHOLD)
			{
				m_drawingEventSource.Rollback();

				m_shape = null;
			}
			else
			{
				m_shape.Commit();

				m_drawingEventSource.Commit();

				INode newShape = m_shape;

				// m_shape is cleared before PushSelectionTool so that a Finish or release reached
				// during that call returns early instead of committing again.
				m_shape = null;

				m_drawingEventSource.PushSelectionTool(newShape);
			}
		}
		#endregion

		#region Private Members

		Line m_shape;

		#endregion
	}
}
