/*
 * Timeline object for previews that holds an id and an image path, with no visual object, so
 * ImageVisualObject always returns null. The path can be changed afterwards, and disposal sets it
 * to null.
 */
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Class PreviewImageTimelineObject.
	/// </summary>
	public class PreviewImageTimelineObject : TimelineObjectBase, IImageTimelineObject
	{
		//--------------------------------------------	PreviewImageTimelineObject::public

		#region public

		public PreviewImageTimelineObject( string id, string path )
			:	base( id )
		{
			m_mediaPath = path;
		}
				
		#endregion public

		//--------------------------------------------	PreviewImageTimelineObject::protected

		#region protected

		protected override void DisposeDerived()
		{
			m_mediaPath = null;
		}
		#endregion protected

		//--------------------------------------------	PreviewImageTimelineObject::private

		#region private members

		public virtual IImageVisualObject ImageVisualObject
		{
			get { return null; }
		}


		public virtual string MediaPath
		{
			get { return m_mediaPath; }
			// String != compares contents, so assigning an equal path leaves the field untouched.
			set { if ( value != m_mediaPath ) m_mediaPath = value; }
		}

		#region Attributes

		private string		m_mediaPath;

		#endregion Attributes

		#endregion private
	}
}
