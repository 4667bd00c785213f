/*
 * Timeline object for previews that carries only an id and a media descriptor. It never has a
 * visual object, so VideoVisualObject always returns null. Disposal drops the descriptor
 * reference, after which MediaDescriptor returns null.
 */
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Class PreviewVideoTimelineObject.
	/// </summary>
	public class PreviewVideoTimelineObject : TimelineObjectBase, IVideoTimelineObject
	{
		//--------------------------------------------	PreviewVideoTimelineObject::public

		#region public

		public PreviewVideoTimelineObject( string id, MediaDescriptor mediaDescriptor )
			: base( id )
		{
			// Stored as given. A null descriptor is allowed.
			m_mediaDescriptor = mediaDescriptor;
		}
				
		#endregion public

		//--------------------------------------------	PreviewVideoTimelineObject::protected

		#region protected

		protected override void DisposeDerived()
		{
			// Clears only this object's reference. The descriptor itself is not disposed here.
			m_mediaDescriptor = null;
		}
		#endregion protected

		//--------------------------------------------	PreviewVideoTimelineObject::private

		#region private members

		public virtual IVideoVisualObject VideoVisualObject
		{
			get { return null; }
		}

		public virtual IMediaDescriptor MediaDescriptor
		{
			get { return m_mediaDescriptor; }
		}

		#region Attributes

		private IMediaDescriptor			m_mediaDescriptor;

		#endregion Attributes

		#endregion private
	}
}
