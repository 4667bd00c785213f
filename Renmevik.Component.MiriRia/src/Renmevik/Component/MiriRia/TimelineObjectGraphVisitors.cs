/*
 * Two visitors walk a drawing document through its Accept method and relate its nodes to an
 * existing list of timeline objects. Both go down through proxy nodes and groups. Video timeline
 * objects are found by their position among the video entries of the list, and image timeline
 * objects by media path in the clone visitor or by Id in the update visitor. The clone visitor
 * empties its caller-owned output list at the start of each walk. The update visitor resets its
 * video index and change flag, and pushes a time context onto the TimeStackVisitorBase stack
 * around every proxy and group, popping it afterwards, so nested nodes are read in their parents'
 * time frame. Callers read HasFoundChanges, GetStart and GetEnd only after VisitDocument has
 * returned.
 */
using System;
using System.Collections.Generic;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.Component.MiriRia
{

	/// <summary>
	/// Class TimelineObjectCloneVisitor.
	/// Visitor to clone modified timeline objects
	/// </summary>
	public partial class TimelineObjectCloneVisitor : IVisitor< IGroup >, IVisitor< IProxyNode >, IVisitor< IVideoNode >, IVisitor< IImageNode >
	{
		//--------------------------------------------	TimelineObjectCloneVisitor::public

		#region public

		public TimelineObjectCloneVisitor( List< ITimelineObject > originalTimelineObjects, List< ITimelineObject > clonedTimelineObjects )
		{
			// Both lists are kept by reference. VisitDocument clears the very list the caller
			// passed in, and each lookup searches the original list as it stands at that moment.
			m_originalTimelineObjects	= originalTimelineObjects;
			m_clonedTimelineObjects		= clonedTimelineObjects;

			// Starts at -1 and is set to 0 only by VisitDocument, so every traversal counts videos
			// from zero again.
			m_videoIndex = -1;
		}

		public void			VisitDocument( IDocument drawingDocument )
		{
			//--- Start by clearing the output list
			m_clonedTimelineObjects.Clear();

			//--- Visit the drawing document
			m_videoIndex = 0;
			// Accept dispatches back to the Visit overload that matches each node type, so the
			// whole walk is driven from this single call.
			drawingDocument.Accept( this );
		}

		#endregion public

		//--------------------------------------------	TimelineObjectCloneVisitor::protected

		#region protected

		protected VideoTimelineObject		GetOriginalVideoTimelineObject( int index )
		{
			// The index counts VideoTimelineObject entries only and skips every other type.
			// Example: for the list [image, video A, image, video B] and index 1, videoIndex
			// becomes 0 at A and 1 at B, so B is returned. A negative index, or one at or beyond
			// the number of videos, returns null.
			int videoIndex = -1;
			int count = m_originalTimelineObjects.Count;
			for ( int i=0; i < count; i++ )
			{
				VideoTimelineObject videoTimelineObject = m_originalTimelineObjects[ i ] as VideoTimelineObject;
				if ( videoTimelineObject != null ) 
				{
					videoIndex++;
					if ( index == videoIndex )
						return videoTimelineObject;
				}
			}

			return null;
		}
	
		protected ImageTimelineObject		GetOriginalImageTimelineObject( string imagePath )
		{
			// The first image whose MediaPath equals imagePath by string == (an ordinal
			// comparison) wins, so if paths repeat, the earliest entry is returned. If nothing
			// matches, the result is null.
			int count = m_originalTimelineObjects.Count;
			for ( int i=0; i < count; i++ )
			{
				ImageTimelineObject imageTimelineObject = m_originalTimelineObjects[ i ] as ImageTimelineObject;
				if ( imageTimelineObject != null ) 
				{
					if ( imageTimelineObject.MediaPath == imagePath )
						return imageTimelineObject;
				}
			}

			return null;
		}
		#endregion protected

		//--------------------------------------------	TimelineObjectCloneVisitor::private

		#region private members

		public virtual void						Visit( IProxyNode proxyNode )
		{
			//	IProxy should not have an impact in terms of interpreting the tree
			if ( proxyNode.Node != null )
				proxyNode.Node.Accept( this );
		}

		/// <summary>
		/// Visits the children in index order and reads ChildCount again on each pass. Unlike the
		/// update visitor, this one pushes no time context for a group.
		/// </summary>
		public virtual void						Visit( IGroup group )
		{
			int i_child = 0;
			while ( i_child < group.ChildCount )
			{
				group.Children[ i_child ].Accept( this );
				++i_child;
			}
		}
		/// <summary>
		/// The caller owns this list. VisitDocument empties it before every walk.
		/// </summary>
		private	List< ITimelineObject >			m_originalTimelineObjects	= null;
		private	List< ITimelineObject >			m_clonedTimelineObjects		= null;

		private int								m_videoIndex;

		#endregion private
	}

	/// <summary>
	/// Class TimelineObjectUpdateVisitor.
	/// Visitor that updates on the fly the timeline objects of a drawing document
	/// if necessary, accounting for proxy properties
	/// </summary>
	public partial class TimelineObjectUpdateVisitor : TimeStackVisitorBase, IVisitor< IGroup >, IVisitor< IProxyNode >, IVisitor< IVideoNode >, IVisitor< IImageNode >, IDisposable
	{
		//--------------------------------------------	TimelineObjectUpdateVisitor::public

		#region public

		public void				VisitDocument( IDocument drawingDocument )
		{
			// Both values are reset on each call, so HasFoundChanges describes only the latest
			// traversal.
			m_videoIndex = 0;
			m_foundChanges = false;
			drawingDocument.Accept( this );
		}

		public void				ReleaseUpdateResources()
		{
		}

		/// <summary>
		/// Sealed, so subclasses take part in disposal by overriding Dispose(bool) instead. The
		/// finalizer is suppressed because all cleanup runs here.
		/// </summary>
		public sealed override void	Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		public virtual void		Visit( IProxyNode proxyNode )
		{
			// IProxy should not have an impact in terms of interpreting the tree
			if ( proxyNode.Node != null )
			{				
				// The push happens only when there is a target node, and every push is matched by
				// a PopTime, which keeps the time stack balanced across the tree.
				PushTime( proxyNode );
				proxyNode.Node.Accept( this );
				PopTime();
			}
		}

		public virtual void		Visit( IGroup group )
		{
			// The group stamping the time should not have an impact on the children times
			// since it should have already propagated its time to the children
			PushTime( group );

			// The children are visited while the group's time is on the stack and before it is
			// popped.
			int i_child = 0;
			while ( i_child < group.ChildCount )
			{
				group.Children[ i_child ].Accept( this );
				++i_child;
			}

			PopTime();
		}

		/// <summary>
		/// Reports the flag set during the last VisitDocument call.
		/// </summary>
		public bool						HasFoundChanges()
		{
			return m_foundChanges;
		}
		/// <summary>
		/// m_start and m_end are returned as they are stored. VisitDocument does not reset them.
		/// </summary>
		public long						GetStart()
		{
			return m_start;
		}
		public long						GetEnd()
		{
			return m_end;
		}
		#endregion public

		//--------------------------------------------	TimelineObjectUpdateVisitor::protected

		#region protected

		protected VideoTimelineObject	GetOriginalVideoTimelineObject( int index )
		{
			// Uses the same position rule as the clone visitor: the nth VideoTimelineObject in the
			// list, counted from zero, with null when the index is out of range.
			int videoIndex = -1;
			int count = m_originalTimelineObjects.Count;
			for ( int i=0; i < count; i++ )
			{
				VideoTimelineObject videoTimelineObject = m_originalTimelineObjects[ i ] as VideoTimelineObject;
				if ( videoTimelineObject != null ) 
				{
					videoIndex++;
					if ( index == videoIndex )
						return videoTimelineObject;
				}
			}

			return null;
		}

		/// <summary>
		/// Matches on Id rather than media path, and the first match wins.
		/// </summary>
		protected ImageTimelineObject	GetOriginalImageTimelineObject( string id )
		{
			int count = m_originalTimelineObjects.Count;
			for ( int i=0; i < count; i++ )
			{
				ImageTimelineObject imageTimelineObject = m_originalTimelineObjects[ i ] as ImageTimelineObject;
				if ( imageTimelineObject != null )
				{
					if ( imageTimelineObject.Id == id )
						return imageTimelineObject;
				}
			}

			return null;
		}

		protected virtual void			Dispose( bool disposing )
		{
			// Work runs only for an explicit dispose. The finally block makes sure the media
			// manager handle is disposed even if ReleaseUpdateResources throws.
			if ( disposing )
			{
				try
				{
					ReleaseUpdateResources();
				}
				finally
				{
					m_mediaManager.Dispose();
				}
			}
		}

		#endregion protected

		//--------------------------------------------	TimelineObjectUpdateVisitor::private

		#region private members

		private readonly OwnedMediaManagerHandle	m_mediaManager;

		private	List< ITimelineObject >		m_originalTimelineObjects	= null;

		private	bool						m_doUpdate	= false;

		private	bool						m_foundChanges;

		private long						m_start;
		private long						m_end;

		/// <summary>
		/// Set to 0 at the start of each VisitDocument call.
		/// </summary>
		private int							m_videoIndex;

		#endregion private
	}
}
