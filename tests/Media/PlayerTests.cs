using System;
using System.Collections.Generic;
using System.Threading;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Component.MiriRia;
using Renmevik.Model.Drawing;
using Xunit;

namespace Renmevik.Tests.Media
{
    /// <summary>
    /// M5: the shared player's transport, positions, ranges and events on the engine stand-in.
    /// </summary>
    public class PlayerTests : IDisposable
    {
        private readonly DFSoftwareVideoComponentFactory m_factory = new DFSoftwareVideoComponentFactory(null);
        private readonly IVideoComposer m_composer;
        private readonly DFCorePlayer m_player;
        private readonly List<string> m_events = new List<string>();

        public PlayerTests()
        {
            m_composer = m_factory.CreateVideoComposer(new CompositionView());
            m_player = ((VideoComposer)m_composer).CorePlayer;
            m_player.TransportStateChanged += (sender, e) => m_events.Add("TransportStateChanged");
            m_player.VideoPositionChanged += (sender, e) => m_events.Add("VideoPositionChanged");
            m_player.InvalidVideoPositionRequested += (sender, e) => m_events.Add("InvalidVideoPositionRequested");
            m_player.VolumeChanged += (sender, e) => m_events.Add("VolumeChanged");
        }

        public void Dispose()
        {
            m_composer.Dispose();
            m_factory.Dispose();
        }

        internal static Document Video(long start, long end, string path = null)
        {
            Document document = new Document();
            document.AddChild(new VideoNode(new MediaDescriptor(path ?? MediaFiles.Video, VideoOrientationEnum.Normal)) { Start = start, End = end });
            return document;
        }

        [Fact]
        public void Play_is_offered_when_stopped_and_pause_when_playing()
        {
            MediaFiles.OnUiThread(() =>
            {
                Assert.False(m_player.IsReady);
                m_player.SetDrawingDocument(Video(0L, MediaFiles.Seconds(2.0)));

                Assert.True(m_player.IsReady);
                Assert.Equal(MediaFiles.Seconds(2.0), m_player.VideoDuration);
                Assert.Equal(TransportState.Stopped, m_player.TransportState);
                Assert.True(m_player.CanPlay && m_player.CanStop && m_player.CanStepFrames(1));
                Assert.False(m_player.CanPause);

                m_player.Play();
                Assert.Equal(TransportState.PLAYING, m_player.TransportState);
                Assert.True(m_player.CanPause);
                Assert.False(m_player.CanPlay);
                Assert.Equal(TransportState.Playing, m_player.LastPlayPauseState);

                m_player.Pause();
                Assert.Equal(TransportState.Stopped, m_player.TransportState);
                Assert.Equal(TransportState.Stopped, m_player.LastPlayPauseState);
                Assert.Equal(new[] { "TransportStateChanged", "TransportStateChanged", "TransportStateChanged" }, m_events.FindAll(e => e == "TransportStateChanged"));
            });
        }

        [Fact]
        public void A_position_inside_the_timeline_is_taken_and_one_outside_refused()
        {
            MediaFiles.OnUiThread(() =>
            {
                m_player.SetDrawingDocument(Video(0L, MediaFiles.Seconds(2.0)));
                m_events.Clear();

                Assert.True(m_player.SetVideoPosition(MediaFiles.Seconds(1.0), SetPositionPlayMode.Pause, PositioningMode.Relative, VideoPositionRoundingMode.GotoFrameFloor));
                Assert.Equal(MediaFiles.Seconds(1.0), m_player.ComposerPosition);
                Assert.Equal(new[] { "VideoPositionChanged" }, m_events);

                Assert.False(m_player.SetVideoPosition(MediaFiles.Seconds(3.0), SetPositionPlayMode.NoChange, PositioningMode.Relative, VideoPositionRoundingMode.ROUND_DOWN));
                Assert.Equal(MediaFiles.Seconds(1.0), m_player.ComposerPosition);
                Assert.Contains("InvalidVideoPositionRequested", m_events);

                m_player.VideoPosition = MediaFiles.Seconds(1.23);
                Assert.Equal(MediaFiles.Seconds(1.2), m_player.VideoPosition);

                m_player.Volume = 0.5;
                Assert.Equal(0.5, m_player.Volume);
                Assert.Contains("VolumeChanged", m_events);
            });
        }

        [Fact]
        public void Playback_stops_at_the_end_of_the_play_range()
        {
            using (ManualResetEvent reached = new ManualResetEvent(false))
            {
                m_player.PlayToVideoPositionReached += (sender, e) => reached.Set();
                MediaFiles.OnUiThread(() =>
                {
                    m_player.SetDrawingDocument(Video(0L, MediaFiles.Seconds(2.0)));
                    m_player.SetPlayRange(MediaFiles.Seconds(0.2), MediaFiles.Seconds(0.4));
                    Assert.True(m_player.IsPlayRangeValid);
                    m_player.Play();
                    Assert.InRange(m_player.ComposerPosition, MediaFiles.Seconds(0.2), MediaFiles.Seconds(0.4));
                });

                Assert.True(reached.WaitOne(30000));
            }
            MediaFiles.OnUiThread(() =>
            {
                Assert.Equal(MediaFiles.Seconds(0.4), m_player.ComposerPosition);
                Assert.Equal(TransportState.Stopped, m_player.TransportState);
            });
        }

        [Fact]
        public void Stepping_stays_inside_the_stepping_range()
        {
            MediaFiles.OnUiThread(() =>
            {
                m_player.SetDrawingDocument(Video(0L, MediaFiles.Seconds(2.0)));
                m_player.VideoPosition = MediaFiles.Seconds(0.4);
                m_player.SetSteppingRange(MediaFiles.Seconds(0.4), MediaFiles.Seconds(0.48));

                m_player.StepFrames(1);
                Assert.Equal(MediaFiles.Seconds(0.44), m_player.ComposerPosition);
                m_player.StepFrames(5);
                Assert.Equal(MediaFiles.Seconds(0.48), m_player.ComposerPosition);

                m_player.ResetSteppingRange();
                Assert.False(m_player.IsSteppingRangeValid);
                m_player.StepFrames(-100);
                Assert.Equal(0L, m_player.ComposerPosition);
            });
        }

        [Fact]
        public void A_video_at_an_unreachable_url_fails_as_cannot_open_url()
        {
            MediaFailedException failure = null;
            m_player.MediaFailed += (sender, e) => failure = (MediaFailedException)e.ErrorException;

            MediaFiles.OnUiThread(() => m_player.SetDrawingDocument(Video(0L, MediaFiles.Seconds(1.0), "http://127.0.0.1:9/missing.mp4")));

            Assert.Equal(MediaFailedErrorType.CannotOpenUrl, failure.ErrorType);
            Assert.Equal("http://127.0.0.1:9/missing.mp4", failure.Url);
        }

        [Fact]
        public void The_document_lock_is_taken_once_and_only_on_the_ui_thread()
        {
            Assert.Throws<MediaComponentException>(() => m_player.LockDocument(null));
            MediaFiles.OnUiThread(() =>
            {
                m_player.LockDocument(null);
                Assert.Throws<MediaComponentException>(() => m_player.LockDocument(null));
                m_player.UnlockDocument(null);
                Assert.Throws<MediaComponentException>(() => m_player.UnlockDocument(null));
            });
        }

        private class CompositionView : ICompositionView
        {
            public ICompositionContainer CompositionContainer
            {
                get { return new CompositionContainer(0UL, 0UL); }
            }

            public IViewBoxManager ViewBoxManager
            {
                get { return null; }
            }

            public event CompositionContainerChangedHandler CompositionContainerChanged;
        }
    }
}
