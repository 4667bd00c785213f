/*
 * Video and image timeline objects that pair managed data with a native timeline object held in a
 * NativeTimelineObjectHandle. SetNativeTimelineObject stores a pointer into the handle.
 * DisposeDerived clears the managed fields and assigns null into the handle. Dispose(true) runs
 * the release hook, then the base Dispose, and finally disposes the handle. Each step sits in a
 * finally block, so the handle is disposed even if an earlier step throws.
 */
using System;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Class VideoTimelineObject.
	/// Video timeline object holding its native counterpart
	/// </summary>
	public partial class VideoTimelineObject : TimelineObjectBase, IVideoTimelineObject, ITimelineObjectInternal
	{
		//--------------------------------------------	VideoTimelineObject::public

		#region public

		public virtual unsafe int SetNativeTimelineObject( df_MixerSourcePlugIn.ITimelineObject *pTimelineObject )
		{
			// Replaces the pointer held by the handle and always returns 0.
			m_nativeTimelineObject.op_Assign( pTimelineObject );
			return 0;
		}

		public void ReleaseVideoManagedResources()
		{
		}

		/// <summary>
		/// Sealed, so derived classes extend disposal through Dispose(bool). The finalizer is
		/// suppressed because all cleanup runs here.
		/// </summary>
		public sealed override void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		#endregion public

		//--------------------------------------------	VideoTimelineObject::protected

		#region protected

		protected override unsafe void DisposeDerived()
		{
			m_mediaDescriptor = null;
			// Clearing the handle's pointer here is separate from disposing the handle itself,
			// which happens last in Dispose(bool).
			m_nativeTimelineObject.op_Assign( null );
		}

		protected virtual void Dispose( bool disposing )
		{
			if ( disposing )
			{
				try
				{
					ReleaseVideoManagedResources();
				}
				finally
				{
					// The nested try makes sure the handle is disposed even when base.Dispose
					// throws.
					try
					{
						base.Dispose();
					}
					finally
					{
						m_nativeTimelineObject.Dispose();
					}
				}
			}
		}

		#endregion protected

		//--------------------------------------------	VideoTimelineObject::private

		#region private members

		public virtual IVideoVisualObject VideoVisualObject
		{
			// Always null. This class never exposes a visual object.
			get { return null; }
		}

		public virtual IMediaDescriptor MediaDescriptor
		{
			get { return m_mediaDescriptor; }
		}

		#region Attributes

		private IMediaDescriptor						m_mediaDescriptor;
		/// <summary>
		/// The field is readonly, but the handle's contents change through op_Assign.
		/// </summary>
		private readonly NativeTimelineObjectHandle		m_nativeTimelineObject;

		#endregion Attributes

		#endregion private
	}

	/// <summary>
	/// Class ImageTimelineObject.
	/// Image timeline object holding its native counterpart
	/// </summary>
	public partial class ImageTimelineObject : TimelineObjectBase, IImageTimelineObject, ITimelineObjectInternal
	{
		//--------------------------------------------	ImageTimelineObject::public

		#region public

		public virtual unsafe int SetNativeTimelineObject( df_MixerSourcePlugIn.ITimelineObject *pTimelineObject )
		{
			// Same contract as the video version: it stores the pointer and returns 0.
			m_nativeTimelineObject.op_Assign( pTimelineObject );
			return 0;
		}

		public void ReleaseImageManagedResources()
		{
		}

		public sealed override void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		#endregion public

		//--------------------------------------------	ImageTimelineObject::protected

		#region protected

		protected override unsafe void DisposeDerived()
		{
			m_mediaPath = null;
			m_nativeTimelineObject.op_Assign( null );
		}

		/// <summary>
		/// Same order as the video version: the release hook, then base.Dispose, then the handle.
		/// Each step is guarded by finally.
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
			if ( disposing )
			{
				try
				{
					ReleaseImageManagedResources();
				}
				finally
				{
					try
					{
						base.Dispose();
					}
					finally
					{
						m_nativeTimelineObject.Dispose();
					}
				}
			}
		}

		#endregion protected

		//--------------------------------------------	ImageTimelineObject::private

		#region private members

		public virtual IImageVisualObject ImageVisualObject
		{
			get { return null; }
		}

		public virtual string MediaPath
		{
			get { return m_mediaPath; }
		}

		#region Attributes

		private string									m_mediaPath;
		private readonly NativeTimelineObjectHandle		m_nativeTimelineObject;

		#endregion Attributes

		#endregion private
	}
}
