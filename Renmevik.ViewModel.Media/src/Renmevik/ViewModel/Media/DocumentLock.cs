using System;
using Renmevik.Component.Media;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Media
{
    /// <summary>
    /// Keeps the player from reading its drawings while they change: the lock is taken when made
    /// and given back when disposed. Without a player nothing is locked.
    /// </summary>
    public class DocumentLock : IDisposable
    {
        private IVideoPlayer m_videoPlayer;
        private readonly IObjectBase m_object;

        public DocumentLock(IVideoPlayerViewModel videoPlayerViewModel, IObjectBase obj)
        {
            m_object = obj;
            if (videoPlayerViewModel != null && videoPlayerViewModel.VideoPlayerInterfaceProvider != null)
            {
                m_videoPlayer = videoPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayer;
                m_videoPlayer.LockDocument(m_object);
            }
        }

        public void Dispose()
        {
            if (m_videoPlayer != null)
            {
                m_videoPlayer.UnlockDocument(m_object);
                m_videoPlayer = null;
            }
        }
    }
}
