/*
 * Declares a disposable, property-notifying view model that records audio for an annotatable item
 * into an audio annotation node, through start and stop calls.
 */
using System;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using System.ComponentModel;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Receives the old and new recorder states together with an exception value, so a failure can
    /// be reported alongside the state transition.
    /// </summary>
    public delegate void AudioAnnotationRecordingStateChangedHandler(IAudioAnnotationRecordingViewModel audioAnnotationRecordingViewModel, Component.Media.RecorderState oldState, Component.Media.RecorderState newState, Exception error);

    public interface IAudioAnnotationRecordingViewModel : IViewModelBase, IDisposable, INotifyPropertyChanged
    {
        IAnnotatableItem AnnotatableItem { get; }
        IAudioAnnotationNode AudioAnnotationNode { get; }

        void StartRecording();
        void StopRecording();

        event AudioAnnotationRecordingStateChangedHandler RecordingStateChanged;
    }
}
