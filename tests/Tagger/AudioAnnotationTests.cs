using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microphone;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.Tests.LocalLibrary;
using Renmevik.Tests.Media;
using Renmevik.ViewModel.Media;
using Renmevik.ViewModel.Tagger;
using Xunit;
using static Renmevik.Tests.Tagger.TaggerSupport;

namespace Renmevik.Tests.Tagger
{
    /// <summary>
    /// G3: the audio comment of a segment recorded, played and deleted through the tagger's
    /// player and recorder, and an audio annotation node following its recording. The microphone
    /// is the stand-in (stubs/Microphone), which writes a silent audio file of the recorded length.
    /// </summary>
    [Collection("LocalLibrary")]
    public class AudioAnnotationTests
    {
        private readonly IPresenterItemSegment m_segment;
        private readonly MicrophoneCaptureComponentFactory m_microphone = new MicrophoneCaptureComponentFactory();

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
            Thread.Sleep(500);
            audio.StopRecord();

            Assert.Equal(new object[] { m_segment }, finished);
            Assert.Null(audio.LastError);
            Assert.Equal(1, m_segment.AudioCommentList.Count);
            string recorded = m_segment.PresenterContext.MediaManager.GetAbsoluteUri(m_segment.AudioCommentList[0].AudioURL).LocalPath;
            using (IMediaPropertiesRetriever retriever = Factory.CreateMediaPropertiesRetriever())
            {
                Assert.InRange(retriever.GetMediaProperties(recorded).Duration, MediaFiles.Seconds(0.45), audio.RecordedDuration + MediaFiles.Seconds(0.1));
            }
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
            Directory.Delete(m_segment.ParentScene.MediaRootDir, true);
            AudioAnnotationPlayerAndRecorderViewModel audio = new AudioAnnotationPlayerAndRecorderViewModel(Factory, m_microphone, new CompositionView());
            audio.AnnotatableItem = m_segment;

            audio.StartRecord();
            audio.StopRecord();

            Assert.Equal(0, m_segment.AudioCommentList.Count);
            Assert.Equal(MediaRecorderErrorType.DestinationCanNotBeCreated, ((MediaRecorderException)audio.LastError).ErrorType);
            audio.Dispose();
        }

        [Fact]
        public void ARecordingThatCannotStartReportsItsError()
        {
            AudioAnnotationPlayerAndRecorderViewModel audio = new AudioAnnotationPlayerAndRecorderViewModel(Factory, new CaptureComponentFactory(), new CompositionView());
            audio.AnnotatableItem = m_segment;
            List<object> finished = new List<object>();
            audio.AudioRecordingFinished += (sender, item) => finished.Add(item);

            audio.StartRecord();

            Assert.Equal(new object[] { m_segment }, finished);
            Assert.IsType<NotImplementedException>(audio.LastError);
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
            AudioAnnotationRecordingViewModel refused = new AudioAnnotationRecordingViewModel(new AudioAnnotationRecorderViewModel(new CaptureComponentFactory()), m_segment, new AudioAnnotationNode());
            Exception error = null;
            refused.RecordingStateChanged += (sender, oldState, newState, e) => error = e;
            refused.StartRecording();
            Assert.IsType<NotImplementedException>(error);
        }
    }
}
