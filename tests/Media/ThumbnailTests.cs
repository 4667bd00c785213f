using System;
using System.IO;
using System.Linq;
using System.Threading;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Renmevik.Library.Base;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Publishing.MediaGenerationService;
using Renmevik.Tests.LocalLibrary;
using Xunit;

namespace Renmevik.Tests.Media
{
    /// <summary>
    /// M2: the thumbnail of a scene of the local library, and the thumbnails of its segments made
    /// by the media generation service.
    /// </summary>
    [Collection("LocalLibrary")]
    public class ThumbnailTests
    {
        private readonly LocalLibraryFixture m_library;

        public ThumbnailTests(LocalLibraryFixture library)
        {
            m_library = library;
        }

        private IPresenterItemMatch CreateMatch(DFSoftwareVideoComponentFactory factory)
        {
            IPresenterItemMatch match = m_library.Factory.CreateSingleSceneDocument(-1);
            string video = Path.Combine(match.MediaRootDir, "thumbnails.mp4");
            File.Copy(MediaFiles.Colours, video, true);
            using (IMediaPropertiesRetriever retriever = factory.CreateMediaPropertiesRetriever())
            {
                match.SceneList[0].AddDeviceTrack(new Uri(video), retriever.GetMediaProperties(video));
            }
            return match;
        }

        [Fact]
        public void A_scene_gets_a_thumbnail_of_the_asked_size_and_time_made_again_at_its_path()
        {
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            {
                IPresenterItemScene scene = CreateMatch(factory).SceneList[0];
                string path = Path.Combine(scene.MediaRootDir, "SceneThumbnail" + scene.Id + ".jpg");

                using (IPresenterItemThumbnailCreator creator = factory.CreatePresenterItemThumbnailCreator())
                {
                    // At times inside a frame: 1.5 s (green), then at the same path 0.99 s (red, the frame from 0.96 s).
                    creator.CreateThumbnail(scene, new ThumbnailDescriptor { Position = MediaFiles.Seconds(1.5), MaxSize = 160, DestPath = new Uri(path) });
                    long[] size = MediaFiles.Probe(path);
                    Assert.Equal(new[] { 160L, 131L }, new[] { size[0], size[1] });
                    int[] green = MediaFiles.Pixel(path, 80, 65);
                    Assert.True(green[0] < 60 && green[1] > 100 && green[2] < 60);

                    creator.CreateThumbnail(scene, new ThumbnailDescriptor { Position = MediaFiles.Seconds(0.99), MaxSize = 160, DestPath = new Uri(path) });
                }

                int[] red = MediaFiles.Pixel(path, 80, 65);
                Assert.True(red[0] > 200 && red[1] < 60 && red[2] < 60);
                Assert.Equal(path, scene.Thumbnail);
            }
        }

        [Fact]
        public void A_segment_without_thumbnail_gets_one_at_its_cue_in()
        {
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            {
                IPresenterItemMatch match = CreateMatch(factory);
                IPresenterItemSegment created = m_library.Factory.CreateSegment(match.SceneList[0], MediaFiles.Seconds(0.5), MediaFiles.Seconds(1.5), "Goal");
                created.UpdateDB(PresenterItemPropertyEnum.SegmentList, new LocalDocumentFastUpdateHintFactory().CreateSegmentAddedHint(created));
                Segment segment = (Segment)TxManager.Instance.GetMatch(match.Id).Segments.Single();
                Guid session = Guid.NewGuid();
                MediaGenerationManager.Instance.VideoComponentFactory = factory;

                IMediaGenerationJob job = MediaGenerationManager.Instance.CreateJobInSession(session, MediaGenerationType.Image);
                job.MediaManager = m_library.Context.MediaManager;
                job.Segment = segment;
                using (ManualResetEvent done = new ManualResetEvent(false))
                {
                    job.BackgroundWorkCompleted += worker => done.Set();
                    job.Resume();
                    Assert.True(done.WaitOne(60000));
                }
                Assert.Equal(1.0, MediaGenerationManager.Instance.GetJobsInSession(session).SessionProgress);
                MediaGenerationManager.Instance.RemoveJobsOfSession(session);

                string path = m_library.Context.MediaManager.GetFullPath(segment.Thumbnail);
                Assert.StartsWith(match.MediaRootDir, path);
                Assert.EndsWith("_" + MediaFiles.Seconds(0.5) + "_480.jpg", path);
                long[] size = MediaFiles.Probe(path);
                Assert.Equal(new[] { 480L, 393L }, new[] { size[0], size[1] });
                int[] red = MediaFiles.Pixel(path, 240, 196);
                Assert.True(red[0] > 200 && red[1] < 60 && red[2] < 60);
            }
        }

        [Fact]
        public void A_segment_thumbnail_is_made_again_at_its_path()
        {
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            {
                IPresenterItemMatch match = CreateMatch(factory);
                IPresenterItemSegment created = m_library.Factory.CreateSegment(match.SceneList[0], MediaFiles.Seconds(0.5), MediaFiles.Seconds(1.5), "Goal");
                created.UpdateDB(PresenterItemPropertyEnum.SegmentList, new LocalDocumentFastUpdateHintFactory().CreateSegmentAddedHint(created));
                Segment segment = (Segment)TxManager.Instance.GetMatch(match.Id).Segments.Single();
                MediaGenerationManager.Instance.VideoComponentFactory = factory;

                // A red thumbnail at 0.5 s, then, at the path the job stored, a green one at 1.5 s.
                for (int run = 0; run < 2; run++)
                {
                    IMediaGenerationJob job = MediaGenerationManager.Instance.CreateJobInSession(Guid.NewGuid(), MediaGenerationType.Image);
                    job.MediaManager = m_library.Context.MediaManager;
                    job.Segment = segment;
                    using (ManualResetEvent done = new ManualResetEvent(false))
                    {
                        job.BackgroundWorkCompleted += worker => done.Set();
                        job.Resume();
                        Assert.True(done.WaitOne(60000));
                    }
                    MediaGenerationManager.Instance.RemoveJob(job.Id);
                    segment.CueIn = MediaFiles.Seconds(1.5);
                }

                int[] green = MediaFiles.Pixel(m_library.Context.MediaManager.GetFullPath(segment.Thumbnail), 240, 196);
                Assert.True(green[0] < 60 && green[1] > 100 && green[2] < 60);
            }
        }
    }
}
