/*
 * Adapts the base keyword list to the generic IKeywordListList interface. Every member forwards to
 * the base list and casts items between IKeywordList and Base.Keyword on the way in or out. Items
 * passed in through the interface must therefore derive from Base.Keyword, or the cast throws
 * InvalidCastException. The list is bound to DocumentFactory.Instance when it is constructed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Renmevik.Library
{
    /// <summary>
    /// Interface for KeywordList
    /// </summary>
    internal class KeywordList :
      Renmevik.Library.Base.KeywordList, IKeywordListList
    {
        #region STATIC METHODS
        #endregion // STATIC METHODS

        #region CONSTRUCTORS

        public KeywordList()
            : base(DocumentFactory.Instance)
        {
        }

        #endregion // CONSTRUCTORS

        #region DESTRUCTORS/FINALIZER
        #endregion // DESTRUCTORS/FINALIZER

        #region PUBLIC/PROTECTED/INTERNAL METHODS

        #region IENUMERATOR GENERIC INTERFACE METHODS

        IEnumerator<IKeywordList> IEnumerable<IKeywordList>.GetEnumerator()
        {
            // The enumerator is lazy and reads base.Count again on each step, so items added or
            // removed during iteration change what is yielded.
            for (int i = 0; i < base.Count; ++i)
            {
                yield return (IKeywordList)base[i];
            }
        }

        #endregion // IENUMERATOR GENERIC INTERFACE METHODS

        #region ICOLLECTION GENERIC INTERFACE METHODS

        void ICollection<IKeywordList>.Add(IKeywordList item)
        {
            // The same cast to Base.Keyword applies to Add, Contains, Remove, IndexOf, Insert and
            // the indexer setter.
            base.Add((Base.Keyword)item);
        }

        void ICollection<IKeywordList>.Clear()
        {
            base.Clear();
        }

        bool ICollection<IKeywordList>.Contains(IKeywordList item)
        {
            return base.Contains((Base.Keyword)item);
        }

        void ICollection<IKeywordList>.CopyTo(IKeywordList[] array, int arrayIndex)
        {
            // Writes Count items starting at arrayIndex. There is no length check of its own, so a
            // destination that is too small makes the array indexer throw
            // IndexOutOfRangeException.
            for (int i = 0; i < base.Count; ++i)
            {
                array[arrayIndex + i] = (IKeywordList)base[i];
            }
        }

        int ICollection<IKeywordList>.Count
        {
            get { return base.Count; }
        }

        bool ICollection<IKeywordList>.IsReadOnly
        {
            get { return base.IsReadOnly; }
        }

        bool ICollection<IKeywordList>.Remove(IKeywordList item)
        {
            return base.Remove((Base.Keyword)item);
        }

        #endregion // ICOLLECTION GENERIC INTERFACE METHODS

        #region ILIST GENERIC INTERFACE METHODS

        int IList<IKeywordList>.IndexOf(IKeywordList item)
        {
            return base.IndexOf((Base.Keyword)item);
        }

        void IList<IKeywordList>.Insert(int index, IKeywordList item)
        {
            base.Insert(index, (Base.Keyword)item);
        }

        void IList<IKeywordList>.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        IKeywordList IList<IKeywordList>.this[int index]
        {
            get
            {
                return (IKeywordList)(base[index]);
            }

            set
            {
                base[index] = (Base.Keyword)value;
            }
        }

        #endregion // ILIST GENERIC INTERFACE METHODS

        void IKeywordListList.Sort()
        {
            // The ordering used is the base list's own, since this member only forwards the call.
            base.Sort();
        }

        #endregion // PUBLIC/PROTECTED/INTERNAL METHODS

        #region PUBLIC / PROTECTED PROPERTIES
        #endregion // PUBLIC / PROTECTED PROPERTIES

    } // internal class KeywordList : Renmevik.Library.Base.KeywordList, IKeywordListList

} // namespace Renmevik.Library
