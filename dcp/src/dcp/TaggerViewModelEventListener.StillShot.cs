/*
 * The other half of TaggerViewModelEventListener: hands each still shot of the tagger view model on
 * to the native video player.
 */
using System;

namespace dcp
{
    internal partial class TaggerViewModelEventListener
    {
        public unsafe void OnStillShotTaken()
        {
            ManagedVideoPlayer* callback = m_callback;
            Module1.OnStillShotTaken(callback);
            GC.KeepAlive(this);
        }
    }
}
