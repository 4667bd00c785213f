/*
 * Factory that shares one DFCorePlayer and one VideoComposer among everything it creates, using
 * reference counting. The first request creates each object and later requests call AddRef. When a
 * shared object reports through RefCountedObjectDisposed that it has been disposed, the handler
 * unsubscribes and clears the field, so the next request creates a fresh one. The debug mode and
 * video acceleration settings are stored for players created later and are also forwarded to any
 * live player.
 */
using System;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Class DFSoftwareBasicVideoComponentFactory.
	/// </summary>
	public partial class DFSoftwareBasicVideoComponentFactory : DisposableObject, IBasicVideoComponentFactory
	{
		protected DFCorePlayer							m_corePlayer;
		protected bool									m_enableDebugInfoMode						= false;
		/// <summary>
		/// Static, so one setting is shared by every factory instance and used by all players and
		/// converters created afterwards.
		/// </summary>
		protected static df_ChannelIO.VideoAccelerationOption m_videoAccelerationOption;
		protected readonly SourceCacheHandle			m_sourceCache;
		protected unsafe WindowHandle					*m_hWndParent;

		#region public methods

		virtual public IVideoComposer CreateVideoComposer( ICompositionView compositionView )
		{
			// The player must exist first, because the composition view is set on it and the
			// composer is built over it. Every call sets the view on the shared player, so the
			// view from the latest caller replaces any earlier one. Each call takes one reference
			// on both the player and the composer.
			CreateCorePlayerOrAddRefCount();
			m_corePlayer.SetCompositionView(compositionView);
			CreateVideoComposerOrAddRefCount();
			return m_videoComposer;
		}

		public virtual IVideoPlayerInterfaceProvider CreateVideoDocumentPlayer( ICompositionView compositionView )
		{
			// Each document player wraps a composer reference obtained through
			// CreateVideoComposer, so it counts toward the composer's reference count.
			return new VideoDocumentPlayer( CreateVideoComposer( compositionView ), compositionView );
		}

		virtual public IAudioPlayer CreateAudioPlayer( ICompositionView compositionView )
		{
			return new AudioPlayer( compositionView );
		}

		public DFCorePlayer GetNativePlayer()
		{
			return m_corePlayer;
		}

		public void ReleaseFactoryResources()
		{
		}

		public sealed override void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		#endregion public

		#region Factory methods

		public void EnableDebugInfoMode( bool enable )
		{
			m_enableDebugInfoMode = enable;
			// The field is read once into a local because the disposal handler can set
			// m_corePlayer to null. This way the null check and the call use the same reference.
			DFCorePlayer player = m_corePlayer;
			if ( player != null ) 
				player.EnableDebugInfoMode( enable );
		}

		public void SetVideoAccelerationOption( int videoAccelerationOption )
		{
			// The int is cast to the enum without a range check, so values outside its defined
			// members pass through unchanged.
			m_videoAccelerationOption = (df_ChannelIO.VideoAccelerationOption) videoAccelerationOption;
			DFCorePlayer player = m_corePlayer;
			if ( player != null ) 
				player.SetVideoAccelerationOption( m_videoAccelerationOption );
		}

		#endregion Factory methods

		protected override unsafe void DisposeDerived()
		{
			m_sourceCache.op_Assign( null );
		}

		/// <summary>
		/// Order of cleanup: the release hook, then base.Dispose, then the source cache handle.
		/// Each step runs in a finally block, so the cache is disposed even if an earlier step
		/// throws.
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
			if ( disposing )
			{
				try
				{
					ReleaseFactoryResources();
				}
				finally
				{
					try
					{
						base.Dispose();
					}
					finally
					{
						m_sourceCache.Dispose();
					}
				}
			}
		}

		protected unsafe void CreateCorePlayerOrAddRefCount()
		{
			if ( m_corePlayer == null )
			{
				// A new player takes the current source cache and the stored debug and
				// acceleration settings. The first request does not call AddRef, so creation
				// itself stands for the first reference.
				m_corePlayer = new DFCorePlayer( m_sourceCache.op_Implicit(), m_enableDebugInfoMode, m_videoAccelerationOption );
				m_corePlayer.RefCountedObjectDisposed += m_corePlayer_RefCountedObjectDisposed;
			}
			else
			{
				m_corePlayer.AddRef();
			}
		}

		#region Event Implementations

		void m_corePlayer_RefCountedObjectDisposed( IRefCountedDisposable obj )
		{
			DFCorePlayer corePlayer = obj as DFCorePlayer;
			// Throws if the disposed object is not the player currently held, and leaves the field
			// untouched in that case.
			if ( corePlayer != m_corePlayer )
				throw new MediaComponentException( "DFSoftwareBasicVideoComponentFactory::m_corePlayer_RefCountedObjectDisposed: corePlayer != m_corePlayer" );
			
			m_corePlayer.RefCountedObjectDisposed -= m_corePlayer_RefCountedObjectDisposed;
			// After the field is cleared, the next request creates a new player.
			m_corePlayer = null;
		}

		void m_videoComposer_RefCountedObjectDisposed( IRefCountedDisposable obj )
		{
			VideoComposer videoComposer = obj as VideoComposer;

			// Same guard as for the player: a mismatch throws before any state changes.
			if ( videoComposer != m_videoComposer )
				throw new MediaComponentException( "DFSoftwareBasicVideoComponentFactory::m_videoComposer_RefCountedObjectDisposed: videoComposer != m_videoComposer" );

			m_videoComposer.RefCountedObjectDisposed -= m_videoComposer_RefCountedObjectDisposed;
			m_videoComposer = null;
		}

		#endregion Event Implementations

		/// <summary>
		/// Requires m_corePlayer to be non-null, which is why CreateVideoComposer calls
		/// CreateCorePlayerOrAddRefCount first.
		/// </summary>
		protected void CreateVideoComposerOrAddRefCount()
		{
			if ( m_videoComposer == null )
			{
				m_videoComposer = new VideoComposer( m_corePlayer );
				m_videoComposer.RefCountedObjectDisposed += m_videoComposer_RefCountedObjectDisposed;
			}
			else
			{
				m_videoComposer.AddRef();
			}
		}

		private VideoComposer							m_videoComposer;
	}
}
