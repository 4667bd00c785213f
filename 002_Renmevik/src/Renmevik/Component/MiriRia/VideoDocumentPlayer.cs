using System;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// A document player: the view it shows in, over a reference on the shared composer, which
	/// Dispose gives back.
	/// </summary>
	public class VideoDocumentPlayer : IVideoPlayerInterfaceProvider
	{
		private IVideoComposer m_videoComposer;
		private readonly ICompositionView m_compositionView;

		public VideoDocumentPlayer( IVideoComposer videoComposer, ICompositionView compositionView )
		{
			m_videoComposer = videoComposer;
			m_compositionView = compositionView;
		}

		public void Dispose()
		{
			if ( m_videoComposer != null )
			{
				m_videoComposer.Dispose();
				m_videoComposer = null;
			}
		}
	}
}
