/*
 * Holds the press and release state shared by the drawing tools: the press and release timestamps,
 * the last moved-to position used to build a synthetic release, and the event source that also
 * supplies the current time.
 */
using System.Windows;
using System;
using Renmevik.Model.Drawing;
using Renmevik.Model.Data;

namespace Renmevik.ViewModel.Tagger
{
	public class DrawingToolBase
	{
		protected IDrawingEventSource m_drawingEventSource;

		protected DateTime m_mouseDownTime;
		protected DateTime m_mouseUpTime;
		private bool m_isMouseDown;

		protected Math.Vector2 m_position;

		protected bool m_isTouchDevice;

		public DrawingToolBase()
		{
			m_isTouchDevice = false;
		}

		protected void DoMouseDown()
		{
			m_isMouseDown = true;

			m_mouseDownTime = DateTime.Now;
		}

		protected void DoMouseMove(Math.Vector2 p)
		{
			m_position = p;
		}

		protected void DoMouseUp()
		{
			m_isMouseDown = false;

			m_mouseUpTime = DateTime.Now;
		}

		protected bool IsMouseDown
		{
			get { return m_isMouseDown; }
		}

		protected bool MustIgnoreMouseMove()
		{
			if (m_isTouchDevice)
			{
				// Mouse move events are always valid on touch devices
				// since fingers cannot hover the device.
				return false;
			}

			return !this.m_isMouseDown;
		}

		/// <summary>
		/// A release counts as a cancel when the event asks for it or when it comes less than 200
		/// ms after the press; a press at 0 ms released at 150 ms rolls back.
		/// </summary>
		protected bool MustRollback(MouseDrawingEventArgs e)
		{
			if (e != null && e.CancelCurrentWork)
			{
				return true;
			}

			if ((m_mouseUpTime - m_mouseDownTime).TotalMilliseconds < 200)
				return true;

			return false;
		}

		protected MouseDrawingEventArgs CreateFinishMouseDrawingEventArgs()
		{
			return new MouseDrawingEventArgs()
			{
				Position = m_position,
			};
		}

		/// <summary>
		/// Falls back to DataTime.Zero when no event source is attached.
		/// </summary>
		public DataTime GetTime()
		{
			if (m_drawingEventSource != null)
				return m_drawingEventSource.GetTime();

			return DataTime.Zero;
		}
	}
}
