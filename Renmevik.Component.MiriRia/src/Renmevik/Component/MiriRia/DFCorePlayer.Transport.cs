/*
 * The other half of DFCorePlayer: construction over the engine's player, the transport (play,
 * pause, stop, stepping, positions, play range), the drawing document whose videos and images make
 * the player's timeline, and the images of a document at a position (the image composer). The
 * engine presents a frame every 40 ms while it plays and stops by itself at the end of the play
 * range; each frame is handled on the UI thread, where it reports the new position and, when
 * playback has stopped at the play range's end, PlayToVideoPositionReached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using df_ChannelIO;
using df_CorePlayer;
using df_MixerSourcePlugIn;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Math;
using Renmevik.Model.Drawing;

namespace Renmevik.Component.MiriRia
{
	public partial class DFCorePlayer
	{
		protected partial class DFCorePlayerInterop
		{
			public unsafe DFCorePlayerInterop()
			{
				m_corePlayer = new CorePlayerNative();
				m_mediaManager = new OwnedMediaManagerHandle( null );
				m_timelineEventConfig = new TimelineEventConfigNative();
				m_sourceCache = new SourceCacheHandle();
				m_context = new ContextNative();
				m_backBitmap = new BackBitmapNative();
			}
		}

		/// <summary>
		/// The client object of a memory image request: the caller's handler and object, and the
		/// image once made.
		/// </summary>
		private class MemoryImageClientObject : ICreateFileImageClientObject
		{
			public CreateMemoryImageCompletedHandler m_completedHandler;
			public ICreateMemoryImageClientObject m_clientObject;
			public MemoryStream m_image;
		}

		private TimelineObjectCreationVisitor m_timelineObjectCreationVisitor;
		private int m_framePresentedPending;

		public unsafe DFCorePlayer( ISourceCache* sourceCache, [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 )] bool enableDebugInfoMode, VideoAccelerationOption videoAccelerationOption )
		{
			m_lockObject = new object();
			m_lockResetObject = new object();
			m_lockGetImageObject = new object();
			m_enableDebugInfoMode = enableDebugInfoMode;
			m_videoAccelerationOption = videoAccelerationOption;
			m_pendingGetImageParamsList = new List< GetImageParams >();
			m_platformVideoCapabilities = new PlatformVideoCapabilities();
			m_playRangeStart = long.MinValue;
			m_playRangeEnd = long.MaxValue;
			m_steppingRangeStart = long.MinValue;
			m_steppingRangeEnd = long.MaxValue;
			m_pendingVideoPosition = -1L;
			m_lastNotifiedComposerPosition = 0L;
			m_lastNotifiedTransportState = ( Media.TransportState )ICorePlayer.NotReady;
			m_lastPlayPauseState = Media.TransportState.Stopped;
			m_playbackRate = 1.0;
			m_volume = 1.0;

			m_iop = new DFCorePlayerInterop();
			m_iop.m_sourceCache.op_Assign( sourceCache );
			ICorePlayer* corePlayer = ICorePlayer.Create( sourceCache, OnEngineFramePresented );
			m_iop.m_corePlayer.op_Assign( corePlayer );
			corePlayer->Release();
			IMediaManager* mediaManager = corePlayer->GetMediaManager();
			m_iop.m_mediaManager.op_Assign( mediaManager );
			mediaManager->Release();
		}

		#region Transport

		public virtual unsafe Media.TransportState TransportState
		{
			get { return ( Media.TransportState )m_iop.m_corePlayer.op_MemberSelection()->GetTransportState(); }
		}

		public virtual unsafe void Play()
		{
			if( IsPlayRangeValid )
			{
				long position = GetVideoPosition();
				if( position < m_playRangeStart || position >= m_playRangeEnd )
				{
					SetVideoPosition( m_playRangeStart, Media.VideoPositionRoundingMode.GotoFrameFloor, false, true );
				}
			}
			m_pendingPlayToPosition = IsPlayRangeValid ? m_playRangeEnd : long.MaxValue;
			m_iop.m_corePlayer.op_MemberSelection()->SetStopPosition( m_pendingPlayToPosition );
			m_iop.m_corePlayer.op_MemberSelection()->Play();
			m_lastPlayPauseState = Media.TransportState.Playing;
			NotifyTransportStateChangedIfRequired();
		}

		public virtual unsafe void Pause()
		{
			m_iop.m_corePlayer.op_MemberSelection()->Pause();
			m_lastPlayPauseState = Media.TransportState.Stopped;
			NotifyTransportStateChangedIfRequired();
			NotifyVideoPositionChangedIfRequired();
		}

		/// <summary>
		/// Pauses and goes back to the start of the play range, or of the timeline.
		/// </summary>
		public virtual void Stop()
		{
			Pause();
			SetVideoPosition( IsPlayRangeValid ? m_playRangeStart : 0L, Media.VideoPositionRoundingMode.GotoFrameFloor, false, true );
		}

		public virtual void TogglePlayPause()
		{
			if( CanPause )
			{
				Pause();
			}
			else if( CanPlay )
			{
				Play();
			}
		}

		/// <summary>
		/// Pauses and moves by nFrames frames, inside the stepping range when one is set.
		/// </summary>
		public virtual unsafe void StepFrames( int nFrames )
		{
			Pause();
			long position = GetVideoPosition() + nFrames * FrameDuration;
			if( IsSteppingRangeValid )
			{
				position = System.Math.Max( m_steppingRangeStart, System.Math.Min( position, m_steppingRangeEnd ) );
			}
			position = System.Math.Max( 0L, System.Math.Min( position, m_timelineDuration ) );
			m_iop.m_corePlayer.op_MemberSelection()->SetPosition( position );
			NotifyStepped();
		}

		/// <summary>
		/// Values are stored as given, as with the stepping range; the sentinels long.MinValue and
		/// long.MaxValue unset it.
		/// </summary>
		public virtual void SetPlayRange( long start, long end )
		{
			m_playRangeStart = start;
			m_playRangeEnd = end;
		}

		/// <summary>
		/// The position rounded down to the start of its frame.
		/// </summary>
		public virtual long RoundVideoPosition( long videoPosition, Media.VideoPositionRoundingMode vprm )
		{
			long frameDuration = FrameDuration;
			return videoPosition - ( ( videoPosition % frameDuration ) + frameDuration ) % frameDuration;
		}

		private long FrameDuration
		{
			get
			{
				long frameDuration = m_compositionframeRate != null ? m_compositionframeRate.AverageTimePerFrameRoundedAsLong : 0L;
				return frameDuration > 0L ? frameDuration : TimeConversion.SecondsToReferenceTime( 0.04 );
			}
		}

		private unsafe long GetVideoPosition()
		{
			return m_iop.m_corePlayer.op_MemberSelection()->GetPosition();
		}

		/// <summary>
		/// A position outside the timeline is refused: InvalidVideoPositionRequested is raised and
		/// false returned. Otherwise the position is rounded to its frame and the player goes there.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 )]
		private unsafe bool SetVideoPosition( long videoPosition, Media.VideoPositionRoundingMode vprm, bool force, bool notify )
		{
			if( videoPosition < 0L || videoPosition > m_timelineDuration )
			{
				if( IsUIThread() )
				{
					this.raise_InvalidVideoPositionRequested( this, new VideoEventArgs() );
				}
				return false;
			}
			m_iop.m_corePlayer.op_MemberSelection()->SetPosition( RoundVideoPosition( videoPosition, vprm ) );
			if( notify )
			{
				NotifyVideoPositionChangedIfRequired();
			}
			return true;
		}

		private unsafe void UpdateVolume()
		{
			m_iop.m_corePlayer.op_MemberSelection()->SetVolume( m_isMute ? 0.0 : m_volume );
		}

		/// <summary>
		/// Called by the engine, off the UI thread, each time it presents a frame; one handling is
		/// posted at a time.
		/// </summary>
		private void OnEngineFramePresented()
		{
			if( Interlocked.Exchange( ref m_framePresentedPending, 1 ) == 0 )
			{
				ExtendedDispatcher.Dispatcher.BeginInvoke( new VoidDelegate( this.DoFramePresented ), null );
			}
		}

		private unsafe void DoFramePresented()
		{
			Interlocked.Exchange( ref m_framePresentedPending, 0 );
			if( m_isShuttingDown )
			{
				return;
			}
			bool hasStopped = m_lastPlayPauseState == Media.TransportState.Playing && TransportState == Media.TransportState.Stopped;
			if( hasStopped )
			{
				m_lastPlayPauseState = Media.TransportState.Stopped;
			}
			NotifyVideoPositionChangedIfRequired();
			NotifyTransportStateChangedIfRequired();
			if( hasStopped && GetVideoPosition() == m_pendingPlayToPosition )
			{
				this.raise_PlayToVideoPositionReached( this, new VideoEventArgs() );
			}
		}

		#endregion

		#region Drawing document and timeline

		/// <summary>
		/// The drawing document whose videos and images the player plays. Must be called on the UI
		/// thread, after SetCompositionView: the first document initializes the player.
		/// </summary>
		public virtual void SetDrawingDocument( IDocument drawingDocument )
		{
			if( !ExtendedDispatcher.Dispatcher.CheckAccess() )
			{
				throw new Renmevik.Component.Media.MediaComponentException( "DFCorePlayer::SetDrawingDocument(): must be called in UI thread" );
			}
			lock( m_lockObject )
			{
				m_drawingDocument = drawingDocument;
				m_drawingDocumentForTimelineObjectsCreation = drawingDocument;
				m_timelineObjects = null;
			}
			if( IsReady )
			{
				CreateTimelineObjectsOnUIThread();
			}
			else
			{
				PostponedInitialization();
			}
		}

		private unsafe void Init( WindowHandle* hWnd )
		{
			m_iop.m_corePlayer.op_MemberSelection()->Init( hWnd );
		}

		/// <summary>
		/// Builds the timeline from the document, keeping the timeline objects that come back. A
		/// video that can't be opened is reported through MediaFailed.
		/// </summary>
		private unsafe void CreateTimelineObjectsPrivate( IDocument drawingDocument )
		{
			if( drawingDocument == null )
			{
				return;
			}
			if( m_timelineObjectCreationVisitor == null )
			{
				m_timelineObjectCreationVisitor = new TimelineObjectCreationVisitor( m_iop.m_mediaManager.op_Implicit(), m_layerIndex, m_videoAccelerationOption );
			}
			m_timelineObjectCreationVisitor.VisitDocument( drawingDocument );
			m_timelineObjects = m_timelineObjectCreationVisitor.GetTimelineObjects();
			long duration = m_iop.m_mediaManager.op_MemberSelection()->GetDuration();
			bool durationChanged = duration != m_timelineDuration;
			m_timelineDuration = duration;
			m_compositionframeRate = null;
			List< string > failedMediaPaths = new List< string >();
			foreach( Renmevik.Component.MediaCore.ITimelineObject timelineObject in m_timelineObjects )
			{
				VideoTimelineObject videoTimelineObject = timelineObject as VideoTimelineObject;
				if( videoTimelineObject == null )
				{
					continue;
				}
				string path = videoTimelineObject.NativeTimelineObject->Path;
				SourceInfo info = m_iop.m_sourceCache.op_MemberSelection()->GetSourceInfo( path );
				if( info == null )
				{
					failedMediaPaths.Add( path );
				}
				else if( m_compositionframeRate == null && info.FrameRateNumerator > 0 && info.FrameRateDenominator > 0 )
				{
					m_compositionframeRate = new FrameRate( ( double )info.FrameRateNumerator / info.FrameRateDenominator );
				}
			}
			if( IsUIThread() )
			{
				if( durationChanged )
				{
					this.raise_VideoDurationChanged( this, new VideoEventArgs() );
				}
				this.raise_TimelineChanged( this, new VideoEventArgs() );
				this.raise_MediaOpened( this, new VideoEventArgs() );
			}
			foreach( string path in failedMediaPaths )
			{
				DoMediaFailed( path );
			}
			NotifyTransportStateChangedIfRequired();
		}

		private unsafe Renmevik.Component.MediaCore.ITimelineObject FindTimelineObject( df_MixerSourcePlugIn.ITimelineObject* pTimelineObject )
		{
			lock( m_lockObject )
			{
				if( m_timelineObjects == null )
				{
					return null;
				}
				foreach( Renmevik.Component.MediaCore.ITimelineObject timelineObject in m_timelineObjects )
				{
					VideoTimelineObject videoTimelineObject = timelineObject as VideoTimelineObject;
					ImageTimelineObject imageTimelineObject = timelineObject as ImageTimelineObject;
					if( ( videoTimelineObject != null && videoTimelineObject.NativeTimelineObject == pTimelineObject )
						|| ( imageTimelineObject != null && imageTimelineObject.NativeTimelineObject == pTimelineObject ) )
					{
						return timelineObject;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The stand-in engine shows nothing on screen, so there is no window rectangle to update.
		/// </summary>
		private void UpdateDestWindowRect()
		{
		}

		#endregion

		#region Image composer

		/// <summary>
		/// Makes the image of the document at the descriptor's position, MaxSize pixels on its
		/// longer side (the document's size when MaxSize is 0), and writes it to DestPath. Must be
		/// called on the UI thread, where the handler is called back.
		/// </summary>
		public virtual void CreateFileImageAsync( IDocument drawingDocument, ThumbnailDescriptor thumbnailDescriptor, CreateFileImageCompletedHandler completedHandler, ICreateFileImageClientObject clientObject )
		{
			Rect2 viewBox = TimelineObjectCreationVisitor.GetViewBox( drawingDocument );
			double scale = thumbnailDescriptor.MaxSize > 0.0 ? thumbnailDescriptor.MaxSize / System.Math.Max( viewBox.Width, viewBox.Height ) : 1.0;
			int width = System.Math.Max( 2, ( int )System.Math.Round( viewBox.Width * scale ) );
			int height = System.Math.Max( 2, ( int )System.Math.Round( viewBox.Height * scale ) );
			Rect2 imageRect = new Rect2( 0.0, 0.0, width, height );
			GetImageClientObject getImageClientObject = new GetImageClientObject( thumbnailDescriptor, drawingDocument, completedHandler, clientObject, imageRect, viewBox, imageRect );
			QueueGetImage( thumbnailDescriptor.Position, width, height, getImageClientObject );
			DispatchExecutePendingOperationsIfRequired();
		}

		/// <summary>
		/// Like CreateFileImageAsync, but the handler gets the image as JPEG data in memory.
		/// </summary>
		public virtual void CreateMemoryImageAsync( IDocument drawingDocument, ThumbnailDescriptor thumbnailDescriptor, CreateMemoryImageCompletedHandler completedHandler, ICreateMemoryImageClientObject clientObject )
		{
			MemoryImageClientObject memoryImageClientObject = new MemoryImageClientObject { m_completedHandler = completedHandler, m_clientObject = clientObject };
			CreateFileImageAsync( drawingDocument, thumbnailDescriptor, OnMemoryImageCompleted, memoryImageClientObject );
		}

		private void OnMemoryImageCompleted( bool success, ICreateFileImageClientObject clientObject )
		{
			MemoryImageClientObject memoryImageClientObject = ( MemoryImageClientObject )clientObject;
			if( memoryImageClientObject.m_completedHandler != null )
			{
				memoryImageClientObject.m_completedHandler( success, memoryImageClientObject.m_image, memoryImageClientObject.m_clientObject );
			}
		}

		/// <summary>
		/// Hands the queued image requests to worker threads.
		/// </summary>
		private void DoExecutePendingOperations()
		{
			m_executePendingOperationsPending = false;
			foreach( GetImageParams getImageParams in m_pendingGetImageParamsList )
			{
				ThreadPool.QueueUserWorkItem( this.DoGetImageWork, getImageParams );
			}
			m_pendingGetImageParamsList.Clear();
		}

		/// <summary>
		/// Renders the request's document at its position in a timeline of its own; returns 0 when
		/// the image is written.
		/// </summary>
		private unsafe int GetImage( GetImageParams getImageParams )
		{
			GetImageClientObject clientObject = getImageParams.m_getImageClientObject;
			IMediaManager* timeline = IMediaManager.Create();
			TimelineObjectCreationVisitor visitor = new TimelineObjectCreationVisitor( timeline, m_layerIndex, m_videoAccelerationOption );
			try
			{
				visitor.VisitDocument( clientObject.m_drawingDocument );
				Rect2 viewBox = clientObject.m_viewBox;
				ICorePlayerImage* image;
				int result = m_iop.m_corePlayer.op_MemberSelection()->GetImage( timeline, getImageParams.m_videoPosition, getImageParams.m_width, getImageParams.m_height, viewBox.P00.X, viewBox.P00.Y, viewBox.P11.X, viewBox.P11.Y, &image );
				if( result != 0 )
				{
					return result;
				}
				try
				{
					MemoryImageClientObject memoryImageClientObject = clientObject.m_clientObject as MemoryImageClientObject;
					if( memoryImageClientObject != null )
					{
						memoryImageClientObject.m_image = new MemoryStream( image->EncodeJpeg( clientObject.m_thumbnailDescriptor.Quality ) );
						return 0;
					}
					return image->SaveJpeg( clientObject.m_thumbnailDescriptor.DestPath.LocalPath, clientObject.m_thumbnailDescriptor.Quality );
				}
				finally
				{
					image->Release();
				}
			}
			catch( IOException )
			{
				return -2147467259;
			}
			finally
			{
				foreach( Renmevik.Component.MediaCore.ITimelineObject timelineObject in visitor.GetTimelineObjects() )
				{
					timelineObject.Dispose();
				}
				visitor.Dispose();
				timeline->Release();
			}
		}

		private void OnGetImageFinished( GetImageParams getImageParams, [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 )] bool succeeded )
		{
			GetImageClientObject clientObject = getImageParams.m_getImageClientObject;
			if( clientObject.m_completedHandler != null )
			{
				clientObject.m_completedHandler( succeeded, clientObject.m_clientObject );
			}
		}

		#endregion

		/// <summary>
		/// The last reference gone: playback stops, the timeline objects are disposed and the
		/// engine's objects released.
		/// </summary>
		protected override unsafe void DisposeDerived()
		{
			m_isShuttingDown = true;
			m_iop.m_corePlayer.op_MemberSelection()->Pause();
			SetCompositionView( null );
			lock( m_lockObject )
			{
				if( m_timelineObjectCreationVisitor != null )
				{
					foreach( Renmevik.Component.MediaCore.ITimelineObject timelineObject in m_timelineObjectCreationVisitor.GetTimelineObjects() )
					{
						timelineObject.Dispose();
					}
					m_timelineObjectCreationVisitor.Dispose();
					m_timelineObjectCreationVisitor = null;
				}
				m_timelineObjects = null;
			}
			m_iop.Dispose();
		}
	}
}
