using Renmevik.Common;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// The composition shared by a factory's document players, over the shared player. Each
	/// reference on it goes with one on the player (see CreateVideoComposer), so each Dispose drops
	/// one of each.
	/// </summary>
	public class VideoComposer : RefCountedDisposableObject, IVideoComposer
	{
		private readonly DFCorePlayer m_corePlayer;

		public VideoComposer( DFCorePlayer corePlayer )
		{
			m_corePlayer = corePlayer;
		}

		public DFCorePlayer CorePlayer
		{
			get { return m_corePlayer; }
		}

		public override void Dispose()
		{
			m_corePlayer.Dispose();
			base.Dispose();
		}
	}
}
