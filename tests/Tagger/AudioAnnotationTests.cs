using System;
using System.Collections.Generic;
using System.IO;
using Renmevik.Component.Media;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.Tests.LocalLibrary;
using Renmevik.ViewModel.Media;
using Renmevik.ViewModel.Tagger;
using Xunit;
using static Renmevik.Tests.Tagger.TaggerSupport;

namespace Renmevik.Tests.Tagger
{
    /// <summary>
    /// G3: the audio comment of a segment recorded, played and deleted through the tagger's
    /// player and recorder, and an audio annotation node following its recording. The microphone
    /// is a recorder of the tests that writes a few bytes when stopped (or fails as asked).
    /// </summary>
    [Collection("LocalLibrary")]
    public class AudioAnnotationTests
    {
        private readonly IPresenterItemSegment m_segment;
        private readonly Microphone m_microphone = new Microphone();

        public AudioAnnotationTests(LocalLibraryFixture library)
        {
            IPresenterItemMatch match = library.Factory.CreateSingleSceneDocument();
            m_segment = library.Factory.CreateSegment(match.SceneList[0], 0, 10000000, "Save");
        }

        [Fact]
        public void G3_ARecordedCommentIsKeptPlayedAndDeleted()
        {
            AudioAnnotationPlayerAndRecorderViewModel audio = new AudioAnnotationPlayerAndRecorderViewModel(Factory, m_microphone, new CompositionView());
            audio.Activate(true);
            audio.AnnotatableItem = m_segment;
            List<object> finished = new List<object>();
            audio.AudioRecordingFinished += (sender, item) => finished.Add(item);

            Assert.True(audio.CanStartRecord && !audio.IsPlayingEnabled);
            audio.StartRecord();
            Assert.True(audio.IsRecording && audio.CanStopRecord);
            audio.StopRecord();

            Assert.Equal(new object[] { m_segment }, finished);
            Assert.Null(audio.LastError);
            Assert.Equal(1, m_segment.AudioCommentList.Count);
            Assert.True(File.Exists(m_segment.PresenterContext.MediaManager.GetAbsoluteUri(m_segment.AudioCommentList[0].AudioURL).LocalPath));
            Assert.False(audio.CanStartRecord);

            audio.StartPlay();
            Assert.True(audio.IsPlaying && audio.CanStopPlay);
            audio.StopPlay();
            Assert.False(audio.IsPlaying);

            Assert.True(audio.CanDelete);
            audio.Delete();
            Assert.Equal(0, m_segment.AudioCommentList.Count);
            Assert.True(audio.CanStartRecord);
            audio.Dispose();
        }

        [Fact]
        public void AFailedRecordingLeavesNoCommentAndReportsItsError()
        {
            m_microphone.Failure = MediaRecorderErrorType.DestinationCanNotBeCreated;
            AudioAnnotationPlayerAndRecorderViewModel audio = new AudioAnnotationPlayerAndRecorderViewModel(Factory, m_microphone, new CompositionView());
            audio.AnnotatableItem = m_segment;

            audio.StartRecord();
            audio.StopRecord();

            Assert.Equal(0, m_segment.AudioCommentList.Count);
            Assert.Equal(MediaRecorderErrorType.DestinationCanNotBeCreated, ((MediaRecorderException)audio.LastError).ErrorType);
            audio.Dispose();
        }

        [Fact]
        public void AnAnnotationNodeShowsItsRecordingAndThenPlaysTheComment()
        {
            AudioAnnotationNode node = new AudioAnnotationNode();
            AudioAnnotationRecordingViewModel recording = new AudioAnnotationRecordingViewModel(new AudioAnnotationRecorderViewModel(m_microphone), m_segment, node);
            List<string> states = new List<string>();
            recording.RecordingStateChanged += (sender, oldState, newState, error) => states.Add(oldState + ">" + newState);

            recording.StartRecording();
            Assert.Equal(AudioAnnotationNodeState.Recording, node.State);
            recording.StopRecording();

            Assert.Equal(new[] { "Idle>Started", "Started>Idle" }, states);
            Assert.Equal(AudioAnnotationNodeState.Stopped, node.State);
            Assert.True(File.Exists(node.AudioUrl.LocalPath));

            recording.Dispose();
            AudioAnnotationRecordingViewModel refused = new AudioAnnotationRecordingViewModel(new AudioAnnotationRecorderViewModel(new Microphone { CannotRecord = true }), m_segment, new AudioAnnotationNode());
            Exception error = null;
            refused.RecordingStateChanged += (sender, oldState, newState, e) => error = e;
            refused.StartRecording();
            Assert.IsType<NotSupportedException>(error);
        }

        /// <summary>
        /// The capture side of the tests: a recorder that writes its file when stopped.
        /// </summary>
        private class Microphone : ICaptureComponentFactory, IAudioAnnotationRecorder
        {
            private Uri m_destination;

            public MediaRecorderErrorType? Failure { get; set; }

            public bool CannotRecord { get; set; }

            public RecorderState State { get; private set; }

            public long RecordedDuration
            {
                get { return State == RecorderState.Idle ? 0 : 10000000; }
            }

            public event RecorderStateChangedHandler StateChanged;

            public IAudioAnnotationRecorder CreateAudioAnnotationRecorder(ICaptureDocument captureDocument)
            {
                if (CannotRecord)
                {
                    throw new NotSupportedException("no microphone");
                }
                return this;
            }

            public void Start(Uri destination)
            {
                m_destination = destination;
                SetState(RecorderState.Started, null);
            }

            public void Stop()
            {
                if (Failure.HasValue)
                {
                    SetState(RecorderState.Idle, new MediaRecorderException(Failure.Value));
                    return;
                }
                File.WriteAllBytes(m_destination.LocalPath, new byte[] { 1, 2, 3 });
                SetState(RecorderState.Idle, null);
            }

            private void SetState(RecorderState state, Exception error)
            {
                RecorderState oldState = State;
                State = state;
                StateChanged?.Invoke(this, oldState, state, error);
            }

            public void Dispose()
            {
            }

            public ISceneRecorder CreateSceneRecorder(ICaptureDocument captureDocument)
            {
                throw new NotSupportedException();
            }

            public ICaptureDeviceEnumerator CreateCaptureDeviceEnumerator(CaptureDeviceEnumeratorKindEnum kind)
            {
                throw new NotSupportedException();
            }

            public IEncodingProfileEnumerator CreateCaptureEncodingProfileEnumerator()
            {
                throw new NotSupportedException();
            }

            public IDataSourceRecorder CreateDataSourceRecorder()
            {
                throw new NotSupportedException();
            }
        }
    }
}
