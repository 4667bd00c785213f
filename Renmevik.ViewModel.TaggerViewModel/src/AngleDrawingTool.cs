/*
 * Lets the user draw an angle shape with the mouse. A press creates the shape and adds it to the
 * drawing, and each move drags the point P1. The release then either rolls the addition back, or
 * commits it and hands the new shape to the selection tool. Activate wires the three mouse
 * handlers to one event source, which the handlers and Finish share through the base class field.
 * m_shape holds the shape in progress between press and release.
 */
using System;
using System.Windows;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using Renmevik.Math;

namespace Renmevik.ViewModel.Tagger
{
	public class AngleDrawingTool : DrawingToolBase, IDrawingTool, IBaseTextDrawingTool
	{
		#region Constructor

		public AngleDrawingTool()
			: base()
		{
			this.Id = DrawingToolIdsEnum.Angle;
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
		public Model.Drawing.FillAttribute FillAttribute { get; set; }

		/// <summary>
		/// The resulting shape has the text attribute
		/// </summary>
		public TextAttribute TextAttribute { get; set; }

		/// <summary>
		/// The resulting shape has the angle type
		/// </summary>
		public AngleTypeEnum AngleType { get; set; }

		/// <summary>
		/// The resulting shape has the relative arc radius
		/// </summary>
		public double RelativeArcRadius { get; set; }

		/// <summary>
		/// The resulting shape has the maximum arc radius
		/// </summary>
		public double MaxArcRadius { get; set; }

		/// <summary>
		/// The resulting shape has the angle text placement
		/// </summary>
		public AngleTextPlacementEnum AngleTextPlacement { get; set; }

		public DrawingToolIdsEnum Id
		{
			get;
			private set;
		}

		/// <summary>
		/// Detaches the handlers from any earlier source before attaching them to the new one, so
		/// calling it again with the same source does not double the subscriptions, and passing
		/// null only detaches.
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
		/// Ends a drawing in progress by replaying a release at the last moved-to position; the
		/// release rules still apply, so a press under 200 ms old is rolled back rather than
		/// committed.
		/// </summary>
		public void Finish()
		{
			if (m_shape != null)
			{
				m_drawingEventSource.HideAllAnchors();

				m_shape.Commit();

				m_drawingEventSource_MouseUp(null, this.CreateFinishMouseDrawingEventArgs());
			}

			if (m_drawingEventSource != null)
			{
				m_drawingEventSource.Commit();
			}

			m_shape = null;
		}

		/// <summary>
		/// True from a press until the release or Finish clears m_shape.
		/// </summary>
		public bool IsWorking
		{
			get
			{
				return (m_shape != null);
			}
		}
		#endregion

		#endregion

		void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e)
		{
			this.DoMouseDown();

			Math.Rect2 viewBox = m_drawingEventSource.ViewBox;

			// The third point is placed 20 percent of the view width away horizontally, toward the
			// view centre: with a view 500 wide and a click left of centre, the offset is +100.
			double sign = e.Position.X <= viewBox.Center.X ? 20 : -20;

			sign *= viewBox.Width / 100.0;

			m_shape = new Angle(e.Position, e.Position, e.Position + new Vector2(sign, 0));

			if (this.LineAttribute != null)
			{
				m_shape.LineAttribute = this.LineAttribute.Clone();

				m_shape.LineAttribute.StrokeThickness = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.LineAttribute.StrokeThickness);

				// With a line attribute, the fill is derived from the stroke colour sampled at
				// time zero, with its alpha scaled by 0.4, so an opaque stroke gives a fill at
				// alpha 0.4; an explicit fill attribute with a brush replaces it just below.
				Model.Drawing.ColorDouble fillColor = Model.Drawing.ColorHelper.GetColorDouble(this.LineAttribute.Stroke, DataTime.Zero);

				Model.Drawing.Color cappedColor = new Model.Drawing.Color(fillColor.R, fillColor.G, fillColor.B, fillColor.A * .4);

				m_shape.FillAttribute = new Model.Drawing.FillAttribute();

				m_shape.FillAttribute.FillBrush = new Model.Drawing.SolidColorBrush(cappedColor);
			}

			if (this.FillAttribute != null && this.FillAttribute.FillBrush != null)
			{
				m_shape.FillAttribute = this.FillAttribute.Clone();
			}

			if (this.TextAttribute != null)
			{
				m_shape.TextAttribute = this.TextAttribute.Clone();

				m_shape.TextAttribute.Size = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.TextAttribute.Size);
			}

			m_shape.AngleTextPlacement = this.AngleTextPlacement;

			m_shape.AngleType = this.AngleType;

			m_shape.RelativeArcRadius = this.RelativeArcRadius;

			// MaxArcRadius is converted from logical pixels to model units like the stroke
			// thickness and text size, while RelativeArcRadius is copied unchanged.
			m_shape.MaxArcRadius = m_drawingEventSource.TransformLogicalPixelToModel(this.MaxArcRadius);

			// Pushing the document before adding the shape pairs with the Rollback or Commit that
			// the mouse-up handler issues on the event source.
			m_drawingEventSource.PushDocument(true);

			m_drawingEventSource.AddShape(m_shape);

			m_drawingEventSource.HideAllAnchors();
		}

		void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
		{
			if (m_shape == null)
				return;

			this.DoMouseMove(e.Position);

			DataTime time = this.GetTime();

			Vector2 position = e.Position;

			// Only P1 follows the pointer; the other points keep the values set on press.
			m_shape.P1.SetValue(time, position);

			m_shape.Commit();
		}

		void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
		{
			if (m_shape == null)
				return;

			this.DoMouseUp();

			// The release position itself is not written, so the angle keeps the P1 from the last
			// move.
			if (this.MustRollback(e))
			{
				m_drawingEventSource.Rollback();

				m_drawingEventSource.HideAllAnchors();

				m_shape = null;
			}
			else
			{
				m_shape.Commit();

				m_drawingEventSource.Commit();

				INode newShape = m_shape;

				//Set the shape to null before calling PushSelectionTool
				//otherwise commit happen twice
				m_shape = null;

				m_drawingEventSource.PushSelectionTool(newShape);
			}
		}

		#region Private Members

		Model.Drawing.Angle m_shape;

		#endregion
	}
}
