using System;
using System.Collections.Generic;
using System.Reflection;
using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// Base of the drawing nodes: state, time bounds, flags, visitor dispatch, anchors and
    /// copies. The visitors of this assembly reach a node's geometry through the internal
    /// members (data update, move, hit test, dump).
    /// </summary>
    public abstract class Node : INode
    {
        private static readonly IList<Anchor> g_noAnchors = Anchor.List();

        private NodeFlags m_flags;

        protected Node()
        {
            IsVisible = true;
            Start = long.MinValue;
            End = long.MaxValue;
        }

        public bool IsSelected { get; set; }

        public bool IsVisible { get; set; }

        public TempNodeFlags TempFlags { get; set; }

        public long Start { get; set; }

        public long End { get; set; }

        public IGroup Parent { get; internal set; }

        /// <summary>
        /// Start in the document's time; an unbounded node starts with its parent.
        /// </summary>
        public long AbsoluteStart
        {
            get { return ParentStart + (Start == long.MinValue ? 0 : Start); }
        }

        public long AbsoluteEnd
        {
            get { return End == long.MaxValue ? long.MaxValue : ParentStart + End; }
        }

        private long ParentStart
        {
            get { return Parent != null ? Parent.AbsoluteStart : 0; }
        }

        /// <summary>
        /// The model keeps no copy for display: whoever shows the node reads it as it stands, so
        /// there is nothing to hand on here.
        /// </summary>
        public virtual void Commit()
        {
        }

        public void Accept(IVisitor visitor)
        {
            if ((TempFlags & TempNodeFlags.IgnoreInAccept) == 0)
            {
                AcceptCore(visitor);
            }
        }

        /// <summary>
        /// Tries the node's interfaces from the most specific one; each class tries its own
        /// first, then calls the base.
        /// </summary>
        protected virtual void AcceptCore(IVisitor visitor)
        {
            Dispatch<INode>(visitor, this);
        }

        protected static bool Dispatch<T>(IVisitor visitor, T node)
        {
            IVisitor<T> typedVisitor = visitor as IVisitor<T>;
            if (typedVisitor == null)
            {
                return false;
            }

            typedVisitor.Visit(node);
            return true;
        }

        public void SetFlags(NodeFlags flags)
        {
            m_flags |= flags;
        }

        public bool IsFlagSet(NodeFlags flag)
        {
            return (m_flags & flag) != 0;
        }

        #region Anchors

        public int AnchorCount
        {
            get { return Anchors.Count; }
        }

        public virtual IList<Anchor> Anchors
        {
            get { return g_noAnchors; }
        }

        public virtual Vector2 GetAnchorPos(int index, DataTime time)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        public virtual void SetAnchorPos(int index, DataTime time, Vector2 pos)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        #endregion

        #region Copies

        /// <summary>
        /// A deep copy of the node, outside any group.
        /// </summary>
        public virtual object Clone()
        {
            Node copy = (Node)MemberwiseClone();
            copy.Parent = null;
            copy.CopyDeep();
            return copy;
        }

        /// <summary>
        /// Replaces, in a fresh memberwise copy, what it shares with the original by copies.
        /// </summary>
        protected virtual void CopyDeep()
        {
        }

        public virtual void DeepCopyTo(IObjectBase target)
        {
            if (target == null || target.GetType() != GetType())
            {
                throw new ArgumentException("DeepCopyTo: the target must be a " + GetType().Name, "target");
            }

            Node node = (Node)target;
            IGroup parent = node.Parent;
            object copy = Clone();
            for (Type type = GetType(); type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(node, field.GetValue(copy));
                }
            }

            node.Parent = parent;
            node.AdoptChildren();
        }

        internal virtual void AdoptChildren()
        {
        }

        protected static IData<T> Copy<T>(IData<T> data)
        {
            return data == null ? null : (IData<T>)data.Clone();
        }

        #endregion

        #region Geometry and data, for the visitors

        /// <summary>
        /// Replaces each data of the node by the visitor's VisitData result.
        /// </summary>
        internal virtual void UpdateData(PropertyUpdateVisitor visitor)
        {
        }

        internal virtual void Move(DataTime time, Vector2 offset)
        {
        }

        internal virtual bool HitTest(Rect2 rect, DataTime time)
        {
            return false;
        }

        /// <summary>
        /// Index of the node's special zone (a spot that starts a special action) met by rect, or -1.
        /// </summary>
        internal virtual int HitSpecialZone(Rect2 rect, DataTime time)
        {
            return -1;
        }

        internal virtual void WriteAttributes(XMLDumper.Writer writer)
        {
            writer.Attribute("visible", IsVisible);
            writer.Attribute("flags", m_flags == NodeFlags.None ? null : (object)m_flags);
            writer.Attribute("start", Start == long.MinValue ? null : (object)Start);
            writer.Attribute("end", End == long.MaxValue ? null : (object)End);
            if (writer.DumpTemporaryState)
            {
                writer.Attribute("selected", IsSelected);
                writer.Attribute("tempFlags", TempFlags);
            }
        }

        protected static void Translate(IData<Vector2> data, DataTime time, Vector2 offset)
        {
            if (data != null)
            {
                data.SetValue(time, data.GetValue(time) + offset);
            }
        }

        #endregion
    }
}
