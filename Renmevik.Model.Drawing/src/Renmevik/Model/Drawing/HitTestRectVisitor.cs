using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    public class HitTestResult
    {
        public HitTestResult()
        {
            HitNodes = new NodeList();
            ClosestAnchorIndex = -1;
            ClosestSpecialZoneIndex = -1;
        }

        /// <summary>
        /// The children of the tested group met by the rectangle, bottom first.
        /// </summary>
        public NodeList HitNodes { get; private set; }

        /// <summary>
        /// The node of the closest anchor, or of the special zone, met; null if none.
        /// </summary>
        public INode ClosestAnchorNode { get; internal set; }

        public int ClosestAnchorIndex { get; internal set; }

        public int ClosestSpecialZoneIndex { get; internal set; }
    }

    /// <summary>
    /// Finds what a rectangle meets among the children of a group, seen at a time: the visible
    /// children it hits (a child group is hit through any of its nodes), the anchor of a selected
    /// child closest to the rectangle's center (when findClosestAnchor), else a special zone.
    /// Each node is seen at the drawing object time its node time provider gives (none:
    /// unresolved, its animation at the end). Editing helpers (IgnoreInAccept, NeverSet) are
    /// never hit.
    /// </summary>
    public class HitTestRectVisitor : IVisitor<IGroup>
    {
        private readonly long m_time;
        private readonly Rect2 m_rect;
        private readonly INodeTimeProvider m_nodeTimeProvider;
        private readonly bool m_findClosestAnchor;

        public HitTestRectVisitor(long time, Rect2 rect, INodeTimeProvider nodeTimeProvider, bool findClosestAnchor)
        {
            m_time = time;
            m_rect = rect;
            m_nodeTimeProvider = nodeTimeProvider;
            m_findClosestAnchor = findClosestAnchor;
            HitTestResult = new HitTestResult();
        }

        public HitTestResult HitTestResult { get; private set; }

        public void Visit(IGroup group)
        {
            double closestDistance = double.MaxValue;
            for (int i = 0; i < group.ChildCount; i++)
            {
                Node node = group.Children[i] as Node;
                if (node == null || !IsHittable(node))
                {
                    continue;
                }

                DataTime time = new DataTime(m_time, m_nodeTimeProvider != null ? m_nodeTimeProvider.GetNodeTime(node) : long.MaxValue);
                if (node.HitTest(m_rect, time))
                {
                    HitTestResult.HitNodes.Add(node);
                }

                if (m_findClosestAnchor && node.IsSelected)
                {
                    for (int anchor = 0; anchor < node.AnchorCount; anchor++)
                    {
                        Vector2 position = node.GetAnchorPos(anchor, time);
                        double distance = (position - m_rect.Center).Length();
                        if (m_rect.Contains(position) && distance < closestDistance)
                        {
                            closestDistance = distance;
                            HitTestResult.ClosestAnchorNode = node;
                            HitTestResult.ClosestAnchorIndex = anchor;
                            HitTestResult.ClosestSpecialZoneIndex = -1;
                        }
                    }
                }

                int zone = node.HitSpecialZone(m_rect, time);
                if (zone >= 0 && HitTestResult.ClosestAnchorIndex < 0)
                {
                    HitTestResult.ClosestAnchorNode = node;
                    HitTestResult.ClosestSpecialZoneIndex = zone;
                }
            }
        }

        internal static bool IsHittable(Node node)
        {
            return node.IsVisible && (node.TempFlags & (TempNodeFlags.IgnoreInAccept | TempNodeFlags.NeverSet)) == 0;
        }
    }
}
