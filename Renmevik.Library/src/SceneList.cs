/*
 * Adapts the base scene list to ISceneList by forwarding to the base list and casting items
 * between IScene and Base.Scene. Passing in an IScene that is not a Base.Scene throws
 * InvalidCastException. The list can also find a scene by its reference id, and it sends a visitor
 * to every scene in list order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Renmevik.Library
{
  /// <summary>
  /// Interface for SceneList
  /// </summary>
  internal class SceneList : Renmevik.Library.Base.SceneList, ISceneList
  {
    #region STATIC METHODS
    #endregion // STATIC METHODS

    #region CONSTRUCTORS

    public SceneList()
      : base(DocumentFactory.Instance)
    {
    }

    #endregion // CONSTRUCTORS

    #region DESTRUCTORS/FINALIZER
    #endregion // DESTRUCTORS/FINALIZER

    #region PUBLIC/PROTECTED/INTERNAL METHODS

    /// <summary>
    /// Returns the scene having the id passed. Returns null if not present.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    internal Scene LocateSceneByRefId(int id)
    {
      // We don't want to get a 0 reference
      if (id == 0)
      {
        // Zero is rejected at once, so no scene is ever returned for id 0, even one whose
        // reference id is 0.
        return null;
      }

      // A linear scan in list order that returns the first match, so with duplicate ids the
      // earliest scene wins. The foreach cast throws InvalidCastException if an element is not a
      // Scene.
      foreach (Scene scene in this)
      {
        if (scene.ReferenceId == id)
        {
          return scene;
        }
      }

      return null; // Nothing found
    }

    #region IENUMERATOR GENERIC INTERFACE METHODS

    IEnumerator<IScene> IEnumerable<IScene>.GetEnumerator()
    {
      for (int i = 0; i < base.Count; ++i)
      {
        // Lazy, with base.Count read again on every step.
        yield return (IScene)base[i];
      }
    }

    #endregion // IENUMERATOR GENERIC INTERFACE METHODS

    #region ICOLLECTION GENERIC INTERFACE METHODS

    void ICollection<IScene>.Add(IScene item)
    {
      base.Add((Base.Scene)item);
    }

    void ICollection<IScene>.Clear()
    {
      base.Clear();
    }

    bool ICollection<IScene>.Contains(IScene item)
    {
      return base.Contains((Base.Scene)item);
    }

    void ICollection<IScene>.CopyTo(IScene[] array, int arrayIndex)
    {
      for (int i = 0; i < base.Count; ++i)
      {
        // There is no length check, so the destination needs Count free slots from arrayIndex
        // onward.
        array[arrayIndex + i] = (IScene)base[i];
      }
    }

    int ICollection<IScene>.Count
    {
      get { return base.Count; }
    }

    bool ICollection<IScene>.IsReadOnly
    {
      get { return base.IsReadOnly; }
    }

    bool ICollection<IScene>.Remove(IScene item)
    {
      return base.Remove((Base.Scene)item);
    }

    #endregion // ICOLLECTION GENERIC INTERFACE METHODS

    #region ILIST GENERIC INTERFACE METHODS

    int IList<IScene>.IndexOf(IScene item)
    {
      return base.IndexOf((Base.Scene)item);
    }

    void IList<IScene>.Insert(int index, IScene item)
    {
      base.Insert(index, (Base.Scene)item);
    }

    void IList<IScene>.RemoveAt(int index)
    {
      base.RemoveAt(index);
    }

    IScene IList<IScene>.this[int index]
    {
      get
      {
        return (IScene)(base[index]);
      }

      set
      {
        base[index] = (Base.Scene)value;
      }
    }

    #endregion // ILIST GENERIC INTERFACE METHODS

    /// <summary>
    /// Visit the object with the specifed visitor
    /// </summary>
    /// <param name="visitor">Visitor that will traverse the object hierarchy</param>
    public void Accept(ILibraryEntityVisitor visitor)
    {
      // Each scene gets the visitor through ILibraryEntityVisitable, one after another in list
      // order. An empty list visits nothing.
      foreach (Scene scene in this)
      {
        (scene as ILibraryEntityVisitable).Accept(visitor);
      }
    }

    #endregion // PUBLIC/PROTECTED/INTERNAL METHODS
  }
}
