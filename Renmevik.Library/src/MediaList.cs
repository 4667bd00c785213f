/*
 * Adapts the base media list to the generic IMediaList interface, forwarding every call to the
 * base list and casting items between IMedia and Base.Media. An IMedia that does not derive from
 * Base.Media makes Add, Insert, Contains, Remove, IndexOf or the indexer setter throw
 * InvalidCastException. The list is bound to DocumentFactory.Instance at construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Renmevik.Library
{
    /// <summary>
    /// Interface for MediaList
    /// </summary>
    internal class MediaList : Renmevik.Library.Base.MediaList, IMediaList
    {
        #region STATIC METHODS
        #endregion // STATIC METHODS

        #region CONSTRUCTORS

        public MediaList()
          : base(DocumentFactory.Instance)
        {
        }

        #endregion // CONSTRUCTORS

        #region DESTRUCTORS/FINALIZER
        #endregion // DESTRUCTORS/FINALIZER

        #region PUBLIC/PROTECTED/INTERNAL METHODS

        #region IENUMERATOR GENERIC INTERFACE METHODS

        IEnumerator<IMedia> IEnumerable<IMedia>.GetEnumerator()
        {
            // Items are yielded lazily and base.Count is re-read on each step, so the sequence
            // follows changes made during the loop.
            for (int i = 0; i < base.Count; ++i)
            {
                yield return (IMedia)base[i];
            }
        }

        #endregion // IENUMERATOR GENERIC INTERFACE METHODS

        #region ICOLLECTION GENERIC INTERFACE METHODS

        void ICollection<IMedia>.Add(IMedia item)
        {
            base.Add((Base.Media)item);
        }

        void ICollection<IMedia>.Clear()
        {
            base.Clear();
        }

        bool ICollection<IMedia>.Contains(IMedia item)
        {
            return base.Contains((Base.Media)item);
        }

        void ICollection<IMedia>.CopyTo(IMedia[] array, int arrayIndex)
        {
            for (int i = 0; i < base.Count; ++i)
            {
                // Copies Count items starting at arrayIndex with no length check of its own. The
                // array throws IndexOutOfRangeException when the space runs out.
                array[arrayIndex + i] = (IMedia)base[i];
            }
        }

        int ICollection<IMedia>.Count
        {
            get { return base.Count; }
        }

        bool ICollection<IMedia>.IsReadOnly
        {
            get { return base.IsReadOnly; }
        }

        bool ICollection<IMedia>.Remove(IMedia item)
        {
            return base.Remove((Base.Media)item);
        }

        #endregion // ICOLLECTION GENERIC INTERFACE METHODS

        #region ILIST GENERIC INTERFACE METHODS

        int IList<IMedia>.IndexOf(IMedia item)
        {
            return base.IndexOf((Base.Media)item);
        }

        void IList<IMedia>.Insert(int index, IMedia item)
        {
            base.Insert(index, (Base.Media)item);
        }

        void IList<IMedia>.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        IMedia IList<IMedia>.this[int index]
        {
            get
            {
                // The getter casts each stored Base.Media to IMedia, which throws
                // InvalidCastException for an element that does not implement IMedia.
                return (IMedia)(base[index]);
            }

            set
            {
                base[index] = (Base.Media)value;
            }
        }

        #endregion // ILIST GENERIC INTERFACE METHODS

        #endregion // PUBLIC/PROTECTED/INTERNAL METHODS

        #region PUBLIC / PROTECTED PROPERTIES
        #endregion // PUBLIC / PROTECTED PROPERTIES

    } // internal class MediaList : Renmevik.Library.Base.MediaList, IMediaList

} // namespace Renmevik.Library
