/*
 * Exposes the base device-track list as IList of IDeviceTrack by casting between the interface and
 * Base.DeviceTrack in each member. It also adds helpers that forward the legacy-track calls and
 * append new tracks. New tracks come from the shared DocumentFactory instance, the same factory
 * given to the base list.
 */
using Renmevik.Library.Data;
using System;
using System.Collections.Generic;
using Renmevik.Library.Base;

namespace Renmevik.Library
{
	internal class DeviceTrackList : Base.DeviceTrackList, IDeviceTrackList
	{
		public DeviceTrackList() : base(DocumentFactory.Instance)
		{

		}
		#region IList<IDeviceTrack> Members

		public IDeviceTrack GetOrCreateLegacyTrack()
		{
			// The base result is cast to IDeviceTrack, so whatever the base returns must implement
			// it.
			return (IDeviceTrack)base.GetOrCreateLegacyTrack();
		}

		public void SetMediaToLegacyTrack(IMedia media)
		{
			// The media must be a Base.Media, or the cast throws before the base call runs.
			base.SetMediaToLegacyTrack((Base.Media)media);
		}

		public void AddTracks(int count)
		{
			// Zero passes this check and adds nothing; any negative count throws before a track is
			// created.
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count", "must be positive");
			}

			// Each pass creates one track and appends it through Add, so a count of 3 puts three
			// new tracks at the end of the list.
			for (int x = 0; x < count; x++)
			{
				Base.DeviceTrack dt = DocumentFactory.Instance.CreateDeviceTrack();
				Add(dt);
			}
		}

        IEnumerator<IDeviceTrack> IEnumerable<IDeviceTrack>.GetEnumerator()
        {
            for (int i = 0; i < Count; ++i)
                yield return (IDeviceTrack)this[i];
        }

		void ICollection<IDeviceTrack>.Add(IDeviceTrack item)
		{
            Add((Base.DeviceTrack)item);
		}

		void ICollection<IDeviceTrack>.Clear()
		{
			Clear();
		}

		bool ICollection<IDeviceTrack>.Contains(IDeviceTrack item)
		{
			return Contains((Base.DeviceTrack)item);
		}

		void ICollection<IDeviceTrack>.CopyTo(IDeviceTrack[] array, int arrayIndex)
		{
			// The array must hold Count items from arrayIndex onward; each item is cast to
			// IDeviceTrack as it is written.
			for (int i = 0; i < Count; ++i)
				array[arrayIndex + i] = (IDeviceTrack)this[i];
		}

		int ICollection<IDeviceTrack>.Count
		{
			get { return this.Count; }
		}

		bool ICollection<IDeviceTrack>.IsReadOnly
		{
			get { return this.IsReadOnly; }
		}

		bool ICollection<IDeviceTrack>.Remove(IDeviceTrack item)
		{
            return Remove((Base.DeviceTrack)item);
		}

		int IList<IDeviceTrack>.IndexOf(IDeviceTrack item)
		{
            return IndexOf((Base.DeviceTrack)item);
		}

		void IList<IDeviceTrack>.Insert(int index, IDeviceTrack item)
		{
            Insert(index, (Base.DeviceTrack)item);
		}

		void IList<IDeviceTrack>.RemoveAt(int index)
		{
			RemoveAt(index);
		}

		IDeviceTrack IList<IDeviceTrack>.this[int index]
		{
			get
			{
				return (IDeviceTrack)this[index];
			}
			set
			{
				this[index] = (Base.DeviceTrack)value;
			}
		}

		#endregion
	}
}
