/*
 * Lets the user drag out a Rectangle between the press point P0 and the moving corner P1. It
 * follows the same press–move–release cycle as the line tool: a press adds the shape after
 * PushDocument(true), and each move updates P1 at the base tool's time. A release commits and
 * switches to the selection tool unless the drag was too short or MustRollback holds. The tool
 * counts as working only while m_shape is set, and Finish ends a drag through the release handler.
 */
using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using System;

namespace Renmevik.ViewModel.Tagger
{
	public class RectangleDrawingTool : DrawingToolBase, IDrawingTool
	{
		private Rectangle m_shape;

		/// <summary>
		/// Compared against the corner-to-corner diagonal, not the width or height alone.
		/// </summary>
		private const double LENGTH_THRESHOLD = 1.0;

		public LineAttribute LineAttribute
		{
			get;
			set;
		}

		public FillAttribute FillAttribute
		{
			get;
			set;
		}

		public DrawingToolIdsEnum Id
		{
			get;
			private set;
		}

		public RectangleDrawingTool()
		{
			this.Id = DrawingToolIdsEnum.Rectangle;
		}

		/// <summary>
		/// Swaps the event source, always unhooking the old handlers first so a source is never
		/// subscribed twice.
		/// </summary>
		public void Activate(IDrawingEventSource drawingEventSource)
		{
			if (base.m_drawingEventSource != null)
			{
				base.m_drawingEventSource.MouseDown -= new MouseDrawingEventHandler(this.m_drawingEventSource_MouseDown);
				base.m_drawingEventSource.MouseUp -= new MouseDrawingEventHandler(this.m_drawingEventSource_MouseUp);
				base.m_drawingEventSource.MouseMove -= new MouseDrawingEventHandler(this.m_drawingEventSource_MouseMove);
			}
			base.m_drawingEventSource = drawingEventSource;
			if (base.m_drawingEventSource != null)
			{
				base.m_drawingEventSource.MouseDown += new MouseDrawingEventHandler(this.m_drawingEventSource_MouseDown);
				base.m_drawingEventSource.MouseUp += new MouseDrawingEventHandler(this.m_drawingEventSource_MouseUp);
				base.m_drawingEventSource.MouseMove += new MouseDrawingEventHandler(this.m_drawingEventSource_MouseMove);
			}
		}

		public void Finish()
		{
			this.m_drawingEventSource_MouseUp(null, base.CreateFinishMouseDrawingEventArgs());
			this.m_shape = null;
		}

		public bool IsWorking
		{
			get
			{
				return this.m_shape != null;
			}
		}

		private void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e)
		{
			base.DoMouseDown();
			this.m_shape = new Rectangle(e.Position, e.Position);
			if (this.LineAttribute != null)
			{
				this.m_shape.LineAttribute = this.LineAttribute.Clone();
				// The stroke width is converted from logical pixels to model units by the current
				// event source.
				this.m_shape.LineAttribute.StrokeThickness = base.m_drawingEventSource.TransformLogicalPixelToModel(this.m_shape.LineAttribute.StrokeThickness);
			}
			if (this.FillAttribute != null)
			{
				this.m_shape.FillAttribute = this.FillAttribute.Clone();
			}
			// The document is pushed before the add, which leaves a state for the release handler
			// to roll back or commit.
			base.m_drawingEventSource.PushDocument(true);
			base.m_drawingEventSource.AddShape(this.m_shape);
		}

		private void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
		{
			if (this.m_shape == null)
			{
				return;
			}
			base.DoMouseMove(e.Position);
			DataTime time = base.GetTime();
			DataHelper.SetValue(this.m_shape.P1, time, e.Position);
			this.m_shape.Commit();
		}

		private void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
		{
			if (this.m_shape == null)
			{
				return;
			}
			base.DoMouseUp();
			DataTime time = base.GetTime();
			DataHelper.SetValue(this.m_shape.P1, time, e.Position);
			// Example: corners (0,0) and (0.6,0.8) give a diagonal of 1.0, so the rectangle is
			// kept; (0.5,0.5) gives about 0.71 and is rolled back, even though both sides are
			// nonzero.
			if (base.MustRollback(e) || System.Math.Abs((this.m_shape.P1.GetValue(time) - this.m_shape.P0.GetValue(time)).Length()) < LENGTH_THRESHOLD)
			{
				base.m_drawingEventSource.Rollback();
			}
			else
			{
				// Held in a local because m_shape is nulled before PushSelectionTool runs.
				Rectangle shape = this.m_shape;
				this.m_shape.Commit();
				base.m_drawingEventSource.Commit();
				this.m_shape = null;
				base.m_drawingEventSource.PushSelectionTool(shape);
				return;
			}
			this.m_shape = null;
		}
	}
}
