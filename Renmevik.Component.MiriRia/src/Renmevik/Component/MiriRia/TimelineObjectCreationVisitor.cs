/*
 * Builds and refreshes a drawing document's timeline objects by walking its node tree as a
 * visitor. VisitDocument must be called first. It sets the previous video timeline objects aside
 * and lets the document accept this visitor, so the storyboard, section, group and proxy visits
 * rebuild the list. It then disposes each old object that did not come back. Groups and proxies
 * bracket their children with the base class's PushTime and PopTime, and storyboards also widen
 * the composition range that the getters report. The static helpers turn a node's times into an
 * absolute range and into a padded range.
 */
namespace Renmevik.Component.MiriRia
{
    using Renmevik.Common;
    using Renmevik.Component.Media;
    using Renmevik.Component.MediaCore;
    using Renmevik.Model.Drawing;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class TimelineObjectCreationVisitor : TimeStackVisitorBase, IVisitor<IStoryboard>, IVisitor<ISectionNode>, IVisitor<IGroup>, IVisitor<IProxyNode>, IVisitor<IVideoNode>, IVisitor<IImageNode>, IDisposable
    {
        private int m_layerIndex;
        private TimelineObjectCreationPhase m_timelineObjectCreationPhase;
        private bool m_isComposition;
        /// <summary>
        /// The storyboard visit only ever widens m_compositionStart and m_compositionEnd, to the
        /// earliest start and the latest end seen.
        /// </summary>
        private long m_compositionStart;
        private long m_compositionEnd;
        private long m_compositionPlayhead;
        /// <summary>
        /// Owned by this visitor: Dispose(bool) disposes it after ReleaseResources, even when that
        /// call throws.
        /// </summary>
        private readonly OwnedMediaManagerHandle m_mediaManager;
        private List<ITimelineObject> m_videoTimelineObjects;
        /// <summary>
        /// Null until the first VisitDocument; the group and section visits check it to reject any
        /// use before that call. After each VisitDocument it is left empty, not null.
        /// </summary>
        private List<ITimelineObject> m_oldVideoTimelineObjects;
        private Dictionary<string, ITimelineObject> m_imageTimelineObjectMap;
        private df_ChannelIO.VideoAccelerationOption m_videoAccelerationOption;

        /// <summary>
        /// Adds the parent's start to the node's own Start and End to get an absolute range. A node
        /// whose Start is long.MinValue and End is long.MaxValue has no bounds and becomes an empty
        /// range at the parent's start. With parentStart 10, a node 2..5 gives 12..15 and an
        /// unbounded node gives 10..10.
        /// </summary>
        public static void GetTimelineObjectRange(INode node, long parentStart, ref long start, ref long end)
        {
            start = node.Start;
            end = node.End;
            if ((start == long.MinValue) && (end == long.MaxValue))
            {
                start = 0L;
                end = 0L;
            }
            // The offset is added only after the unbounded case has been collapsed, so adding
            // parentStart to long.MaxValue cannot wrap.
            start += parentStart;
            end += parentStart;
        }

        /// <summary>
        /// Pads a range by 15 seconds on each side, converted to reference time, and clamps the
        /// start at zero. A range from 5 s to 20 s becomes 0 s (−10 s clamped) to 35 s; the end has
        /// no upper clamp.
        /// </summary>
        public static void GetNativeTimelineObjectRange(ref long start, ref long end)
        {
            long startPadding = TimeConversion.SecondsToReferenceTime(15.0);
            long endPadding = TimeConversion.SecondsToReferenceTime(15.0);
            start -= startPadding;
            end += endPadding;
            if (start < 0L)
            {
                start = 0L;
            }
        }

        /// <summary>
        /// Snapshots the live video timeline objects, empties the live list and lets the document
        /// rebuild it. Any old object missing from the rebuilt list is then disposed, so objects
        /// that come back in a refresh are kept rather than recreated. Null entries are skipped.
        /// m_videoTimelineObjects must already be non-null.
        /// </summary>
        public void VisitDocument(IDocument drawingDocument)
        {
            ITimelineObject videoTimelineObject;
            int oldIndex;
            ITimelineObject oldVideoTimelineObject;
            this.m_oldVideoTimelineObjects = new List<ITimelineObject>();
            for (int i = 0; i < this.m_videoTimelineObjects.Count; i++)
            {
                videoTimelineObject = this.m_videoTimelineObjects[i];
                this.m_oldVideoTimelineObjects.Add(videoTimelineObject);
            }
            this.m_videoTimelineObjects.Clear();
            drawingDocument.Accept(this);
            oldIndex = 0;
            while (true)
            {
                if (oldIndex >= this.m_oldVideoTimelineObjects.Count)
                {
                    // Emptied rather than nulled, so the guard in the group and section visits
                    // keeps passing on later walks.
                    this.m_oldVideoTimelineObjects.Clear();
                    return;
                }
                oldVideoTimelineObject = this.m_oldVideoTimelineObjects[oldIndex];
                // Contains uses the list's default equality, so an object that is back in the new
                // list is not disposed.
                if (!this.m_videoTimelineObjects.Contains(oldVideoTimelineObject) && (oldVideoTimelineObject != null))
                {
                    oldVideoTimelineObject.Dispose();
                }
                oldIndex = oldIndex + 1;
            }
        }

        /// <summary>
        /// Visits a proxy node. The information shall be pushed.
        /// </summary>
        /// <param name="proxyNode">Proxy node.</param>
        public virtual void Visit(IProxyNode proxyNode)
        {
            // A proxy with no target is skipped entirely and pushes no time.
            if (proxyNode.Node != null)
            {
                // Pushing before the target and popping after it keeps the base class's time stack
                // balanced for the next sibling.
                base.PushTime(proxyNode);
                proxyNode.Node.Accept(this);
                base.PopTime();
            }
        }

        /// <summary>
        /// Visits a group.
        /// </summary>
        /// <param name="group">Group to visit</param>
        public virtual void Visit(IGroup group)
        {
            int childIndex;
            // Rejects a visit made before VisitDocument, when the old-object list needed to decide
            // disposal does not yet exist.
            if (this.m_oldVideoTimelineObjects == null)
            {
                throw new MediaComponentException("TimelineObjectCreationVisitor::Visit: client must call TimelineObjectCreationVisitor::VisitDocument()");
            }
            base.PushTime(group);
            // Children are visited in index order, all inside the group's pushed time.
            for (childIndex = 0; childIndex < group.ChildCount; childIndex++)
            {
                group.Children[childIndex].Accept(this);
            }
            base.PopTime();
        }

        /// <summary>
        /// Visits a Section.
        /// </summary>
        /// <param name="sectionNode">Section node to visit</param>
        public virtual void Visit(ISectionNode sectionNode)
        {
            if (this.m_oldVideoTimelineObjects == null)
            {
                throw new MediaComponentException("TimelineObjectCreationVisitor::Visit: client must call TimelineObjectCreationVisitor::VisitDocument()");
            }
            // The cast selects the IGroup overload, so a section is walked as a plain group; the
            // guard above repeats the check that overload also makes.
            this.Visit((IGroup)sectionNode);
        }

        /// <summary>
        /// Visits a storyboard.
        /// </summary>
        /// <param name="storyboard">Storyboard to visit</param>
        public virtual void Visit(IStoryboard storyboard)
        {
            long currentStart;
            long currentEnd;
            long start;
            long end;
            // Marks the walk as a composition and widens the stored range to cover this
            // storyboard. With a stored range 0..100 and a storyboard 50..200, the start stays 0
            // and the end becomes 200.
            this.m_isComposition = true;
            currentStart = this.m_compositionStart;
            start = storyboard.AbsoluteStart;
            if (storyboard.AbsoluteStart >= currentStart)
            {
                start = currentStart;
            }
            this.m_compositionStart = start;
            currentEnd = this.m_compositionEnd;
            end = storyboard.AbsoluteEnd;
            if (storyboard.AbsoluteEnd <= currentEnd)
            {
                end = currentEnd;
            }
            this.m_compositionEnd = end;
            // Children are walked as a group only after the range has been updated.
            this.Visit((IGroup)storyboard);
        }

        /// <summary>
        /// U1 marshalling hands the bool to native callers as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsComposition()
        {
            return this.m_isComposition;
        }

        public long GetCompositionStart()
        {
            return this.m_compositionStart;
        }

        public long GetCompositionEnd()
        {
            return this.m_compositionEnd;
        }

        public long GetCompositionPlayhead()
        {
            return this.m_compositionPlayhead;
        }

        public void ReleaseResources()
        {
        }

        /// <summary>
        /// The finally disposes the media manager handle even when ReleaseResources throws; with
        /// disposing false nothing is released.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseResources();
                }
                finally
                {
                    this.m_mediaManager.Dispose();
                }
            }
        }

        /// <summary>
        /// Dispose the managed resources.
        /// </summary>
        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
