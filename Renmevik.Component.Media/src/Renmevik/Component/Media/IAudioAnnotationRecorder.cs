using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Records an audio comment to a file.
    /// </summary>
    public interface IAudioAnnotationRecorder : IDisposable
    {
        RecorderState State { get; }

        long RecordedDuration { get; }

        void Start(Uri destination);

        void Stop();

        event RecorderStateChangedHandler StateChanged;
    }
}
