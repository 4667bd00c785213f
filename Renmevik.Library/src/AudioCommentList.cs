/*
 * Lets callers use the inherited audio-comment list through IList of IAudioComment. Each member
 * casts between the interface and Base.AudioComment and forwards to the inherited member of the
 * same name. The list is built with the shared DocumentFactory instance, and all storage stays in
 * the base class.
 */
using Renmevik.Library.Base;
using System;
using System.Collections.Generic;

namespace Renmevik.Library
{
	internal class AudioCommentList : Base.AudioCommentList, IAudioCommentList
    {
		public AudioCommentList() : base(DocumentFactory.Instance)
		{

		}
		#region IList<IAudioComment> Members

		IEnumerator<IAudioComment> IEnumerable<IAudioComment>.GetEnumerator()
		{
			for (int i = 0; i < Count; ++i)
				yield return (IAudioComment)this[i];
		}

		void ICollection<IAudioComment>.Add(IAudioComment item)
		{
			// An item that is not a Base.AudioComment fails the cast with InvalidCastException, so
			// nothing is added. A null item passes through the cast unchanged.
			Add((Base.AudioComment)item);
		}

		void ICollection<IAudioComment>.Clear()
		{
			Clear();
		}

		bool ICollection<IAudioComment>.Contains(IAudioComment item)
		{
			return Contains((Base.AudioComment)item);
		}

		void ICollection<IAudioComment>.CopyTo(IAudioComment[] array, int arrayIndex)
		{
			// Copies Count items starting at arrayIndex. For example, with 3 comments and
			// arrayIndex 2, the array must be at least 5 long.
			for (int i = 0; i < Count; ++i)
				array[arrayIndex + i] = (IAudioComment)this[i];
		}

		int ICollection<IAudioComment>.Count
		{
			get { return this.Count; }
		}

		bool ICollection<IAudioComment>.IsReadOnly
		{
			get { return this.IsReadOnly; }
		}

		bool ICollection<IAudioComment>.Remove(IAudioComment item)
		{
			return Remove((Base.AudioComment)item);
		}

		int IList<IAudioComment>.IndexOf(IAudioComment item)
		{
			return IndexOf((Base.AudioComment)item);
		}

		void IList<IAudioComment>.Insert(int index, IAudioComment item)
		{
			Insert(index, (Base.AudioComment)item);
		}

		void IList<IAudioComment>.RemoveAt(int index)
		{
			RemoveAt(index);
		}

		IAudioComment IList<IAudioComment>.this[int index]
		{
			get { return (IAudioComment)this[index]; }
			set { this[index] = (Base.AudioComment)value; }
		}

		#endregion
	}
}
