/*
 * Adapts the base trimmed-media item and its list to the public ITrimmedMedia and
 * ITrimmedMediaList interfaces. Both classes build their bases with the shared DocumentFactory
 * instance. Every interface member is an explicit implementation that forwards to the matching
 * base member, casting between interface and base types. Callers holding only the interfaces
 * therefore read and change the same state as the base classes.
 */
namespace Renmevik.Library
{
	using System;
	using Renmevik.Library.Base;

	#region class TrimmedMedia
	internal class TrimmedMedia : Renmevik.Library.Base.TrimmedMedia, ITrimmedMedia
	{
		public TrimmedMedia() : base(DocumentFactory.Instance) {}

		#region ITrimmedMedia interface
		/// <summary>
		/// The setter casts to Base.Media, so assigning an IMedia that does not derive from it
		/// throws InvalidCastException.
		/// </summary>
		IMedia ITrimmedMedia.Media 
		{ 
			get { return (IMedia)this.Media; } 
			set { this.Media = (Renmevik.Library.Base.Media)value; }
		}

		/// <summary>
		/// Exposed read-only through the interface.
		/// </summary>
		int ITrimmedMedia.ReferenceId
		{
			get { return this.ReferenceId; }
		}
		
		/// <summary>
		/// CueIn and CueOut pass straight through, with no range or ordering check here.
		/// </summary>
		long ITrimmedMedia.CueIn  
		{ 
			get { return this.CueIn; } 
			set { this.CueIn = value; }
		}

		long ITrimmedMedia.CueOut 
		{ 
			get { return this.CueOut; } 
			set { this.CueOut = value; }
		}
		#endregion
	}
	#endregion

	#region TrimmedMediaList
	internal class TrimmedMediaList : Renmevik.Library.Base.TrimmedMediaList, ITrimmedMediaList
	{
		#region ITrimmedMediaList interface
		public TrimmedMediaList() : base(DocumentFactory.Instance) {}
		
		#region System.Collections.IEnumerable Members
		/// <summary>
		/// Yields items by index up to Count, re-reading Count on each step and casting each item
		/// to ITrimmedMedia.
		/// </summary>
		System.Collections.Generic.IEnumerator<ITrimmedMedia> System.Collections.Generic.IEnumerable<ITrimmedMedia>.GetEnumerator()
		{
			for (int i = 0; i < this.Count; i++)
			{
				yield return ((ITrimmedMedia) this[i]);
			}
		}
		#endregion

		#region System.Collections.Generic.ICollection<ITrimmedMedia> Members
		
		void System.Collections.Generic.ICollection<ITrimmedMedia>.Add(ITrimmedMedia item)
		{
			base.Add((Base.TrimmedMedia) item);
		}

		void System.Collections.Generic.ICollection<ITrimmedMedia>.Clear()
		{
			base.Clear();
		}
				
		bool System.Collections.Generic.ICollection<ITrimmedMedia>.Contains(ITrimmedMedia item)
		{
			return base.Contains((Base.TrimmedMedia) item);
		}

		/// <summary>
		/// Copies in list order into array from arrayIndex; the array must have room for Count
		/// items.
		/// </summary>
		void System.Collections.Generic.ICollection<ITrimmedMedia>.CopyTo(ITrimmedMedia[] array, int arrayIndex)
		{
			for (int i = 0; i < this.Count; i++)
			{
				array[arrayIndex + i] = (ITrimmedMedia) this[i];
			}
		}

		int System.Collections.Generic.ICollection<ITrimmedMedia>.Count
		{
			get
			{
				return base.Count;
			}
		}

		bool System.Collections.Generic.ICollection<ITrimmedMedia>.IsReadOnly
		{
			get 
			{
				return base.IsReadOnly;
			}
		}
		
		bool System.Collections.Generic.ICollection<ITrimmedMedia>.Remove(ITrimmedMedia item)
		{
			return base.Remove((Base.TrimmedMedia) item);
		}

		#endregion

		#region System.Collections.Generic.IList<ITrimmedMedia> Members

		int System.Collections.Generic.IList<ITrimmedMedia>.IndexOf(ITrimmedMedia item)
		{
			return base.IndexOf((Base.TrimmedMedia) item);
		}

		void System.Collections.Generic.IList<ITrimmedMedia>.Insert(int index, ITrimmedMedia item)
		{
			base.Insert(index, (Base.TrimmedMedia) item);
		}

		void System.Collections.Generic.IList<ITrimmedMedia>.RemoveAt(int index)
		{
			base.RemoveAt(index);
		}

		/// <summary>
		/// The setter casts to Base.TrimmedMedia, so assigned values must derive from it.
		/// </summary>
		ITrimmedMedia System.Collections.Generic.IList<ITrimmedMedia>.this[int index]
		{
			get
			{
				return (ITrimmedMedia) base[index];
			}
			set 
			{
				base[index] = (Base.TrimmedMedia)value;
			}
		}
		#endregion
		
		#endregion
	}
	#endregion
}
