using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// A node holding other nodes, drawn in order (the last on top). Children flagged
    /// IgnoreInAccept are editing helpers: copies leave them out.
    /// </summary>
    public class Group : Node, IGroup
    {
        private NodeList m_children = new NodeList();

        public NodeList Children
        {
            get { return m_children; }
        }

        public int ChildCount
        {
            get { return m_children.Count; }
        }

        public string TempName { get; set; }

        public void AddChild(INode node)
        {
            m_children.Add(node);
            SetParent(node, this);
        }

        public void RemoveChild(INode node)
        {
            if (m_children.Remove(node) && node.Parent == this)
            {
                SetParent(node, null);
            }
        }

        public bool ContainsChild(INode node)
        {
            return m_children.Contains(node);
        }

        protected override void AcceptCore(IVisitor visitor)
        {
            if (!Dispatch<IGroup>(visitor, this))
            {
                base.AcceptCore(visitor);
            }
        }

        protected override void CopyDeep()
        {
            base.CopyDeep();
            NodeList children = m_children;
            m_children = new NodeList();
            foreach (INode child in children)
            {
                if ((child.TempFlags & TempNodeFlags.IgnoreInAccept) == 0)
                {
                    AddChild((INode)child.Clone());
                }
            }
        }

        internal override void AdoptChildren()
        {
            foreach (INode child in m_children)
            {
                SetParent(child, this);
            }
        }

        internal override bool HitTest(Rect2 rect, DataTime time)
        {
            foreach (INode child in m_children)
            {
                Node node = child as Node;
                if (node != null && HitTestRectVisitor.IsHittable(node) && node.HitTest(rect, time))
                {
                    return true;
                }
            }

            return false;
        }

        private static void SetParent(INode node, IGroup parent)
        {
            Node child = node as Node;
            if (child != null)
            {
                child.Parent = parent;
            }
        }
    }

    public class Document : Group, IDocument
    {
        public Document()
        {
            ViewBox = Rect2.Invalid();
        }

        public Rect2 ViewBox { get; set; }

        protected override void AcceptCore(IVisitor visitor)
        {
            if (!Dispatch<IDocument>(visitor, this))
            {
                base.AcceptCore(visitor);
            }
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("viewBox", ViewBox);
        }
    }
}
