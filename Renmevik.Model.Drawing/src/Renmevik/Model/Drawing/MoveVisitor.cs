using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// Moves the selected nodes of a drawing (a selected group with all it holds) by offset, at
    /// time. A custom move callback may move a node itself; else each point of the node's
    /// geometry is moved. Editing helpers (IgnoreInAccept) stay.
    /// </summary>
    public class MoveVisitor : GroupVisitor
    {
        private readonly Vector2 m_offset;
        private readonly DataTime m_time;
        private readonly ICustomMoveCallback m_customMoveCallback;

        public MoveVisitor(Vector2 offset, long time, ICustomMoveCallback customMoveCallback)
        {
            m_offset = offset;
            m_time = new DataTime(time);
            m_customMoveCallback = customMoveCallback;
        }

        public override void Visit(IGroup group)
        {
            for (int i = 0; i < group.ChildCount; i++)
            {
                INode child = group.Children[i];
                if (child.IsSelected && (child.TempFlags & TempNodeFlags.IgnoreInAccept) == 0)
                {
                    MoveNode(child);
                }
                else
                {
                    child.Accept(this);
                }
            }
        }

        private void MoveNode(INode node)
        {
            IGroup group = node as IGroup;
            if (group != null)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    MoveNode(group.Children[i]);
                }
            }
            else if (m_customMoveCallback == null || !m_customMoveCallback.MoveNode(node, m_time, m_offset))
            {
                Node drawingNode = node as Node;
                if (drawingNode != null)
                {
                    drawingNode.Move(m_time, m_offset);
                }
            }
        }
    }
}
