using System;
using System.Collections.Generic;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// A document player: the view it shows in, over a reference on the shared composer, which
	/// Dispose gives back. It lays the sections of a presenter document end to end on the shared
	/// player's timeline (a drawing document: per section a group from the section's start, with
	/// the video of its scene, the section's drawing and those of its sectors, after the drawing of
	/// the document), navigates through sections and sectors, and gives play ranges in a section's
	/// time. Transport and capabilities are the shared player's.
	/// </summary>
	public class VideoDocumentPlayer : IVideoPlayerInterfaceProvider, IVideoPlayer, IVideoPlayerEvents,
		ISectionNavigation, ISectionPlayRange, IDrawingDocumentOwner
	{
		private IVideoComposer m_videoComposer;
		private readonly ICompositionView m_compositionView;
		private DFCorePlayer m_corePlayer;

		private IPresenterItemDocument m_document;
		private IDocument m_timeline;
		private readonly List<IDocument> m_attachedDrawings = new List<IDocument>();
		private long[] m_sectionStarts = new long[0];
		private int m_cueOutReachedSectionIndex = -1;

		public VideoDocumentPlayer( IVideoComposer videoComposer, ICompositionView compositionView )
		{
			m_videoComposer = videoComposer;
			m_compositionView = compositionView;
			m_corePlayer = ( ( VideoComposer )videoComposer ).CorePlayer;
			m_corePlayer.VideoPositionChanged += CorePlayer_VideoPositionChanged;
			m_corePlayer.TransportStateChanged += CorePlayer_TransportStateChanged;
			m_corePlayer.PlayToVideoPositionReached += CorePlayer_PlayToVideoPositionReached;
			m_corePlayer.MediaOpened += CorePlayer_MediaOpened;
			m_corePlayer.MediaFailed += CorePlayer_MediaFailed;
		}

		public void Dispose()
		{
			if ( m_corePlayer != null )
			{
				m_corePlayer.VideoPositionChanged -= CorePlayer_VideoPositionChanged;
				m_corePlayer.TransportStateChanged -= CorePlayer_TransportStateChanged;
				m_corePlayer.PlayToVideoPositionReached -= CorePlayer_PlayToVideoPositionReached;
				m_corePlayer.MediaOpened -= CorePlayer_MediaOpened;
				m_corePlayer.MediaFailed -= CorePlayer_MediaFailed;
				m_corePlayer = null;
			}
			if ( m_videoComposer != null )
			{
				m_videoComposer.Dispose();
				m_videoComposer = null;
			}
		}

		#region Facets

		public IVideoPlayer VideoPlayer
		{
			get { return this; }
		}

		public IVideoPlayerTransportBasic VideoPlayerTransportBasic
		{
			get { return m_corePlayer; }
		}

		public IVideoPlayerCapabilities VideoPlayerCapabilities
		{
			get { return m_corePlayer; }
		}

		public IVideoPlayerEvents VideoPlayerEvents
		{
			get { return this; }
		}

		public ISectionNavigation SectionNavigation
		{
			get { return m_document != null ? this : null; }
		}

		public ISectionPlayRange SectionPlayRange
		{
			get { return this; }
		}

		#endregion

		#region IVideoPlayer

		public IPresenterItemDocument Document
		{
			get { return m_document; }
		}

		/// <summary>
		/// The timeline played: the document's drawing, then per section a group from its start.
		/// </summary>
		public IDocument DrawingDocument
		{
			get { return m_timeline; }
			set { throw new NotSupportedException( "VideoDocumentPlayer.DrawingDocument is made from the document" ); }
		}

		public bool HasDrawingDocument
		{
			get { return m_timeline != null; }
		}

		/// <summary>
		/// Lays the document out and plays it on the shared player. Must be called on the UI
		/// thread.
		/// </summary>
		public void OpenDocument( IPresenterItemDocument document )
		{
			CloseDocument();

			m_document = document;
			Document timeline = new Document();
			if ( document.DrawingDocument != null )
			{
				timeline.ViewBox = document.DrawingDocument.ViewBox;
				Attach( timeline, document.DrawingDocument );
			}
			m_sectionStarts = new long[ document.SectionList.Count ];
			long start = 0;
			for ( int i = 0; i < document.SectionList.Count; i++ )
			{
				IPresenterItemSection section = document.SectionList[ i ];
				m_sectionStarts[ i ] = start;
				long duration = SectionLength( section );

				Group group = new Group();
				group.Start = start;
				group.End = start + duration;
				IPresenterItemScene scene = section as IPresenterItemScene;
				string mediaPath = scene == null ? null : !string.IsNullOrEmpty( scene.PDPreviewPath ) ? scene.PDPreviewPath : scene.MediaPath;
				if ( !string.IsNullOrEmpty( mediaPath ) )
				{
					VideoNode videoNode = new VideoNode( new MediaDescriptor( mediaPath, VideoOrientationEnum.Normal ) );
					videoNode.Start = 0;
					videoNode.End = duration;
					group.AddChild( videoNode );
				}
				if ( section.DrawingDocument != null )
				{
					Attach( group, section.DrawingDocument );
					if ( !timeline.ViewBox.IsValid )
					{
						timeline.ViewBox = section.DrawingDocument.ViewBox;
					}
				}
				foreach ( IPresenterItemSector sector in section.SectorList )
				{
					if ( sector.DrawingDocument != null )
					{
						Attach( group, sector.DrawingDocument );
					}
				}
				timeline.AddChild( group );
				start += duration;
			}
			m_timeline = timeline;
			m_cueOutReachedSectionIndex = -1;
			m_corePlayer.SetDrawingDocument( m_timeline );
		}

		/// <summary>
		/// Gives the drawings back to their owners; the shared player is left with no document.
		/// </summary>
		public void CloseDocument()
		{
			if ( m_document == null )
			{
				return;
			}
			foreach ( IDocument drawing in m_attachedDrawings )
			{
				if ( drawing.Parent != null )
				{
					drawing.Parent.RemoveChild( drawing );
				}
			}
			m_attachedDrawings.Clear();
			m_document = null;
			m_timeline = null;
			m_sectionStarts = new long[ 0 ];
			m_corePlayer.SetPlayRange( long.MinValue, long.MaxValue );
			m_corePlayer.SetDrawingDocument( null );
		}

		/// <summary>
		/// Plays this player's document on the shared player again (another document player may
		/// have taken it).
		/// </summary>
		public void Connect()
		{
			if ( m_timeline != null )
			{
				m_corePlayer.SetDrawingDocument( m_timeline );
			}
		}

		public void Disconnect()
		{
			m_corePlayer.Pause();
		}

		public void LockDocument( IObjectBase obj )
		{
			m_corePlayer.LockDocument( obj );
		}

		public void UnlockDocument( IObjectBase obj )
		{
			m_corePlayer.UnlockDocument( obj );
		}

		private void Attach( IGroup group, IDocument drawing )
		{
			group.AddChild( drawing );
			m_attachedDrawings.Add( drawing );
		}

		/// <summary>
		/// A section lasts its duration, else its media's.
		/// </summary>
		private static long SectionLength( IPresenterItemSection section )
		{
			long duration = section.Duration;
			if ( duration <= 0 && section.MediaProperties != null )
			{
				duration = section.MediaProperties.Duration;
			}
			return System.Math.Max( 0L, duration );
		}

		#endregion

		#region ISectionNavigation

		public int GetSectionCount()
		{
			return m_sectionStarts.Length;
		}

		/// <summary>
		/// The last section that starts at or before the position.
		/// </summary>
		public int GetCurrentSectionIndex()
		{
			long position = m_corePlayer.ComposerPosition;
			int index = m_sectionStarts.Length > 0 ? 0 : -1;
			for ( int i = 1; i < m_sectionStarts.Length; i++ )
			{
				if ( m_sectionStarts[ i ] <= position )
				{
					index = i;
				}
			}
			return index;
		}

		public IPresenterItemSection GetCurrentSection()
		{
			int index = GetCurrentSectionIndex();
			return index >= 0 ? m_document.SectionList[ index ] : null;
		}

		public IPresenterItemSection GetPrevSection()
		{
			int index = GetCurrentSectionIndex();
			return index > 0 ? m_document.SectionList[ index - 1 ] : null;
		}

		public long GetSectionStart( IPresenterItemSection section )
		{
			int index = m_document != null ? m_document.SectionList.IndexOf( section ) : -1;
			return index >= 0 ? m_sectionStarts[ index ] : 0;
		}

		public bool GotoNextSection( bool play )
		{
			int index = GetCurrentSectionIndex();
			if ( index < 0 || index + 1 >= m_sectionStarts.Length )
			{
				return false;
			}
			return m_corePlayer.SetVideoPosition( m_sectionStarts[ index + 1 ], play ? SetPositionPlayMode.Play : SetPositionPlayMode.Pause, PositioningMode.Relative, VideoPositionRoundingMode.GotoFrameFloor );
		}

		public IPresenterItemSector GetCurrentSector()
		{
			return GetCurrentSector( null );
		}

		/// <summary>
		/// The last sector of the current section whose cue-in is at or before the position and
		/// that covers it (a still shot covers its own frame).
		/// </summary>
		public IPresenterItemSector GetCurrentSector( ISectorNavigationFilter filter )
		{
			int index = GetCurrentSectionIndex();
			if ( index < 0 )
			{
				return null;
			}
			long position = SectionPosition( index );
			IPresenterItemSector current = null;
			foreach ( IPresenterItemSector sector in m_document.SectionList[ index ].SectorList )
			{
				long cueIn = Round( sector.CueIn );
				bool covers = sector.IsDurationNotZero ? cueIn <= position && position < sector.CueOut : cueIn == position;
				if ( covers && IsNavigable( sector, filter ) )
				{
					current = sector;
				}
			}
			return current;
		}

		public IPresenterItemSector GetNextSector( bool stepIntoNextSections, ISectorNavigationFilter filter )
		{
			int index = GetCurrentSectionIndex();
			if ( index < 0 )
			{
				return null;
			}
			long position = SectionPosition( index );
			IPresenterItemSector next = null;
			foreach ( IPresenterItemSector sector in m_document.SectionList[ index ].SectorList )
			{
				if ( Round( sector.CueIn ) > position && IsNavigable( sector, filter ) && ( next == null || sector.CueIn < next.CueIn ) )
				{
					next = sector;
				}
			}
			for ( int i = index + 1; next == null && stepIntoNextSections && i < m_sectionStarts.Length; i++ )
			{
				next = First( m_document.SectionList[ i ], filter );
			}
			return next;
		}

		public IPresenterItemSector GetPrevSector( bool stepIntoPrevSections, ISectorNavigationFilter filter )
		{
			int index = GetCurrentSectionIndex();
			if ( index < 0 )
			{
				return null;
			}
			long position = SectionPosition( index );
			IPresenterItemSector prev = null;
			foreach ( IPresenterItemSector sector in m_document.SectionList[ index ].SectorList )
			{
				if ( Round( sector.CueIn ) < position && IsNavigable( sector, filter ) && ( prev == null || sector.CueIn >= prev.CueIn ) )
				{
					prev = sector;
				}
			}
			for ( int i = index - 1; prev == null && stepIntoPrevSections && i >= 0; i-- )
			{
				foreach ( IPresenterItemSector sector in m_document.SectionList[ i ].SectorList )
				{
					if ( IsNavigable( sector, filter ) && ( prev == null || sector.CueIn >= prev.CueIn ) )
					{
						prev = sector;
					}
				}
			}
			return prev;
		}

		public IPresenterItemSector GetFirstSector( bool inWholeDocument, ISectorNavigationFilter filter )
		{
			int index = GetCurrentSectionIndex();
			if ( index < 0 )
			{
				return null;
			}
			for ( int i = inWholeDocument ? 0 : index; i < m_sectionStarts.Length && ( inWholeDocument || i == index ); i++ )
			{
				IPresenterItemSector first = First( m_document.SectionList[ i ], filter );
				if ( first != null )
				{
					return first;
				}
			}
			return null;
		}

		private IPresenterItemSector First( IPresenterItemSection section, ISectorNavigationFilter filter )
		{
			IPresenterItemSector first = null;
			foreach ( IPresenterItemSector sector in section.SectorList )
			{
				if ( IsNavigable( sector, filter ) && ( first == null || sector.CueIn < first.CueIn ) )
				{
					first = sector;
				}
			}
			return first;
		}

		private static bool IsNavigable( IPresenterItemSector sector, ISectorNavigationFilter filter )
		{
			return filter == null || filter.IsNavigable( sector );
		}

		private long SectionPosition( int index )
		{
			return Round( m_corePlayer.ComposerPosition ) - m_sectionStarts[ index ];
		}

		private long Round( long position )
		{
			return m_corePlayer.RoundVideoPosition( position, VideoPositionRoundingMode.GotoFrameFloor );
		}

		#endregion

		#region ISectionPlayRange

		/// <summary>
		/// long.MinValue and long.MaxValue stay unset ends.
		/// </summary>
		public void SetPlayRange( IPresenterItemSection section, long start, long end )
		{
			long sectionStart = GetSectionStart( section );
			m_corePlayer.SetPlayRange( start == long.MinValue ? start : sectionStart + start, end == long.MaxValue ? end : sectionStart + end );
		}

		/// <summary>
		/// The play range in the section's time; an unset end is the section's end.
		/// </summary>
		public void GetPlayRange( IPresenterItemSection section, out long start, out long end )
		{
			long sectionStart = GetSectionStart( section );
			long rangeStart = long.MinValue;
			long rangeEnd = long.MaxValue;
			m_corePlayer.GetPlayRange( ref rangeStart, ref rangeEnd );
			start = rangeStart == long.MinValue ? 0 : rangeStart - sectionStart;
			end = rangeEnd == long.MaxValue ? SectionLength( section ) : rangeEnd - sectionStart;
		}

		public void SetSteppingRange( IPresenterItemSection section, long start, long end )
		{
			long sectionStart = GetSectionStart( section );
			m_corePlayer.SetSteppingRange( sectionStart + start, sectionStart + end );
		}

		#endregion

		#region IVideoPlayerEvents

		public event VideoEventHandler VideoPositionChanged;
		public event VideoEventHandler TransportStateChanged;
		public event VideoEventHandler PlayToVideoPositionReached;
		public event VideoEventHandler MediaOpened;
		public event VideoExceptionEventHandler MediaFailed;

		/// <summary>
		/// Raised once when the position reaches the last frame of a section.
		/// </summary>
		public event VideoEventHandler SectionCueOutReached;

		private void CorePlayer_VideoPositionChanged( object sender, VideoEventArgs e )
		{
			VideoPositionChanged?.Invoke( this, e );
			CheckSectionCueOut();
		}

		private void CorePlayer_TransportStateChanged( object sender, VideoEventArgs e )
		{
			TransportStateChanged?.Invoke( this, e );
			CheckSectionCueOut();
		}

		private void CorePlayer_PlayToVideoPositionReached( object sender, VideoEventArgs e )
		{
			PlayToVideoPositionReached?.Invoke( this, e );
		}

		private void CorePlayer_MediaOpened( object sender, VideoEventArgs e )
		{
			MediaOpened?.Invoke( this, e );
		}

		private void CorePlayer_MediaFailed( object sender, VideoExceptionEventArgs e )
		{
			MediaFailed?.Invoke( this, e );
		}

		private void CheckSectionCueOut()
		{
			int index = m_document != null ? GetCurrentSectionIndex() : -1;
			if ( index < 0 )
			{
				return;
			}
			long position = m_corePlayer.ComposerPosition;
			long end = m_sectionStarts[ index ] + SectionLength( m_document.SectionList[ index ] );
			bool atCueOut = position >= Round( end - 1 );
			if ( atCueOut && m_cueOutReachedSectionIndex != index )
			{
				m_cueOutReachedSectionIndex = index;
				SectionCueOutReached?.Invoke( this, new VideoEventArgs() );
			}
			else if ( !atCueOut )
			{
				m_cueOutReachedSectionIndex = -1;
			}
		}

		#endregion
	}
}
