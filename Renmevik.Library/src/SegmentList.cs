/*
 * Adapts the base segment collection to the generic ISegment list and collection interfaces, and
 * adds lookup by reference id and visitor dispatch. Every generic member forwards to the base
 * collection, casting ISegment values down to Base.Segment on the way in and up to ISegment on the
 * way out. Items passed in must therefore derive from Base.Segment, or the cast throws.
 */
namespace Renmevik.Library
{
	using System;
	using Renmevik.Library.Base;

	internal class SegmentList : Renmevik.Library.Base.SegmentList, ISegmentList
	{
		public SegmentList() : base(DocumentFactory.Instance) {}

		internal Segment LocateSegmentByRefId(int id)
		{
			// An id of zero never matches and returns null without scanning.
			if (id == 0)
				return null;
			
			System.Collections.IEnumerator enumerator = this.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// Linear scan that returns the first segment whose ReferenceId equals id; the cast
				// assumes every stored item is a Segment.
				Segment current = (Segment)enumerator.Current;
				if (current.ReferenceId == id)
					return current;
			}
			return null;
		}

		#region System.Collections.IEnumerable Members
		System.Collections.Generic.IEnumerator<ISegment> System.Collections.Generic.IEnumerable<ISegment>.GetEnumerator()
		{
			for (int i = 0; i < this.Count; i++)
			{
				yield return ((ISegment) this[i]);
			}
		}
		#endregion
		
		#region System.Collections.Generic.ICollection<ISegment> Members

		void System.Collections.Generic.ICollection<ISegment>.Add(ISegment item)
		{
			base.Add((Base.Segment) item);
		}

		void System.Collections.Generic.ICollection<ISegment>.Clear()
		{
			base.Clear();
		}
				
		bool System.Collections.Generic.ICollection<ISegment>.Contains(ISegment item)
		{
			return base.Contains((Base.Segment) item);
		}

		/// <summary>
		/// Copies items in list order into array starting at arrayIndex; the array must have room
		/// for Count items from there.
		/// </summary>
		void System.Collections.Generic.ICollection<ISegment>.CopyTo(ISegment[] array, int arrayIndex)
		{
			for (int i = 0; i < this.Count; i++)
			{
				array[arrayIndex + i] = (ISegment) this[i];
			}
		}

		int System.Collections.Generic.ICollection<ISegment>.Count
		{
			get
			{
				return base.Count;
			}
		}

		bool System.Collections.Generic.ICollection<ISegment>.IsReadOnly
		{
			get 
			{
				return base.IsReadOnly;
			}
		}
		
		bool System.Collections.Generic.ICollection<ISegment>.Remove(ISegment item)
		{
			return base.Remove((Base.Segment) item);
		}

		#endregion

		#region System.Collections.Generic.IList<ISegment> Members

		int System.Collections.Generic.IList<ISegment>.IndexOf(ISegment item)
		{
			return base.IndexOf((Base.Segment) item);
		}

		void System.Collections.Generic.IList<ISegment>.Insert(int index, ISegment item)
		{
			base.Insert(index, (Base.Segment) item);
		}

		void System.Collections.Generic.IList<ISegment>.RemoveAt(int index)
		{
			base.RemoveAt(index);
		}

		ISegment System.Collections.Generic.IList<ISegment>.this[int index]
		{
			get
			{
				return (ISegment) base[index];
			}
			set 
			{
				base[index] = (Base.Segment)value;
			}
		}
		#endregion

		#region ILibraryEntityVisitable Members
		/// <summary>
		/// Passes the visitor to each stored item in enumeration order; every item must implement
		/// ILibraryEntityVisitable.
		/// </summary>
		public void Accept(ILibraryEntityVisitor visitor)
		{
			System.Collections.IEnumerator enumerator = this.GetEnumerator();
			while (enumerator.MoveNext())
			{
				((ILibraryEntityVisitable) enumerator.Current).Accept(visitor);
			}
		}
		#endregion
	}
}
