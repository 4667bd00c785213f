/*
 * Draws an ellipse whose centre and radii come from the box between the press point and the
 * pointer. The press records its position, creates the ellipse and adds it to the drawing. Every
 * move and the release reshape it through UpdateShape. The release then either rolls the addition
 * back, or commits it and hands it to the selection tool.
 */
using System.Windows;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
	public class EllipseBy2PointsDrawingTool : DrawingToolBase, IDrawingTool
	{
		#region Constructor

		public EllipseBy2PointsDrawingTool()
			: base()
		{
			this.Id = DrawingToolIdsEnum.EllipseBy2Points;
		}

		#endregion

		#region Public Methods

		#region Properties

		/// <summary>
		/// The resulting shape has the line attribute
		/// </summary>
		public LineAttribute LineAttribute { get; set; }

		/// <summary>
		/// The resulting shape has the fill attribute
		/// </summary>
		public FillAttribute FillAttribute { get; set; }

		public DrawingToolIdsEnum Id
		{
			get;
			private set;
		}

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
		/// Replays a release at the last moved-to position, which UpdateShape then uses as the
		/// final corner.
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

		/// <summary>
		/// The centre is the midpoint of the press and current points, and the radii are half the
		/// absolute extents: press (10,20) and pointer (50,0) give d = (20,-10), centre (30,10) and
		/// radius (20,10).
		/// </summary>
		void UpdateShape(Math.Vector2 position)
		{
			if (m_shape == null)
				return;

			Math.Vector2 d = (position - m_mouseDownPosition) / 2;

			Math.Vector2 center = m_mouseDownPosition + d;

			d.X = System.Math.Abs(d.X);
			d.Y = System.Math.Abs(d.Y);

			DataTime time = this.GetTime();

			m_shape.Center.SetValue(time, center);
			m_shape.Radius.SetValue(time, d);

			m_shape.Commit();
		}

		void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e)
		{
			this.DoMouseDown();

			m_mouseDownPosition = e.Position;

			m_shape = new Ellipse();

			if (this.LineAttribute != null)
			{
				m_shape.LineAttribute = this.LineAttribute.Clone();

				m_shape.LineAttribute.StrokeThickness = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.LineAttribute.StrokeThickness);
			}

			if (this.FillAttribute != null)
			{
				m_shape.FillAttribute = this.FillAttribute.Clone();
			}

			// Calling UpdateShape with the press position gives a centre at the press point and
			// zero radii before the shape is added.
			this.UpdateShape(e.Position);

			m_drawingEventSource.PushDocument(true);

			m_drawingEventSource.AddShape(m_shape);
		}

		void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
		{
			if (m_shape == null)
				return;

			this.DoMouseMove(e.Position);

			this.UpdateShape(e.Position);
		}

		void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
		{
			if (m_shape == null)
				return;

			this.DoMouseUp();

			this.UpdateShape(e.Position);

			const double LENGTH_THRESHOLD = 1;

			// A drag shorter than 1 model unit is rolled back, like a cancelled or too-short
			// press: a drag from (0,0) to (0.6,0.6), about 0.85 long, is dropped.
			double magnitude = System.Math.Abs((e.Position - m_mouseDownPosition).Length());
			
			if (this.MustRollback(e) || magnitude < LENGTH_THRESHOLD)
			{
				m_drawingEventSource.Rollback();

				m_shape = null;
			}
			else
			{
				m_shape.Commit();

				m_drawingEventSource.Commit();

				INode newShape = m_shape;

				// Cleared before PushSelectionTool so that a Finish or release re-entered from
				// that call finds no shape and returns early.
				m_shape = null;

				m_drawingEventSource.PushSelectionTool(newShape);
			}
		}
		#endregion

		#region Private Members

		Ellipse m_shape;
		/// <summary>
		/// The fixed corner of the ellipse's box, set on press and read by UpdateShape.
		/// </summary>
		Math.Vector2 m_mouseDownPosition;

		#endregion
	}
}
