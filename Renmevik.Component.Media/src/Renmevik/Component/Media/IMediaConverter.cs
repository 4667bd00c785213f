using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Converts a conversion document into a media file in the background, reporting its state
    /// and progress.
    /// </summary>
    public interface IMediaConverter : IDisposable
    {
        void Start(IConversionDocument conversionDocument);

        void Cancel();

        void Reset();

        MediaConverterState State { get; }

        Exception Error { get; }

        MediaProgress Progress { get; }

        event MediaConverterStateChangedHandler StateChanged;

        event MediaConverterProgressChangedHandler ProgressChanged;
    }
}
