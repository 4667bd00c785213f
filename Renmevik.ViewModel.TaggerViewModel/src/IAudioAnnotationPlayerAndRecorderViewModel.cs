/*
 * Declares a main view model that plays, records and deletes the audio comment of one annotatable
 * item. Playback and recording each pair start and stop methods with enabled, can-start, can-stop
 * and in-progress flags, plus position or duration values. The most recent failure is kept in
 * LastError, and a finished recording is announced through AudioRecordingFinished.
 */
using System;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Receives the view model that recorded and the annotatable item whose recording finished.
    /// </summary>
    public delegate void AudioRecordingFinishedHandler(IAudioAnnotationPlayerAndRecorderViewModel sender, IAnnotatableItem annotatableItem);

    public interface IAudioAnnotationPlayerAndRecorderViewModel : IMainViewModel
	{
		IAnnotatableItem AnnotatableItem { get; set; }

        #region Audio Player

        void StartPlay();
        void StopPlay();
        bool IsPlayingEnabled { get; }
        bool CanStartPlay { get; }
        bool CanStopPlay { get; }
        bool IsPlaying { get; }
        long PlayingPosition { get; }
        long PlayingDuration { get; }

        #endregion Audio Player

        #region Audio Recorder

        /// <summary>
        /// Start recording an audio comment
        /// </summary>
        void StartRecord();

        /// <summary>
        /// Stop recording an audio comment
        /// </summary>
        void StopRecord();

        bool IsRecordingEnabled { get; }
		bool CanStartRecord { get; }
		bool CanStopRecord { get; }
		bool IsRecording { get; }
		long RecordedDuration { get; }

		#endregion Audio Recorder

		#region Manual Annotatable ItemUpdate

		bool CanDelete { get; }
		void Delete();

		#endregion Manual Annotatable ItemUpdate

		System.Exception LastError { get; }

		#region Events

		event AudioRecordingFinishedHandler AudioRecordingFinished;

		#endregion Events
	}
}
