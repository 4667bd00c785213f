/*
 * Pairs a video timeline object with a visual id that is handed to VisualObjectBase. It exposes
 * that timeline object and the orientation from its media descriptor. Invalidate and
 * DisposeDerived do nothing, so this class never disposes the timeline object it wraps.
 */
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Class VideoVisualObject.
	/// </summary>
	public class VideoVisualObject	: VisualObjectBase, IVideoVisualObject, IVideoVisualObjectInternal
	{
		//--------------------------------------------	VideoVisualObject::public

		#region public

		/// <summary>
		/// Initializes a new instance of the <see cref="VideoVisualObject" /> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="videoTimelineObject">The video timeline object.</param>
		public VideoVisualObject( string id, IVideoTimelineObject videoTimelineObject )
			:	base( id )
		{			
			// Stored as given. It may be null, and the orientation property allows for that.
			m_videoTimelineObject = videoTimelineObject;
		}

		public override void Invalidate()
		{
		}

		#endregion public

		//--------------------------------------------	VideoVisualObject::protected

		#region protected

		protected override void DisposeDerived()
		{
		}

		#endregion protected

		//--------------------------------------------	VideoVisualObject::private

		#region private members

		public virtual VideoOrientationEnum VideoOrientation
		{
			get
			{
				// Falls back to Unknown when either the timeline object or its media descriptor is
				// null.
				if ( m_videoTimelineObject != null && m_videoTimelineObject.MediaDescriptor != null )
					return m_videoTimelineObject.MediaDescriptor.VideoOrientation;
				return VideoOrientationEnum.Unknown;
			}
		}

		public virtual IVideoTimelineObject VideoTimelineObject
		{
			get
			{
				return m_videoTimelineObject;
			}
		}

		#region Attributes

		private IVideoTimelineObject	m_videoTimelineObject;

		#endregion Attributes

		#endregion private
	}
}
