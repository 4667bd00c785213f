/*
 * Extends the basic factory with image composers, thumbnail creators, image and video converters,
 * media property retrievers and image creators. Apart from the image composer, every product is a
 * new instance. The image composer is the shared core player itself. The video converter uses the
 * volume and the debug and acceleration settings in force at the moment it is created.
 */
using System;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Class DFSoftwareVideoComponentFactory.
	/// </summary>
	public class DFSoftwareVideoComponentFactory : DFSoftwareBasicVideoComponentFactory, IVideoComponentFactory
	{
		//--------------------------------------------	DFSoftwareVideoComponentFactory::public

		#region public

		public DFSoftwareVideoComponentFactory( IComponentLogger logger )
			: base ( logger )
		{			
		}

		public DFSoftwareVideoComponentFactory( ValueType sourceCache, long hWndParent )
			: base( sourceCache, hWndParent )
		{
			// Sets the converter volume to 1.0, the same value as the field default.
			m_audioVolume = 1.0f;
		}
				
		#endregion public

		//--------------------------------------------	DFSoftwareVideoComponentFactory::private

		#region private members

		public virtual IImageComposer CreateImageComposer()
		{
			// Returns the shared player and takes a reference on it, just as a composer request
			// does.
			CreateCorePlayerOrAddRefCount();
			return m_corePlayer;
		}

		public virtual IPresenterItemThumbnailCreator CreatePresenterItemThumbnailCreator()
		{
			// Each thumbnail creator gets its own new image creator.
			return new PresenterItemThumbnailCreator( CreateImageCreator() );
		}

		public virtual IImageConverter CreateImageConverter()
		{
			return new Impl.ImageConverter();
		}

		public virtual unsafe IVideoConverter CreateVideoConverter()
		{
			// The volume is read now, so a later SetVideoConverterAudioVolume call affects only
			// converters created after it.
			IVideoConverter mediaSDKConverter = new Impl.VideoConverter( m_audioVolume, m_enableDebugInfoMode, m_videoAccelerationOption );
			// The DFCore renderer uses the shared source cache, the parent window handle and the
			// debug setting.
			IVideoConverter coreConverter = new DFCoreFileRenderer( m_sourceCache.op_Implicit(), m_hWndParent, m_enableDebugInfoMode );

			// Create a converter capable of asking a first converter (the MediaSDK one)
			// if it accepts a setting and if not of trying another one (the DFCore one)
			return new UniversalVideoConverter( mediaSDKConverter, mediaSDKConverter, mediaSDKConverter, coreConverter );
		}

		public virtual IMediaPropertiesRetriever CreateMediaPropertiesRetriever()
		{
			return new Impl.MediaPropertiesExtractor();
		}

		public virtual IImageCreator CreateImageCreator()
		{
			return new ImageCreator();
		}

		#endregion private

		public void SetVideoConverterAudioVolume( float volume )
		{
			// Only converters created after this call pick up the new volume.
			m_audioVolume = volume;
		}

		private float									m_audioVolume = 1.0f;
	}

}
