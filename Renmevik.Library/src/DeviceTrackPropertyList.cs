/*
 * Exposes the base device-track property collection as IList of IDeviceTrackProperty and adds
 * lookups keyed by track index. Every member casts between the interface and
 * Base.DeviceTrackProperty and forwards to the inherited member. Storage and the matching of
 * indexes stay with the base collection, which is built with the shared DocumentFactory instance.
 */
using Renmevik.Library.Base;
using Renmevik.Library.Data;
using System;
using System.Collections.Generic;

namespace Renmevik.Library
{
	internal class DeviceTrackPropertyList : Base.DeviceTrackProperties , IDeviceTrackPropertyList
	{
		public DeviceTrackPropertyList()
			: base ( DocumentFactory.Instance )
		{

		}

		public IDeviceTrackProperty FindPropertyByTrackIndex(int trackIndex)
		{
			// A null result from the base lookup passes through the cast as null; any other result
			// must implement IDeviceTrackProperty.
			return (IDeviceTrackProperty)base.FindTrackIndex(trackIndex);
		}

		public IDeviceTrackProperty FindOrCreatePropertyForTrackIndex(int trackIndex)
		{
			// Passes the index unchanged to FindOrCreateItem, and the item it returns must
			// implement IDeviceTrackProperty or the cast throws.
			return (IDeviceTrackProperty)base.FindOrCreateItem(trackIndex);
		}

        IEnumerator<IDeviceTrackProperty> IEnumerable<IDeviceTrackProperty>.GetEnumerator()
        {
            // Count and the indexer are read on every step, so the sequence reflects changes made
            // while enumerating.
            for (int i = 0; i < Count; ++i)
                yield return (IDeviceTrackProperty)this[i];
        }

		void ICollection<IDeviceTrackProperty>.Add(IDeviceTrackProperty item)
		{
			// An item that is not a Base.DeviceTrackProperty throws InvalidCastException here, and
			// the collection is left unchanged.
			Add((Base.DeviceTrackProperty)item);
		}

		void ICollection<IDeviceTrackProperty>.Clear()
		{
			Clear();
		}

		bool ICollection<IDeviceTrackProperty>.Contains(IDeviceTrackProperty item)
		{
			return Contains((Base.DeviceTrackProperty)item);
		}

		void ICollection<IDeviceTrackProperty>.CopyTo(IDeviceTrackProperty[] array, int arrayIndex)
		{
			// For example, with 4 properties and arrayIndex 1, slots 1 to 4 are written, so the
			// array needs a length of at least 5.
			for (int i = 0; i < Count; ++i)
				array[arrayIndex + i] = (IDeviceTrackProperty)this[i];
		}

		int ICollection<IDeviceTrackProperty>.Count
		{
			get { return this.Count; }
		}

		bool ICollection<IDeviceTrackProperty>.IsReadOnly
		{
			get { return this.IsReadOnly; }
		}

		bool ICollection<IDeviceTrackProperty>.Remove(IDeviceTrackProperty item)
		{
			return Remove((Base.DeviceTrackProperty)item);
		}

		int IList<IDeviceTrackProperty>.IndexOf(IDeviceTrackProperty item)
		{
			return IndexOf((Base.DeviceTrackProperty)item);
		}

		void IList<IDeviceTrackProperty>.Insert(int index, IDeviceTrackProperty item)
		{
			Insert(index, (Base.DeviceTrackProperty)item);
		}

		void IList<IDeviceTrackProperty>.RemoveAt(int index)
		{
			RemoveAt(index);
		}

		IDeviceTrackProperty IList<IDeviceTrackProperty>.this[int index]
		{
			get
			{
				return (IDeviceTrackProperty)this[index];
			}
			set
			{
				this[index] = (Base.DeviceTrackProperty)value;
			}
		}
	}
}
