/*
 * The video and image visits of the clone and update visitors, and the update visitor's
 * constructor. The clone visitor lists, for a copy of a document, the timeline objects of the
 * original that its nodes stand for. The update visitor compares each node with its timeline
 * object: a different media or range is a change, which widens the changed range [GetStart,
 * GetEnd] and, when it updates, moves the timeline object to the node's range.
 */
using System.Collections.Generic;
using Renmevik.Component.MediaCore;
using Renmevik.Model.Drawing;

namespace Renmevik.Component.MiriRia
{
	public partial class TimelineObjectCloneVisitor
	{
		public virtual void Visit( IVideoNode videoNode )
		{
			VideoTimelineObject videoTimelineObject = GetOriginalVideoTimelineObject( m_videoIndex++ );
			if ( videoTimelineObject != null )
				m_clonedTimelineObjects.Add( videoTimelineObject );
		}

		public virtual void Visit( IImageNode imageNode )
		{
			ImageTimelineObject imageTimelineObject = GetOriginalImageTimelineObject( imageNode.Path );
			if ( imageTimelineObject != null )
				m_clonedTimelineObjects.Add( imageTimelineObject );
		}
	}

	public partial class TimelineObjectUpdateVisitor
	{
		public unsafe TimelineObjectUpdateVisitor( List< ITimelineObject > originalTimelineObjects, bool doUpdate )
			: base( 0 )
		{
			m_mediaManager = new OwnedMediaManagerHandle( null );
			m_originalTimelineObjects = originalTimelineObjects;
			m_doUpdate = doUpdate;
			m_start = long.MaxValue;
			m_end = long.MinValue;
		}

		public virtual unsafe void Visit( IVideoNode videoNode )
		{
			VideoTimelineObject videoTimelineObject = GetOriginalVideoTimelineObject( m_videoIndex++ );
			Update( videoTimelineObject != null ? videoTimelineObject.NativeTimelineObject : null, videoNode, TimelineObjectCreationVisitor.GetMediaPath( videoNode ) );
		}

		public virtual unsafe void Visit( IImageNode imageNode )
		{
			ImageTimelineObject imageTimelineObject = GetOriginalImageTimelineObject( imageNode.Path );
			Update( imageTimelineObject != null ? imageTimelineObject.NativeTimelineObject : null, imageNode, imageNode.Path );
		}

		private unsafe void Update( df_MixerSourcePlugIn.ITimelineObject* native, INode node, string path )
		{
			long start = 0L;
			long end = 0L;
			TimelineObjectCreationVisitor.GetTimelineObjectRange( node, CurrentTime, ref start, ref end );
			if ( native != null && native->Path == path && native->Start == start && native->End == end )
				return;

			m_foundChanges = true;
			m_start = System.Math.Min( m_start, native != null ? System.Math.Min( native->Start, start ) : start );
			m_end = System.Math.Max( m_end, native != null ? System.Math.Max( native->End, end ) : end );
			if ( m_doUpdate && native != null && native->Path == path )
				native->SetRange( start, end );
		}
	}
}
