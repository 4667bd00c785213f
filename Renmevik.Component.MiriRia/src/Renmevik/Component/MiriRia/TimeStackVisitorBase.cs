using System;
using System.Collections.Generic;
using Renmevik.Model.Drawing;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Base of the visitors that need each node's time in the document: a group or proxy pushes
	/// its start around its children, so CurrentTime is the start of the node being visited's
	/// parent. An unbounded node starts with its parent.
	/// </summary>
	public abstract class TimeStackVisitorBase : IDisposable
	{
		private readonly Stack< long > m_times;

		protected TimeStackVisitorBase( int capacity )
		{
			m_times = new Stack< long >( capacity );
		}

		protected long CurrentTime
		{
			get { return m_times.Count > 0 ? m_times.Peek() : 0L; }
		}

		protected void PushTime( INode node )
		{
			m_times.Push( CurrentTime + ( node.Start == long.MinValue ? 0L : node.Start ) );
		}

		protected void PopTime()
		{
			m_times.Pop();
		}

		public virtual void Dispose()
		{
		}
	}
}
