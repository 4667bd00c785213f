/*
 * The constructors of the video and image timeline objects, and the native object they hold.
 */
using Renmevik.Component.MediaCore;

namespace Renmevik.Component.MiriRia
{
	public partial class VideoTimelineObject
	{
		public VideoTimelineObject( string id, IMediaDescriptor mediaDescriptor )
			: base( id )
		{
			m_mediaDescriptor = mediaDescriptor;
			m_nativeTimelineObject = new NativeTimelineObjectHandle();
		}

		internal unsafe df_MixerSourcePlugIn.ITimelineObject* NativeTimelineObject
		{
			get { return m_nativeTimelineObject.op_Implicit(); }
		}
	}

	public partial class ImageTimelineObject
	{
		public ImageTimelineObject( string id, string mediaPath )
			: base( id )
		{
			m_mediaPath = mediaPath;
			m_nativeTimelineObject = new NativeTimelineObjectHandle();
		}

		internal unsafe df_MixerSourcePlugIn.ITimelineObject* NativeTimelineObject
		{
			get { return m_nativeTimelineObject.op_Implicit(); }
		}
	}
}
