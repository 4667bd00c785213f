/*
 * Exposes the inherited file-description list as an IList of IAttachedFile by casting each item on
 * the way in and out. Storage, ordering and bookkeeping stay in the base list, which is built with
 * the shared DocumentFactory instance. An incoming item that is not a FileDescriptionItem fails
 * the cast with InvalidCastException before the list is touched.
 */
using Renmevik.Library.Base;
using System;
using System.Collections.Generic;
using Renmevik.Library.Data;

namespace Renmevik.Library
{
	internal class AttachedFileList : Base.FileDescriptionList, IAttachedFileList
    {
		public AttachedFileList() : base(DocumentFactory.Instance)
		{

		}
		#region IList<IAttachedFile> Members

		IEnumerator<IAttachedFile> IEnumerable<IAttachedFile>.GetEnumerator()
		{
			// Count is re-read on every step, so items added or removed during enumeration change
			// what is yielded rather than ending the loop.
			for (int i = 0; i < Count; ++i)
				yield return (IAttachedFile)this[i];
		}

		void ICollection<IAttachedFile>.Add(IAttachedFile item)
		{
			Add((Base.FileDescriptionItem)item);
		}

		void ICollection<IAttachedFile>.Clear()
		{
			Clear();
		}

		bool ICollection<IAttachedFile>.Contains(IAttachedFile item)
		{
			return Contains((Base.FileDescriptionItem)item);
		}

		void ICollection<IAttachedFile>.CopyTo(IAttachedFile[] array, int arrayIndex)
		{
			// The target array needs room for Count items from arrayIndex onward. Slots are
			// written one at a time, so a short array throws after the earlier slots have already
			// been filled.
			for (int i = 0; i < Count; ++i)
				array[arrayIndex + i] = (IAttachedFile)this[i];
		}

		int ICollection<IAttachedFile>.Count
		{
			get { return this.Count; }
		}

		bool ICollection<IAttachedFile>.IsReadOnly
		{
			get { return this.IsReadOnly; }
		}

		bool ICollection<IAttachedFile>.Remove(IAttachedFile item)
		{
			return Remove((Base.FileDescriptionItem)item);
		}

		int IList<IAttachedFile>.IndexOf(IAttachedFile item)
		{
			return IndexOf((Base.FileDescriptionItem)item);
		}

		void IList<IAttachedFile>.Insert(int index, IAttachedFile item)
		{
			Insert(index, (Base.FileDescriptionItem)item);
		}

		void IList<IAttachedFile>.RemoveAt(int index)
		{
			RemoveAt(index);
		}

		IAttachedFile IList<IAttachedFile>.this[int index]
		{
			get { return (IAttachedFile)this[index]; }
			set { this[index] = (Base.FileDescriptionItem)value; }
		}

		#endregion
	}
}
