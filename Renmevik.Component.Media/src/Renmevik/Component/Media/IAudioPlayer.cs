using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Plays sound files.
    /// </summary>
    public interface IAudioPlayer : IDisposable
    {
        void Play(Uri audioUrl);

        event AudioEventHandler AudioPlayerStateChanged;
    }
}
