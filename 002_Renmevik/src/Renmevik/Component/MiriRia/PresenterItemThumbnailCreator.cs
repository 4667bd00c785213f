using Renmevik.Common;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Makes the thumbnail of a scene from the frame of its video, through its image creator.
	/// </summary>
	public class PresenterItemThumbnailCreator : DisposableObject, IPresenterItemThumbnailCreator
	{
		private readonly IImageCreator m_imageCreator;

		public PresenterItemThumbnailCreator( IImageCreator imageCreator )
		{
			m_imageCreator = imageCreator;
		}

		protected override void DisposeDerived()
		{
			m_imageCreator.Dispose();
		}
	}
}
