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
            File.Copy(MediaFiles.Video, video, true);
            using (IMediaPropertiesRetriever retriever = factory.CreateMediaPropertiesRetriever())
            {
                match.SceneList[0].AddDeviceTrack(new Uri(video), retriever.GetMediaProperties(video));
            }
            return match;
        }

        [Fact]
        public void A_scene_gets_a_thumbnail_of_the_asked_size()
        {
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            {
                IPresenterItemScene scene = CreateMatch(factory).SceneList[0];
                string path = Path.Combine(scene.MediaRootDir, "SceneThumbnail.jpg");

                using (IPresenterItemThumbnailCreator creator = factory.CreatePresenterItemThumbnailCreator())
                {
                    creator.CreateThumbnail(scene, new ThumbnailDescriptor { MaxSize = 160, DestPath = new Uri(path) });
                }

                long[] size = MediaFiles.Probe(path);
                Assert.Equal(new[] { 160L, 120L }, new[] { size[0], size[1] });
                Assert.Equal(path, scene.Thumbnail);
            }
        }

        [Fact]
        public void A_segment_without_thumbnail_gets_one_at_its_cue_in()
        {
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            {
                IPresenterItemMatch match = CreateMatch(factory);
                IPresenterItemSegment created = m_library.Factory.CreateSegment(match.SceneList[0], MediaFiles.Seconds(1.0), MediaFiles.Seconds(1.5), "Goal");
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
                Assert.EndsWith("_" + MediaFiles.Seconds(1.0) + "_480.jpg", path);
                long[] size = MediaFiles.Probe(path);
                Assert.Equal(new[] { 480L, 360L }, new[] { size[0], size[1] });
            }
        }
    }
}
