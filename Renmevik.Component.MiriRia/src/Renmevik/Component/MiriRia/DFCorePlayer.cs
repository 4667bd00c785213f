/*
 * Adapts a native player to the app's player, visual-object and image-composer interfaces, and
 * turns native callbacks into managed events. Most state is shared between the UI thread and other
 * threads. m_lockObject guards the timeline-object list, the fill-buffer callback and the document
 * lock. m_lockGetImageObject lets only one native image grab run at a time. Position and transport
 * notifications compare the new value with the last one reported, and they are raised only on the
 * UI thread. Image requests are queued on the UI thread, run under the image lock, and their
 * results are posted back through the dispatcher. SetCompositionView must come before
 * PostponedInitialization, because initialization reads the view's container window.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Renmevik.Common;

using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;

namespace Renmevik.Component.MiriRia
{
	public partial class DFCorePlayer : RefCountedDisposableObject,
		ICorePlayer,
		IVisualObjectFactory,
		IVisualObjectFactory2,
		ITimelineObjectFactory,
		IImageComposer,
		IVideoPlayerEvents,
		IVideoPlayerTransportBasic,
		IVideoPlayerCapabilities,
		IManagedCorePlayerListener,
		IManagedFrameCallback,
		IManagedTimelineEventCallback,
		IManagedTimeMappingCallback,
		IManagedMediaManagerCallback
	{
		#region IDisposable

		/// <summary>
		/// The disposing pass releases this player's own resources first. The finally block makes
		/// sure the base class is disposed even if that release throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			if( disposing )
			{
				try
				{
					this.ReleaseResources();
				}
				finally
				{
					// This calls the base class's parameterless Dispose directly, so it does not
					// re-enter the sealed override below.
					base.Dispose();
				}
			}
		}
		/// <summary>
		/// Sealed, so every disposal goes through Dispose(true). Suppressing finalization
		/// afterwards means a finalizer can't run cleanup a second time.
		/// </summary>
		public sealed override void Dispose()
		{
			this.Dispose( true );
			GC.SuppressFinalize( this );
		}

		private void ReleaseResources()
		{
		}

		#endregion

		public virtual void SetFillBufferCallback( IFillBufferCallback fillBufferCallback )
		{
			// The callback is swapped under m_lockObject, so code holding that lock never sees it
			// change partway through.
			lock( this.m_lockObject )
			{
				this.m_fillBufferCallback = fillBufferCallback;
			}
		}

		public virtual bool HasTimedRenderLoop
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return false;
			}
		}
		/// <summary>
		/// StartEngine always calls StopEngine first, which does nothing here. A subclass that
		/// overrides StopEngine therefore gets a stop before every start.
		/// </summary>
		public virtual void StartEngine()
		{
			this.StopEngine();
		}
		public virtual void StopEngine()
		{
		}
		public virtual void UpdateTimelineObjectFlags( Renmevik.Model.Drawing.IDocument drawingDocument )
		{
		}
		public virtual void SetVirtualComposerPosition( long composerPosition )
		{
		}

		public virtual Renmevik.Component.Media.IProgressiveDownloadManager GetProgressiveDownloadManager( string id )
		{
			return null;
		}

		/// <summary>
		/// The timeline objects are created lazily. The first read only schedules their creation on
		/// the UI thread and returns null. Later reads return a new list, so callers can enumerate
		/// it without holding m_lockObject.
		/// </summary>
		public virtual unsafe System.Collections.Generic.List< Renmevik.Component.MediaCore.ITimelineObject > TimelineObjects
		{
			get
			{
				lock( this.m_lockObject )
				{
					// Creation is scheduled only when a media manager exists, no list has been
					// built yet, and a drawing document is waiting. Several reads before the UI
					// thread runs can each schedule a call, and CreateTimelineObjectsOnUIThread
					// ignores all but the first.
					if( m_iop.m_mediaManager.op_Implicit() != null && this.m_timelineObjects == null && this.m_drawingDocumentForTimelineObjectsCreation != null )
					{
						ExtendedDispatcher.Dispatcher.BeginInvoke( new VoidDelegate( this.CreateTimelineObjectsOnUIThread ), null );
					}
					// Still null here until the posted creation has run, so callers must handle
					// null.
					if( this.m_timelineObjects == null )
					{
						return null;
					}
					System.Collections.Generic.List< Renmevik.Component.MediaCore.ITimelineObject > r = new System.Collections.Generic.List< Renmevik.Component.MediaCore.ITimelineObject >();
					r.AddRange( this.m_timelineObjects );
					return r;
				}
			}
		}

		public virtual Renmevik.Component.MediaCore.IDrawingDevice DrawingDevice
		{
			get
			{
				return null;
			}
		}
		public virtual Renmevik.Component.MediaCore.IPlatformVideoCapabilities PlatformVideoCapabilities
		{
			get
			{
				return this.m_platformVideoCapabilities;
			}
		}

		/// <summary>
		/// The add and remove accessors are marked Synchronized, which locks on this instance.
		/// Subscribing and unsubscribing from several threads therefore can't lose a handler in the
		/// Combine/Remove read-modify-write.
		/// </summary>
		public virtual event Renmevik.Component.Media.SectionBoundaryCrossedHandler SectionBoundaryCrossed
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_sectionBoundaryCrossed =( Renmevik.Component.Media.SectionBoundaryCrossedHandler)Delegate.Combine( this.m_sectionBoundaryCrossed,  value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_sectionBoundaryCrossed = ( Renmevik.Component.Media.SectionBoundaryCrossedHandler)Delegate.Remove( this.m_sectionBoundaryCrossed, value );
			}
		}
		/// <summary>
		/// The raise helpers all copy the backing delegate into a local first. A handler removed on
		/// another thread between the null check and the call then can't cause a
		/// NullReferenceException. Handlers run on the caller's thread.
		/// </summary>
		[SpecialName]
		protected virtual void raise_SectionBoundaryCrossed( object sender, long composerPosition, int sectionIndex )
		{
			Media.SectionBoundaryCrossedHandler handler=this.m_sectionBoundaryCrossed;
			if( handler!=null )
			{
				handler( sender, composerPosition, sectionIndex );
			}
		}

		public virtual event Renmevik.Component.Media.TimelineObjectChangedHandler TimelineObjectChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_timelineObjectChanged = ( Renmevik.Component.Media.TimelineObjectChangedHandler )Delegate.Combine( this.m_timelineObjectChanged,  value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_timelineObjectChanged = ( Renmevik.Component.Media.TimelineObjectChangedHandler )Delegate.Remove( this.m_timelineObjectChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_TimelineObjectChanged( string timelineObjectId, long composerPosition )
		{
			Renmevik.Component.Media.TimelineObjectChangedHandler handler =this.m_timelineObjectChanged;
			if( handler != null )
			{
				handler( timelineObjectId, composerPosition );
			}
		}

		/// <summary>
		/// LockDocument holds m_lockObject from here until UnlockDocument disposes the lock object.
		/// Both calls must be made on the UI thread, so the lock is taken and released on the same
		/// thread.
		/// </summary>
		public virtual void LockDocument( Renmevik.Model.Drawing.IObjectBase obj )
		{
			if( !ExtendedDispatcher.Dispatcher.CheckAccess() )
			{
				throw new Renmevik.Component.Media.MediaComponentException( "DFCorePlayer::LockDocument(): must be called in UI thread" );
			}
			// Nested locking is refused. A second LockDocument before UnlockDocument throws
			// instead of stacking locks.
			if( !object.ReferenceEquals( this.m_lock, null ) )
			{
				throw new Renmevik.Component.Media.MediaComponentException( "DFCorePlayer::LockDocument(): m_lock != nullptr" );
			}
			else
			{
				this.m_lock = new msclr.@lock( this.m_lockObject );
			}
		}
		public virtual void UnlockDocument( Renmevik.Model.Drawing.IObjectBase obj )
		{
			if( !ExtendedDispatcher.Dispatcher.CheckAccess() )
			{
				throw new Renmevik.Component.Media.MediaComponentException( "DFCorePlayer::UnlockDocument(): must be called in UI thread" );
			}
			// An unlock without a matching lock throws rather than being ignored.
			if( object.ReferenceEquals( this.m_lock, null ) )
			{
				throw new Renmevik.Component.Media.MediaComponentException( "DFCorePlayer::UnlockDocument(): m_lock == nullptr" );
			}
			else
			{
				if( this.m_lock!=null )
				{
					this.m_lock.Dispose();
				}
				this.m_lock = null;
			}
		}

		/// <summary>
		/// This is the last play or pause state the player recorded, not necessarily the current
		/// TransportState.
		/// </summary>
		public virtual Renmevik.Component.Media.TransportState LastPlayPauseState
		{
			get
			{
				return this.m_lastPlayPauseState;
			}
		}

		public virtual Renmevik.Component.Media.PreviewSource PreviewSource
		{
			get
			{
				return Media.PreviewSource.IfNeeded;
			}
		}

		/// <summary>
		/// Reads go through ComposerPosition, so a pending seek target is reported before the
		/// native player reaches it.
		/// </summary>
		public virtual long VideoPosition
		{
			get
			{
				return this.ComposerPosition;
			}
			set
			{
				this.SetVideoPosition( value, Media.VideoPositionRoundingMode.GotoFrameFloor, false, false );
				this.NotifyVideoPositionChangedIfRequired();
			}
		}
		/// <summary>
		/// A non-negative m_pendingVideoPosition means a seek has been requested and not yet
		/// completed. That target wins over the native position. For example, a pending value of
		/// 1200 returns 1200, while any negative value falls through to GetVideoPosition.
		/// </summary>
		public virtual long ComposerPosition
		{
			get
			{
				long r=this.m_pendingVideoPosition;
				if( r>=0L )
				{
					return r;
				}
				else
				{
					return this.GetVideoPosition();
				}
			}
		}

		/// <summary>
		/// The video duration and the composition duration are both the single timeline duration.
		/// </summary>
		public virtual long VideoDuration
		{
			get
			{
				return this.m_timelineDuration;
			}
		}
		public virtual long CompositionDuration
		{
			get
			{
				return this.m_timelineDuration;
			}
		}
		public virtual long ComposerFieldPosition
		{
			get
			{
				return this.ComposerPosition;
			}
		}

		public virtual double PlaybackRate
		{
			get
			{
				return this.m_playbackRate;
			}
		}

		/// <summary>
		/// Uses the same rule as ComposerPosition: any value of 0 or more counts as pending,
		/// including 0.
		/// </summary>
		public virtual bool HasPendingVideoPosition
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return m_pendingVideoPosition>=0L;
			}
		}

		public virtual double BufferingProgress
		{
			get
			{
				return 0.0;
			}
		}
		public virtual double DownloadProgress
		{
			get
			{
				return 0.0;
			}
		}

		/// <summary>
		/// Ready means the transport state is anything other than the value -99.
		/// </summary>
		public virtual bool IsReady
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return ( int )this.TransportState != -99;
			}
		}

		/// <summary>
		/// Play is offered only from Stopped, and Pause only from Playing. Every other transport
		/// state disables play, pause, toggle, stop and stepping alike.
		/// </summary>
		public virtual bool CanPlay
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return this.TransportState==Media.TransportState.Stopped;
			}
		}
		public virtual bool CanPause
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return this.TransportState==Media.TransportState.Playing;
			}
		}
		public virtual bool CanTogglePlayPause
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return this.CanPlay || this.CanPause;
			}
		}
		public virtual bool CanStop
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return this.CanPlay || this.CanPause;
			}
		}
		/// <summary>
		/// The requested frame count does not affect the result. Stepping is allowed in exactly the
		/// states where play or pause is allowed.
		/// </summary>
		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool CanStepFrames( int nFrames )
		{
			return this.CanPlay || this.CanPause;
		}

		/// <summary>
		/// The order matters. Pause is applied before positioning, so the seek lands in a paused
		/// player. Play is started only after the position is set. Play modes other than Pause and
		/// Play leave the transport as it is.
		/// </summary>
		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool SetVideoPosition( long videoPosition, Renmevik.Component.Media.SetPositionPlayMode playMode, Renmevik.Component.Media.PositioningMode positioningMode, Renmevik.Component.Media.VideoPositionRoundingMode vprm )
		{
			if( playMode==Media.SetPositionPlayMode.Pause )
			{
				Pause();
			}
			// The result of the positioning call is passed back unchanged, whatever the play mode
			// does.
			bool r=SetVideoPosition(videoPosition, vprm, true, true);
			if( playMode==Media.SetPositionPlayMode.Play )
			{
				Play();
			}
			return r;
		}

		public virtual void GetPlayRange( ref long start, ref long end )
		{
			start=m_playRangeStart;
			end=m_playRangeEnd;
		}
		/// <summary>
		/// long.MinValue and long.MaxValue mark an unset end. Both ends must be set for the range
		/// to count. For example, start 0 with end long.MaxValue is invalid.
		/// </summary>
		public virtual bool IsPlayRangeValid
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return m_playRangeStart!=long.MinValue && m_playRangeEnd!=long.MaxValue;
			}
		}
		/// <summary>
		/// Values are stored as given. There is no check that start is at most end, and passing the
		/// sentinels makes IsSteppingRangeValid false again.
		/// </summary>
		public virtual void SetSteppingRange( long start, long end )
		{
			this.m_steppingRangeStart=start;
			this.m_steppingRangeEnd=end;
		}
		public virtual void GetSteppingRange( ref long start, ref long end )
		{
			start=this.m_steppingRangeStart;
			end=this.m_steppingRangeEnd;
		}
		public virtual bool IsSteppingRangeValid
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return m_steppingRangeStart!=long.MinValue && m_steppingRangeEnd!=long.MaxValue;
			}
		}
		/// <summary>
		/// Restores both sentinels, so IsSteppingRangeValid becomes false until a new range is set.
		/// </summary>
		public virtual void ResetSteppingRange()
		{
			this.m_steppingRangeStart=long.MinValue;
			this.m_steppingRangeEnd=long.MaxValue;
		}

		public virtual void SetPlayerPoolSettings(Media.PreviewSource previewSource)
		{
			//Nothing to do here
		}

		public virtual bool SupportsInPlacePlayback
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return true;
			}
		}
		public virtual bool SupportsExactPositioning
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return true;
			}
		}
		public virtual bool SupportsImmediatePositioning
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return true;
			}
		}
		public virtual int NativeSteppingVideoPositionDelayMS
		{
			get
			{
				return int.MinValue;
			}
		}
		public virtual long SectionExtension
		{
			get
			{
				return 0L;
			}
		}
		public virtual long MinSectorIntervalForPlaying
		{
			get
			{
				return 0L;
			}
		}
		public virtual long PlayToOffset
		{
			get
			{
				return 0L;
			}
		}
		public virtual bool HasRealCompositionTimeline
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return true;
			}
		}

		/// <summary>
		/// UpdateVolume runs on every set. VolumeChanged is raised only when the setter runs on the
		/// UI thread, so a set from another thread takes effect without notifying anyone.
		/// </summary>
		public virtual double Volume
		{
			get
			{
				return this.m_volume;
			}
			set
			{
				this.m_volume=value;
				UpdateVolume();
				if( IsUIThread() )
				{
					this.raise_VolumeChanged( this, new VideoEventArgs() );
				}
			}
		}

		public virtual bool IsMute
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				return this.m_isMute;
			}
			// Uses the same pattern as Volume: the change is applied through UpdateVolume on any
			// thread, and the event fires only on the UI thread.
			[param: MarshalAs( UnmanagedType.U1 )]
			set
			{
				this.m_isMute=value;
				UpdateVolume();
				if( IsUIThread() )
				{
					this.raise_VolumeChanged( this, new VideoEventArgs() );
				}
			}
		}
		/// <summary>
		/// Goes through the IsMute setter, so toggling also updates the volume and may raise
		/// VolumeChanged.
		/// </summary>
		public virtual void ToggleVolumeOnOff()
		{
			this.IsMute=!this.IsMute;
		}

		public virtual event Renmevik.Component.Media.VideoElementFullscreenChangedHandler VideoElementFullscreenChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_videoElementFullscreenChanged = ( Renmevik.Component.Media.VideoElementFullscreenChangedHandler )Delegate.Combine( this.m_videoElementFullscreenChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_videoElementFullscreenChanged = ( Renmevik.Component.Media.VideoElementFullscreenChangedHandler )Delegate.Remove( this.m_videoElementFullscreenChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_VideoElementFullscreenChanged( object sender, [MarshalAs( UnmanagedType.U1 )]bool isFullscreen )
		{
			Renmevik.Component.Media.VideoElementFullscreenChangedHandler  handler=this.m_videoElementFullscreenChanged;
			if( handler!=null )
			{
				handler( sender, isFullscreen );
			}
		}

		public virtual event Renmevik.Component.Media.VideoEventHandler SectionCountChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_sectionCountChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_sectionCountChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_sectionCountChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_sectionCountChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_SectionCountChanged( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_sectionCountChanged;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		public virtual event Renmevik.Component.Media.VideoEventHandler SectionDurationChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_sectionDurationChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_sectionDurationChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_sectionDurationChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_sectionDurationChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_SectionDurationChanged( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_sectionDurationChanged;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}

		public virtual event Renmevik.Component.Media.VideoEventHandler CurrentSectionChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_currentSectionChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_currentSectionChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_currentSectionChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_currentSectionChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_CurrentSectionChanged( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_currentSectionChanged;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		public virtual event Renmevik.Component.Media.VideoEventHandler CurrentSectorChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_currentSectorChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_currentSectorChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_currentSectorChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_currentSectorChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_CurrentSectorChanged( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_currentSectorChanged;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}

		/// <summary>
		/// Raised by the Volume and IsMute setters, only when they run on the UI thread.
		/// </summary>
		public virtual event Renmevik.Component.Media.VideoEventHandler VolumeChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_volumeChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_volumeChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_volumeChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_volumeChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_VolumeChanged( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_volumeChanged;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		public virtual event Renmevik.Component.Media.VideoEventHandler PreloadNextDocumentSuggested
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_preloadNextDocumentSuggested = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_preloadNextDocumentSuggested, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_preloadNextDocumentSuggested = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_preloadNextDocumentSuggested, value );
			}
		}
		[SpecialName]
		protected virtual void raise_PreloadNextDocumentSuggested( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_preloadNextDocumentSuggested;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		public virtual event Renmevik.Component.Media.VideoEventHandler TimelineChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_timelineChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_timelineChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_timelineChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_timelineChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_TimelineChanged( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_timelineChanged;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		/// <summary>
		/// Raised from NotifyVideoPositionChangedIfRequired, and only when the composer position
		/// differs from the last one reported.
		/// </summary>
		public virtual event Renmevik.Component.Media.VideoEventHandler VideoPositionChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_videoPositionChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_videoPositionChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_videoPositionChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_videoPositionChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_VideoPositionChanged( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_videoPositionChanged;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		public virtual event Renmevik.Component.Media.VideoEventHandler VideoDurationChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_videoDurationChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_videoDurationChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_videoDurationChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_videoDurationChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_VideoDurationChanged( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_videoDurationChanged;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		public virtual event Renmevik.Component.Media.VideoEventHandler InvalidVideoPositionRequested
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_invalidVideoPositionRequested = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_invalidVideoPositionRequested, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_invalidVideoPositionRequested = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_invalidVideoPositionRequested, value );
			}
		}
		[SpecialName]
		protected virtual void raise_InvalidVideoPositionRequested( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler handler=this.m_invalidVideoPositionRequested;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		public virtual event Renmevik.Component.Media.VideoEventHandler PendingVideoPositionReached
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_pendingVideoPositionReached = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_pendingVideoPositionReached, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_pendingVideoPositionReached = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_pendingVideoPositionReached, value );
			}
		}
		[SpecialName]
		protected virtual void raise_PendingVideoPositionReached( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler handler=this.m_pendingVideoPositionReached;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}

		public virtual event Renmevik.Component.Media.VideoEventHandler PlayToVideoPositionReached
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_playToVideoPositionReached = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_playToVideoPositionReached, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_playToVideoPositionReached = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_playToVideoPositionReached, value );
			}
		}
		[SpecialName]
		protected virtual void raise_PlayToVideoPositionReached( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_playToVideoPositionReached;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}

		public virtual event Renmevik.Component.Media.VideoEventHandler SectionCueOutReached
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_sectionCueOutReached = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_sectionCueOutReached, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_sectionCueOutReached = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_sectionCueOutReached, value );
			}
		}
		[SpecialName]
		protected virtual void raise_SectionCueOutReached( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_sectionCueOutReached;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}

		public virtual event Renmevik.Component.Media.VideoEventHandler MediaReady
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_mediaReady = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_mediaReady, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_mediaReady = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_mediaReady, value );
			}
		}
		[SpecialName]
		protected virtual void raise_MediaReady( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_mediaReady;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		public virtual event Renmevik.Component.Media.VideoEventHandler MediaOpened
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_mediaOpened = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_mediaOpened, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_mediaOpened = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_mediaOpened, value );
			}
		}
		[SpecialName]
		protected virtual void raise_MediaOpened( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_mediaOpened;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		/// <summary>
		/// Raised from DoMediaFailed, which stops nested raises while a handler is still running.
		/// </summary>
		public virtual event Renmevik.Component.Media.VideoExceptionEventHandler MediaFailed
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_mediaFailed = ( Renmevik.Component.Media.VideoExceptionEventHandler )Delegate.Combine( this.m_mediaFailed, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_mediaFailed = ( Renmevik.Component.Media.VideoExceptionEventHandler )Delegate.Remove( this.m_mediaFailed, value );
			}
		}
		[SpecialName]
		protected virtual void raise_MediaFailed( object sender, Renmevik.Component.Media.VideoExceptionEventArgs e )
		{
			Renmevik.Component.Media.VideoExceptionEventHandler handler=this.m_mediaFailed;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		/// <summary>
		/// Raised from NotifyTransportStateChangedIfRequired, and only when the state differs from
		/// the last one reported.
		/// </summary>
		public virtual event Renmevik.Component.Media.VideoEventHandler TransportStateChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_transportStateChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_transportStateChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_transportStateChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_transportStateChanged, value );
			}
		}

		[SpecialName]
		protected virtual void raise_TransportStateChanged( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler handler=this.m_transportStateChanged;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		public virtual event Renmevik.Component.Media.VideoEventHandler BufferingProgressChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_bufferingProgressChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_bufferingProgressChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_bufferingProgressChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_bufferingProgressChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_BufferingProgressChanged( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_bufferingProgressChanged;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}
		public virtual event Renmevik.Component.Media.VideoEventHandler DownloadProgressChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				this.m_downloadProgressChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Combine( this.m_downloadProgressChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				this.m_downloadProgressChanged = ( Renmevik.Component.Media.VideoEventHandler )Delegate.Remove( this.m_downloadProgressChanged, value );
			}
		}
		[SpecialName]
		protected virtual void raise_DownloadProgressChanged( object sender, Renmevik.Component.Media.VideoEventArgs e )
		{
			Renmevik.Component.Media.VideoEventHandler  handler=this.m_downloadProgressChanged;
			if( handler!=null )
			{
				handler( sender, e );
			}
		}

		/// <summary>
		/// Group, shape, text and video-composition visual objects are not supported here, and
		/// their factories return null. Callers must handle null.
		/// </summary>
		public virtual Renmevik.Component.MediaCore.IGroupVisualObject CreateGroupVisualObject()
		{
			return null;
		}
		public virtual Renmevik.Component.MediaCore.IShapeVisualObject CreateShapeVisualObject()
		{
			return null;
		}
		public virtual Renmevik.Component.MediaCore.ITextVisualObject CreateTextVisualObject()
		{
			return null;
		}
		/// <summary>
		/// The argument is cast to ITimelineObject to read its Id. A null argument throws a
		/// NullReferenceException at .Id. An object that doesn't implement ITimelineObject throws
		/// an InvalidCastException.
		/// </summary>
		public virtual Renmevik.Component.MediaCore.IImageVisualObject CreateImageVisualObject( Renmevik.Component.MediaCore.IImageTimelineObject imageTimelineObject )
		{
			return new ImageVisualObject( ( ( Renmevik.Component.MediaCore.ITimelineObject )imageTimelineObject ).Id, imageTimelineObject );
		}
		public virtual Renmevik.Component.MediaCore.IVideoVisualObject CreateVideoVisualObject( Renmevik.Component.MediaCore.IVideoTimelineObject videoTimelineObject )
		{
			return new VideoVisualObject( ( ( Renmevik.Component.MediaCore.ITimelineObject )videoTimelineObject ).Id, videoTimelineObject );
		}
		public virtual Renmevik.Component.MediaCore.IVideoCompositionVisualObject CreateVideoCompositionVisualObject( Renmevik.Component.MediaCore.IVideoCompositionTimelineObject videoCompositionTimelineObject )
		{
			return null;
		}

		/// <summary>
		/// Returns a fixed negative status instead of 0, so the native side sees this image
		/// callback as not handled.
		/// </summary>
		public virtual unsafe int OnImageReady( IUnknown* pClientObject, df_CorePlayer.ICorePlayerImage* pCorePlayerImage )
		{
			return -2147467263;
		}

		/// <summary>
		/// These native frame, stream and allocation callbacks take no action and answer with 0.
		/// </summary>
		public virtual int OnVideoEndOfStream()
		{
			return 0;
		}

		public virtual unsafe int PreRenderFrame( IUnknown* pClientObject )
		{
			return 0;
		}

		public virtual unsafe int PostRenderFrame( IUnknown* pClientObject )
		{
			return 0;
		}

		public virtual int OnFramePresented()
		{
			return 0;
		}

		/// <summary>
		/// The rendering duration is the timeline duration, the same value VideoDuration returns.
		/// </summary>
		public virtual long GetRenderingDuration()
		{
			return this.m_timelineDuration;
		}

		public virtual unsafe int OnTimelineObjectAllocationChanged( int layerIndex, df_MixerSourcePlugIn.ITimelineObject* pTimelineObject, [MarshalAs( UnmanagedType.U1 )] bool isAllocated )
		{
			return 0;
		}

		public virtual unsafe int OnStreamMediaBufferingChanged( int layerIndex, df_MixerSourcePlugIn.ITimelineObject* pTimelineObject, [MarshalAs( UnmanagedType.U1 )] bool isBuffering )
		{
			return 0;
		}
		public virtual unsafe int OnStreamMediaEndOfStream( int layerIndex, df_MixerSourcePlugIn.ITimelineObject* pTimelineObject )
		{
			return 0;
		}
		public virtual unsafe int OnStreamMediaError( int layerIndex, df_MixerSourcePlugIn.ITimelineObject* pTimelineObject, int errorCode )
		{
			return 0;
		}
		public virtual unsafe int OnStreamMediaFirstSampleInStream( int layerIndex, df_MixerSourcePlugIn.ITimelineObject* pTimelineObject, long firstSampleTime, int streamIndex )
		{
			return 0;
		}

		private bool m_enableDebugInfoMode;

		public void EnableDebugInfoMode( [MarshalAs( UnmanagedType.U1 )] bool enable )
		{
			this.m_enableDebugInfoMode=enable;
		}

		private df_ChannelIO.VideoAccelerationOption m_videoAccelerationOption;

		public void SetVideoAccelerationOption( df_ChannelIO.VideoAccelerationOption videoAccelerationOption )
		{
			this.m_videoAccelerationOption=videoAccelerationOption;
		}

		/// <summary>
		/// The handler is detached from the old view before the field is replaced. Setting the same
		/// view twice therefore leaves exactly one subscription, and passing null detaches
		/// completely.
		/// </summary>
		public void SetCompositionView( Renmevik.Component.Media.ICompositionView compositionView )
		{
			if( m_compositionView != null )
			{
				m_compositionView.CompositionContainerChanged -= new Renmevik.Component.Media.CompositionContainerChangedHandler( m_compositionView_CompositionContainerChanged );
			}
			m_compositionView=compositionView;
			if( compositionView != null )
			{
				compositionView.CompositionContainerChanged += new Renmevik.Component.Media.CompositionContainerChangedHandler( m_compositionView_CompositionContainerChanged );
			}
		}

		/// <summary>
		/// Does nothing if the list already exists, so duplicate posts from the TimelineObjects
		/// getter are harmless. The pending document is cleared afterwards, so later getter calls
		/// stop scheduling creation.
		/// </summary>
		protected void CreateTimelineObjectsOnUIThread()
		{
			lock( m_lockObject )
			{
				if( this.m_timelineObjects != null )
				{
					return;
				}
				CreateTimelineObjectsPrivate( this.m_drawingDocumentForTimelineObjectsCreation );
				this.m_drawingDocumentForTimelineObjectsCreation = null;
			}
		}

		protected virtual void UpdateCompositionContainer( Renmevik.Component.Media.ICompositionView compositionView )
		{
		}

		/// <summary>
		/// Needs m_compositionView to be set already; a null view throws NullReferenceException
		/// here. The container must be the concrete CompositionContainer, whose window handle is
		/// passed to Init before the timeline objects are created. Any other container type throws.
		/// </summary>
		private unsafe void PostponedInitialization()
		{
			CompositionContainer compositionContainer = m_compositionView.CompositionContainer as CompositionContainer;
			if( compositionContainer != null )
			{
				Init( ( WindowHandle* )compositionContainer.HWnd.ToPointer() );
				CreateTimelineObjectsOnUIThread();
			}
			else
			{
				throw new Renmevik.Component.Media.MediaComponentException( "DFCorePlayer::Init(): compositionContainer == nullptr" );
			}
		}

		/// <summary>
		/// Requests are appended in call order with no merging. The width is rounded up to a
		/// multiple of 8 and the height up to an even number; for example, 301x171 becomes 304x172.
		/// A negative size gives a remainder of 0 or less in C#, so it is left unchanged.
		/// </summary>
		private void QueueGetImage( long composerPosition, int width, int height, GetImageClientObject getImageClientObject )
		{
			if( !ExtendedDispatcher.Dispatcher.CheckAccess() )
			{
				throw new Renmevik.Component.Media.MediaComponentException( "DFCorePlayer::QueueGetImage(): must be called in UI thread" );
			}
			int widthRemainder = width % 8;
			if( widthRemainder > 0 )
			{
				width = width + ( 8 - widthRemainder );
			}
			int heightRemainder = height % 2;
			if( heightRemainder > 0 )
			{
				height = height + ( 2 - heightRemainder );
			}
			m_pendingGetImageParamsList.Add( new GetImageParams( composerPosition, width, height, getImageClientObject ) );
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		private bool AreGetImageRequestsQueued()
		{
			if( !ExtendedDispatcher.Dispatcher.CheckAccess() )
			{
				throw new Renmevik.Component.Media.MediaComponentException( "DFCorePlayer::AreGetImageRequestsQueued(): must be called in UI thread" );
			}
			return m_pendingGetImageParamsList.Count > 0;
		}

		/// <summary>
		/// The flag merges repeated requests into a single posted DoExecutePendingOperations. Until
		/// that flag is cleared, further calls post nothing.
		/// </summary>
		private void DispatchExecutePendingOperationsIfRequired()
		{
			if( !ExtendedDispatcher.Dispatcher.CheckAccess() )
			{
				throw new Renmevik.Component.Media.MediaComponentException( "DFCorePlayer::DispatchExecutePendingOperationsIfRequired(): must be called in UI thread" );
			}
			if( !m_executePendingOperationsPending )
			{
				m_executePendingOperationsPending = true;
				ExtendedDispatcher.Dispatcher.BeginInvoke( new VoidDelegate( this.DoExecutePendingOperations ), null );
			}
		}

		/// <summary>
		/// The image lock allows only one GetImage at a time. A status of 0 counts as success. The
		/// parameters and the outcome are then posted back, so OnGetImageFinished runs on the UI
		/// thread.
		/// </summary>
		private void DoGetImageWork( object gipObject )
		{
			lock( m_lockGetImageObject )
			{
				GetImageParams getImageParams = gipObject as GetImageParams;
				bool succeeded = GetImage( getImageParams ) == 0;
				ExtendedDispatcher.Dispatcher.BeginInvoke( new GetImageParamsDelegate( this.OnGetImageFinished ), new object[] { getImageParams, succeeded } );
			}
		}

		private void NotifyStepped()
		{
			NotifyVideoPositionChangedIfRequired();
		}

		/// <summary>
		/// The last-notified position is updated even when the event is skipped off the UI thread.
		/// A later call at the same position therefore raises nothing.
		/// </summary>
		private void NotifyVideoPositionChangedIfRequired()
		{
			long composerPosition = this.ComposerPosition;
			if( composerPosition != m_lastNotifiedComposerPosition )
			{
				if( IsUIThread() )
				{
					this.raise_VideoPositionChanged( this, new VideoEventArgs() );
				}
				m_lastNotifiedComposerPosition = composerPosition;
			}
		}

		/// <summary>
		/// Uses the same compare-and-record rule as the position notification, applied to the
		/// transport state.
		/// </summary>
		private void NotifyTransportStateChangedIfRequired()
		{
			Renmevik.Component.Media.TransportState transportState = this.TransportState;
			if( transportState != m_lastNotifiedTransportState )
			{
				if( IsUIThread() )
				{
					this.raise_TransportStateChanged( this, new VideoEventArgs() );
				}
				m_lastNotifiedTransportState = transportState;
			}
		}

		/// <summary>
		/// During shutdown, errors do not produce transport-state notifications.
		/// </summary>
		private void DoError()
		{
			if( !m_isShuttingDown )
			{
				NotifyTransportStateChangedIfRequired();
			}
		}

		/// <summary>
		/// Finds the managed object that wraps the failing native pointer. Only video timeline
		/// objects are reported. The first path of the original source is used, and "(null)" is
		/// used when there is no path.
		/// </summary>
		private unsafe void DoTimelineObjectAllocationError( NativeVideoTimelineObjectWrapper nativeVideoTimelineObjectWrapper )
		{
			Renmevik.Component.MediaCore.ITimelineObject timelineObject = FindTimelineObject( nativeVideoTimelineObjectWrapper.m_nativeTimelineObject.op_Implicit() );
			if( timelineObject != null )
			{
				VideoTimelineObject videoTimelineObject = timelineObject as VideoTimelineObject;
				if( videoTimelineObject != null )
				{
					string mediaPath = "(null)";
					Renmevik.Component.Media.MediaPathList mediaPathList = videoTimelineObject.MediaDescriptor.GetMediaPath( Media.PreviewSource.Original );
					if( mediaPathList != null && mediaPathList.MediaCount > 0 )
					{
						mediaPath = mediaPathList.GetPath( 0 );
					}
					DoMediaFailed( mediaPath );
				}
			}
		}

		private void DoMediaFailed( string mediaPath )
		{
			if( !m_isDisplayingMessage )
			{
				Renmevik.Component.Media.VideoExceptionEventArgs args = new Renmevik.Component.Media.VideoExceptionEventArgs();
				Renmevik.Component.Media.MediaFailedErrorType errorType = Media.MediaFailedErrorType.CannotOpenFile;
				if( mediaPath.StartsWith( "http://" ) || mediaPath.StartsWith( "https://" ) )
				{
					errorType = Media.MediaFailedErrorType.CannotOpenUrl;
				}
				Renmevik.Component.Media.MediaFailedException exception = new Renmevik.Component.Media.MediaFailedException( errorType );
				exception.Url = mediaPath;
				args.ErrorException = exception;
				m_isDisplayingMessage = true;
				this.raise_MediaFailed( this, args );
				m_isDisplayingMessage = false;
			}
		}

		/// <summary>
		/// True only on the dispatcher's thread. The notification helpers use it to decide whether
		/// to raise events.
		/// </summary>
		[return: MarshalAs( UnmanagedType.U1 )]
		private bool IsUIThread()
		{
			return ExtendedDispatcher.Dispatcher.CheckAccess();
		}

		/// <summary>
		/// A change is passed on only when both the view and its container are non-null.
		/// UpdateCompositionContainer does nothing here unless a subclass overrides it.
		/// </summary>
		private void m_compositionView_CompositionContainerChanged( Renmevik.Component.Media.ICompositionView compositionView )
		{
			if( compositionView != null && compositionView.CompositionContainer != null )
			{
				UpdateCompositionContainer( compositionView );
			}
		}

		private void ViewBoxManager_ViewBoxChanged( Renmevik.Component.Media.IViewBoxManager viewBoxManager )
		{
			UpdateDestWindowRect();
		}

		/// <summary>
		/// Null until CreateTimelineObjectsOnUIThread runs. It is guarded by m_lockObject.
		/// </summary>
		private List< Renmevik.Component.MediaCore.ITimelineObject > m_timelineObjects;
		private long m_timelineDuration;

		/// <summary>
		/// long.MinValue and long.MaxValue mean an unset end; see IsPlayRangeValid and
		/// IsSteppingRangeValid.
		/// </summary>
		private long m_playRangeStart;
		private long m_playRangeEnd;
		private long m_steppingRangeStart;
		private long m_steppingRangeEnd;

		/// <summary>
		/// The last values actually compared for notification, which let the notify helpers skip
		/// repeats.
		/// </summary>
		private long m_lastNotifiedComposerPosition;
		private Renmevik.Component.Media.TransportState m_lastNotifiedTransportState;
		private long m_lastSectionBoundaryTestComposerPosition;

		private int m_layerIndex;
		private double m_playbackRate;
		private Renmevik.Component.Media.FrameRate m_compositionframeRate;

		protected DFCorePlayerInterop m_iop;

		protected Renmevik.Component.Media.ICompositionView m_compositionView;

		/// <summary>
		/// Negative means no pending seek; 0 or more overrides the native position in
		/// ComposerPosition.
		/// </summary>
		private long m_pendingVideoPosition;
		private bool m_forceFlagForPendingVideoPosition;
		private int m_pendingVideoStepCount;
		private long m_pendingPlayToPosition;
		private bool m_isPlayPending;

		/// <summary>
		/// Filled only on the UI thread by QueueGetImage and checked by AreGetImageRequestsQueued.
		/// </summary>
		private List< GetImageParams > m_pendingGetImageParamsList;

		private long m_composerPositionBeforeGetImage;
		private bool m_mustResetComposerPositionAfterAllImagesCreated;

		private bool m_playAfterStartup;
		private long m_playToPositionAfterStartup;
		private long m_positionAfterStartup;

		private Renmevik.Component.Media.TransportState m_lastPlayPauseState;

		private double m_volume;
		private bool m_isMute;

		private Renmevik.Component.MediaCore.IPlatformVideoCapabilities m_platformVideoCapabilities;
		private bool m_isShuttingDown;

		/// <summary>
		/// True only while MediaFailed handlers run inside DoMediaFailed.
		/// </summary>
		private bool m_isDisplayingMessage;

		private CorePlayerOperation m_currentOperation;

		private bool m_notifyPlayTo;

		/// <summary>
		/// Set when DoExecutePendingOperations has been posted but has not yet cleared it.
		/// </summary>
		private bool m_executePendingOperationsPending;

		private Renmevik.Component.MediaCore.IFillBufferCallback m_fillBufferCallback;

		private Renmevik.Model.Drawing.INode m_previewNode;

		private TimelineObjectCreationPhase m_timelineObjectCreationPhase;

		private bool m_hasForcedCorePlayerResourceAllocation;

		/// <summary>
		/// The document waiting for timeline-object creation. It is cleared once creation has run,
		/// which stops further scheduling from the TimelineObjects getter.
		/// </summary>
		private Renmevik.Model.Drawing.IDocument m_drawingDocumentForTimelineObjectsCreation;
		private Renmevik.Model.Drawing.IDocument m_drawingDocument;

		/// <summary>
		/// Non-null only between LockDocument and UnlockDocument. While set, it holds m_lockObject.
		/// </summary>
		private msclr.@lock m_lock;
		/// <summary>
		/// Guards the timeline-object list, the pending creation document and the fill-buffer
		/// callback, and is the lock held by LockDocument.
		/// </summary>
		private readonly object m_lockObject;
		private readonly object m_lockResetObject;
		/// <summary>
		/// Allows only one DoGetImageWork at a time.
		/// </summary>
		private readonly object m_lockGetImageObject;

		private unsafe Pimpl* m_pimpl;

		/// <summary>
		/// Backing delegates for the events above. They are changed only inside the synchronized
		/// accessors and are read once per raise.
		/// </summary>
		private Renmevik.Component.Media.SectionBoundaryCrossedHandler m_sectionBoundaryCrossed;
		private Renmevik.Component.Media.TimelineObjectChangedHandler m_timelineObjectChanged;
		private Renmevik.Component.Media.VideoElementFullscreenChangedHandler m_videoElementFullscreenChanged;
		private Renmevik.Component.Media.VideoEventHandler m_sectionCountChanged;
		private Renmevik.Component.Media.VideoEventHandler m_sectionDurationChanged;
		private Renmevik.Component.Media.VideoEventHandler m_currentSectionChanged;
		private Renmevik.Component.Media.VideoEventHandler m_currentSectorChanged;
		private Renmevik.Component.Media.VideoEventHandler m_volumeChanged;
		private Renmevik.Component.Media.VideoEventHandler m_preloadNextDocumentSuggested;
		private Renmevik.Component.Media.VideoEventHandler m_timelineChanged;
		private Renmevik.Component.Media.VideoEventHandler m_videoPositionChanged;
		private Renmevik.Component.Media.VideoEventHandler m_videoDurationChanged;
		private Renmevik.Component.Media.VideoEventHandler m_invalidVideoPositionRequested;
		private Renmevik.Component.Media.VideoEventHandler m_pendingVideoPositionReached;
		private Renmevik.Component.Media.VideoEventHandler m_playToVideoPositionReached;
		private Renmevik.Component.Media.VideoEventHandler m_sectionCueOutReached;
		private Renmevik.Component.Media.VideoEventHandler m_mediaReady;
		private Renmevik.Component.Media.VideoEventHandler m_mediaOpened;
		private Renmevik.Component.Media.VideoExceptionEventHandler m_mediaFailed;
		private Renmevik.Component.Media.VideoEventHandler m_transportStateChanged;
		private Renmevik.Component.Media.VideoEventHandler m_bufferingProgressChanged;
		private Renmevik.Component.Media.VideoEventHandler m_downloadProgressChanged;

		/// <summary>
		/// Owns the native handles used by the player. They are disposed in the reverse of the
		/// order they are declared in, so the core player goes last.
		/// </summary>
		protected partial class DFCorePlayerInterop : IDisposable
		{
			public readonly CorePlayerNative m_corePlayer;
			public readonly OwnedMediaManagerHandle m_mediaManager;
			public readonly TimelineEventConfigNative m_timelineEventConfig;
			public readonly SourceCacheHandle m_sourceCache;
			public readonly ContextNative m_context;
			public readonly BackBitmapNative m_backBitmap;

			public void ResetInterop()
			{
			}

			[HandleProcessCorruptedStateExceptions]
			protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
			{
				// Each step sits in the finally of the one before, so every handle is disposed
				// even if an earlier one throws. If several throw, the exception from the last
				// failing step replaces the earlier ones.
				if( disposing )
				{
					try
					{
						m_backBitmap.Dispose();
					}
					finally
					{
						try
						{
							m_context.Dispose();
						}
						finally
						{
							try
							{
								m_sourceCache.Dispose();
							}
							finally
							{
								try
								{
									m_timelineEventConfig.Dispose();
								}
								finally
								{
									try
									{
										m_mediaManager.Dispose();
									}
									finally
									{
										m_corePlayer.Dispose();
									}
								}
							}
						}
					}
				}
			}

			public void Dispose()
			{
				this.Dispose( true );
				GC.SuppressFinalize( this );
			}
		}
	}

}
