using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Plays sound files.
    /// </summary>
    public interface IAudioPlayer : IDisposable
    {
        void Preload(Uri audioUrl);

        void Play(Uri audioUrl);

        void Stop();

        long Position { get; }

        long Duration { get; }

        event AudioEventHandler MediaEnded;

        event AudioEventHandler AudioPlayerStateChanged;
    }
}
