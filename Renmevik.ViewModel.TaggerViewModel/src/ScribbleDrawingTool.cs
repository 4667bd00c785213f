/*
 * Records a freehand stroke as a Polyline. A press starts a raw point buffer, and each move and
 * the release add the cursor position through AddPoint. SmoothPolyline then rebuilds the shape's
 * points from that buffer through a minimum-segment pass, a maximum-segment pass and a smoothing
 * pass. m_points holds the raw input, and the polyline only ever receives the derived output.
 * Unlike the line and rectangle tools, it pushes the document with false and commits on release
 * without switching to the selection tool.
 */
using Renmevik.Common;
using Renmevik.Math;
using Renmevik.Math.Algo;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using System;
using System.Collections.Generic;

namespace Renmevik.ViewModel.Tagger
{
	public class ScribbleDrawingTool : DrawingToolBase, IDrawingTool
	{
		private Polyline m_shape;

		private Vector2 m_lastPoint;

		private List<Vector2> m_points;

		private ObjectPool<List<Vector2>> m_vector2ListPool;

		/// <summary>
		/// With zero, any nonzero move appends a point, while a repeat of the last position
		/// overwrites the last buffered point instead.
		/// </summary>
		private const double LENGTH_THRESHOLD = 0.0;

		/// <summary>
		/// Once a 513th point arrives, the oldest is dropped, so only the latest 512 raw points
		/// shape the stroke.
		/// </summary>
		private const int MAX_LIMIT_NUMBER_OF_POINTS = 512;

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

		public double MinSegmentLength
		{
			get;
			set;
		}

		public double MaxSegmentLength
		{
			get;
			set;
		}

		public ScribbleDrawingTool()
		{
			this.Id = DrawingToolIdsEnum.Scribble;
			this.m_points = new List<Vector2>();
			this.m_vector2ListPool = new ObjectPool<List<Vector2>>();
		}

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

		/// <summary>
		/// Positions farther than the threshold from the last accepted point are appended and
		/// become the new reference. Closer positions replace the final buffered point, which only
		/// happens while the buffer holds more than one point.
		/// </summary>
		private void AddPoint(Vector2 position)
		{
			if (System.Math.Abs((this.m_lastPoint - position).Length()) > LENGTH_THRESHOLD)
			{
				this.m_points.Add(position);
				this.m_lastPoint = position;
				if (this.m_points.Count > MAX_LIMIT_NUMBER_OF_POINTS)
				{
					this.m_points.RemoveAt(0);
					return;
				}
			}
			else if (this.m_points.Count > 1)
			{
				this.m_points[this.m_points.Count - 1] = position;
			}
		}

		private void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e)
		{
			base.DoMouseDown();
			this.m_shape = new Polyline();
			this.m_points.Clear();
			// The press position is stored twice, so the buffer starts with two points, AddPoint's
			// replace branch is usable immediately, and the release check for at least two points
			// is met.
			this.m_points.Add(e.Position);
			this.m_points.Add(e.Position);
			this.m_lastPoint = e.Position;
			if (this.LineAttribute != null)
			{
				this.m_shape.LineAttribute = this.LineAttribute.Clone();
				this.m_shape.LineAttribute.StrokeThickness = base.m_drawingEventSource.TransformLogicalPixelToModel(this.m_shape.LineAttribute.StrokeThickness);
			}
			if (this.FillAttribute != null)
			{
				this.m_shape.FillAttribute = this.FillAttribute.Clone();
			}
			base.m_drawingEventSource.PushDocument(false);
			base.m_drawingEventSource.AddShape(this.m_shape);
		}

		private void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
		{
			if (this.m_shape == null)
			{
				return;
			}
			base.DoMouseMove(e.Position);
			this.AddPoint(e.Position);
			this.SmoothPolyline();
		}

		private void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
		{
			if (this.m_shape == null)
			{
				return;
			}
			base.DoMouseUp();
			this.AddPoint(e.Position);
			this.SmoothPolyline();
			// Clears the validity flag on the last accepted point once the stroke ends.
			this.m_lastPoint.IsValid = false;
			if (base.MustRollback(e) || this.m_points.Count < 2)
			{
				base.m_drawingEventSource.Rollback();
				this.m_shape = null;
				return;
			}
			base.m_drawingEventSource.Commit();
			this.m_shape = null;
		}

		private void SmoothPolyline()
		{
            if (m_shape == null)
			{
				return;
			}
			List<Vector2> points = this.m_points;
			// Working lists come from the pool and are cleared and returned inside the lock, so
			// repeated moves reuse the same lists.
			List<Vector2> minLengthPoints = this.m_vector2ListPool.RequestObject();
			List<Vector2> maxLengthPoints = this.m_vector2ListPool.RequestObject();
			List<Vector2> smoothedPoints = this.m_vector2ListPool.RequestObject();
			PolylineSmoother polylineSmoother = new PolylineSmoother();
			polylineSmoother.ApplyMinSegmentLengthConstraint(points, minLengthPoints, this.MinSegmentLength);
			polylineSmoother.ApplyMaxSegmentLengthConstraint(minLengthPoints, maxLengthPoints, this.MaxSegmentLength);
			polylineSmoother.Smooth(maxLengthPoints, smoothedPoints, true);
			// The point list is rewritten under a lock on the shape, so other code locking the
			// same Polyline never sees it mid-update.
			lock (this.m_shape)
			{
				int count = this.m_shape.Points.Count;
				int smoothedCount = smoothedPoints.Count;
				// Existing point objects are updated in place for the shared prefix. For example,
				// with 5 existing and 7 smoothed points, indices 0–4 are set and two are added;
				// with 7 existing and 5 smoothed, indices 5 and 6 are removed.
				int commonCount = System.Math.Min(count, smoothedCount);
				for (int i = 0; i < commonCount; i++)
				{
					Vector2 value = smoothedPoints[i];
					// Scribble points are written at DataTime.Zero, not at the base tool's current
					// time.
					DataHelper.SetValue(this.m_shape.Points[i], DataTime.Zero, value);
				}
				if (count < smoothedCount)
				{
					for (int j = count; j < smoothedCount; j++)
					{
						Vector2 value = smoothedPoints[j];
						this.m_shape.Points.Add(new Vector2ConstData(value));
					}
				}
				else if (count > smoothedCount)
				{
					this.m_shape.Points.RemoveRange(smoothedCount, count - smoothedCount);
				}
				smoothedPoints.Clear();
				minLengthPoints.Clear();
				maxLengthPoints.Clear();
				this.m_vector2ListPool.ReleaseObject(smoothedPoints);
				this.m_vector2ListPool.ReleaseObject(minLengthPoints);
				this.m_vector2ListPool.ReleaseObject(maxLengthPoints);
				this.m_shape.Commit();
			}
		}
	}
}
