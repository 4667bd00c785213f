using System;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Makes the thumbnail of a scene from the frame of its video at the descriptor's position,
	/// and gives it to the scene. Throws MediaComponentException when no image could be made.
	/// </summary>
	public class PresenterItemThumbnailCreator : DisposableObject, IPresenterItemThumbnailCreator
	{
		private readonly IImageCreator m_imageCreator;

		public PresenterItemThumbnailCreator( IImageCreator imageCreator )
		{
			m_imageCreator = imageCreator;
		}

		public void CreateThumbnail( IPresenterItemScene scene, ThumbnailDescriptor thumbnailDescriptor )
		{
			MediaProperties mediaProperties = scene.MediaProperties;
			VideoOrientationEnum orientation = VideoOrientation.GetVideoOrientationFromTransformedSize( mediaProperties.Width, mediaProperties.Height );
			if ( !m_imageCreator.CreateFileImage( new Uri( scene.MediaPath ), new FrameRate( mediaProperties ), orientation, thumbnailDescriptor ) )
			{
				throw new MediaComponentException( "PresenterItemThumbnailCreator::CreateThumbnail: no image of " + scene.MediaPath );
			}
			scene.SetThumbnail( thumbnailDescriptor.DestPath );
		}

		protected override void DisposeDerived()
		{
			m_imageCreator.Dispose();
		}
	}
}
