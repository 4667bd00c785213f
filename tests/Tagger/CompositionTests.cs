using System;
using System.IO;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Library.Base;
using Renmevik.Math;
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
    /// G6: a two-track composition, its tracks moved and zoomed, played, and exported through the
    /// converter into a new match. G7: a clip trimmed by the converter and imported as a new match,
    /// as the importer does it (TaggerViewModelBase.StaticAddScene).
    /// </summary>
    [Collection("LocalLibrary")]
    public class CompositionTests
    {
        private static readonly MediaProperties s_videoProperties = new MediaProperties { Width = 320, Height = 240, Duration = MediaFiles.Seconds(2.0) };
        private readonly LocalLibraryFixture m_library;

        public CompositionTests(LocalLibraryFixture library)
        {
            m_library = library;
        }

        private IVideoComposition Compose()
        {
            return VideoComposition.CreateSplitScreenComposition(m_library.Factory, null, MediaFiles.Video, s_videoProperties,
                MediaFiles.Video, s_videoProperties, new FrameRate(25.0), StretchMode.UniformToFill);
        }

        [Fact]
        public void G6_TracksSideBySideAreMovedAndExportedToANewMatch()
        {
            IVideoComposition composition = Compose();
            Assert.Equal(new Rect2(0, 0, 320, 240), composition.Document.DrawingDocument.ViewBox);
            Assert.Equal(new Rect2(160, 0, 160, 240), composition.GetViewBoxManager(1).ViewPort);
            Assert.Equal(2.0, composition.GetInitialZoom(0));

            composition.SetTime(1, MediaFiles.Seconds(0.4), MediaFiles.Seconds(2.4), 0, MediaFiles.Seconds(2.4), 0);
            Assert.Equal(MediaFiles.Seconds(2.4), composition.Duration);
            IVideoComposition copy = (IVideoComposition)composition.Clone();
            composition.SetTime(1, 0, MediaFiles.Seconds(2.0), 0, MediaFiles.Seconds(2.0), 0);
            long start, end, layoutStart, layoutEnd;
            copy.GetTime(1, out start, out end, out layoutStart, out layoutEnd);
            Assert.Equal(MediaFiles.Seconds(0.4), start);

            MediaFiles.OnUiThread(() =>
            {
                using (MatchPlayerViewModel player = new MatchPlayerViewModel(Factory, new CompositionView(), null))
                {
                    player.OpenDocument(copy.Document, new DCPReference(-1001L, -1002L, -1003L), PlayModeEnum.PlayAll);
                    Assert.Equal(MediaFiles.Seconds(2.4), player.VideoPlayerInterfaceProvider.VideoPlayerTransportBasic.VideoDuration);
                }
            });

            ConversionDocument document = new ConversionDocument
            {
                InputDrawingDocument = copy.Document.DrawingDocument,
                OutputPath = new Uri(MediaFiles.Output("composition.mp4")),
                CueIn = MediaFiles.Seconds(0.4),
                CueOut = MediaFiles.Seconds(2.0),
                EncodingProfile = new VideoAudioEncodingProfile("XX", "XXX", MediaContainerType.Mpeg4, 320, 240, 10000, 100, 1)
            };
            using (IVideoConverter converter = Factory.CreateVideoConverter())
            {
                Assert.Equal(MediaConverterState.Completed, ConversionTests.Convert(converter, document)[1]);
            }

            IPresenterItemMatch exported = m_library.Factory.CreateTempMatch(true);
            Assert.True(TaggerViewModelBase.StaticAddScene(exported, document.OutputPath.LocalPath, Factory));
            IPresenterItemScene scene = exported.SceneList[0];
            Assert.Equal(320, scene.MediaProperties.Width);
            Assert.InRange(scene.Duration, MediaFiles.Seconds(1.4), MediaFiles.Seconds(1.8));
            Assert.True(File.Exists(new Uri(scene.Thumbnail).LocalPath));
        }

        [Fact]
        public void ZoomAndShiftOfATrackChooseThePartOfItsVideoShown()
        {
            IVideoComposition composition = Compose();
            IViewBoxManager track = composition.GetViewBoxManager(0);
            VideoNode video = (VideoNode)composition.GetDrawingGroup(0).Children[0];
            Assert.Equal(new Rect2(80, 0, 160, 240), video.SourceRect.GetValue(DataTimeZero()));

            track.Shift(new Vector2(-40, 0), true);
            Assert.Equal(new Rect2(40, 0, 160, 240), video.SourceRect.GetValue(DataTimeZero()));
            track.Zoom(track.ViewBoxCenter, 2.0, true);
            Assert.Equal(4.0, track.ZoomFactor);
            Assert.Equal(new Vector2(80, 60), track.TransformViewToModel(new Vector2(0, 0)));

            Assert.Equal(new Rect2(80, 60, 80, 120), video.SourceRect.GetValue(DataTimeZero()));

            composition.UnregisterViewBoxManagerEvents();
            track.MaximizeWidth();
            Assert.Equal(new Rect2(-40, -120, 320, 480), track.ViewBox);
            Assert.Equal(new Rect2(80, 60, 80, 120), video.SourceRect.GetValue(DataTimeZero()));
        }

        private static Renmevik.Model.Data.DataTime DataTimeZero()
        {
            return Renmevik.Model.Data.DataTime.Zero;
        }

        [Fact]
        public void G7_AClipTrimmedByTheConverterIsImportedAsAMatch()
        {
            ConversionDocument document = new ConversionDocument
            {
                InputPath = new Uri(MediaFiles.Video),
                OutputPath = new Uri(MediaFiles.Output("trimmed clip.mp4")),
                CueIn = MediaFiles.Seconds(0.5),
                CueOut = MediaFiles.Seconds(1.5)
            };
            using (IVideoConverter converter = Factory.CreateVideoConverter())
            {
                ConversionTests.Convert(converter, document);
            }

            IPresenterItemMatch match = m_library.Factory.CreateTempMatch(true);
            Assert.True(TaggerViewModelBase.StaticAddScene(match, document.OutputPath.LocalPath, Factory));
            Assert.InRange(match.SceneList[0].Duration, MediaFiles.Seconds(0.9), MediaFiles.Seconds(1.1));

            string notVideo = MediaFiles.Output("notes.mp4");
            File.WriteAllText(notVideo, "not a video");
            Assert.False(TaggerViewModelBase.StaticAddScene(match, notVideo, Factory));
            Assert.False(TaggerViewModelBase.StaticAddScene(match, MediaFiles.Output("missing.mp4"), Factory));
        }

        [Fact]
        public void G7_AClipWhoseMediaCannotBeReadAddsNoScene()
        {
            string notVideo = MediaFiles.Output("unreadable.mp4");
            File.WriteAllText(notVideo, "not a video");
            IPresenterItemMatch match = m_library.Factory.CreateTempMatch(true);
            Assert.False(TaggerViewModelBase.StaticAddScene(match, notVideo, Factory));
            Assert.Empty(match.SceneList);
        }
    }
}
