/*
 * Pairs an image timeline object with a visual id that is handed to VisualObjectBase, and exposes
 * it unchanged. Invalidate and DisposeDerived do nothing, so this class never disposes the wrapped
 * timeline object.
 */
using Renmevik.Component.MediaCore;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Class ImageVisualObject.
	/// </summary>
	public class ImageVisualObject	: VisualObjectBase, IImageVisualObject, IImageVisualObjectInternal
	{
		//--------------------------------------------	ImageVisualObject::public

		#region public

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageVisualObject" /> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="imageTimelineObject">The image timeline object.</param>
		public ImageVisualObject( string id, IImageTimelineObject imageTimelineObject )
			:	base( id )
		{			
			// Stored as given, without a null check. The property returns exactly this reference.
			m_imageTimelineObject = imageTimelineObject;
		}

		public override void Invalidate()
		{
		}

		#endregion public

		//--------------------------------------------	ImageVisualObject::protected

		#region protected

		protected override void DisposeDerived()
		{
		}

		#endregion protected

		//--------------------------------------------	ImageVisualObject::private

		#region private members

		public virtual IImageTimelineObject ImageTimelineObject
		{
			get
			{
				return m_imageTimelineObject;
			}
		}

		#region Attributes

		private IImageTimelineObject m_imageTimelineObject;

		#endregion Attributes

		#endregion private
	}
}
