using System;
using Renmevik.Component.Media;

namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// Converts Source into Target with an encoding profile. Resume starts it, or starts it again
    /// after a suspension, a cancellation or a failure.
    /// </summary>
    public interface IMediaConversionJob
    {
        MediaType MediaType { get; }

        Uri Source { get; set; }

        Uri Target { get; set; }

        IEncodingProfile EncodingProfile { get; set; }

        string DisplayName { get; set; }

        string Description { get; set; }

        ConversionJobState State { get; }

        Exception Error { get; }

        MediaProgress Progress { get; }

        void Resume();

        void Suspend();

        void Cancel();

        event ConversionJobCompletedHandler ConversionJobCompleted;

        event ConversionJobFailedHandler ConversionJobFailed;

        event ConversionJobModifiedHandler ConversionJobModified;
    }
}
