using System;
using System.Threading;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Renmevik.Publishing.MediaConversionService;
using Xunit;

namespace Renmevik.Tests.Media
{
    /// <summary>
    /// M4: media conversion jobs in a MediaConversionManager session. The manager is the program's
    /// one instance, which the publishing tests use too: the factory stays alive after these tests.
    /// </summary>
    [Collection("LocalLibrary")]
    public class ConversionServiceTests
    {
        private static readonly DFSoftwareVideoComponentFactory s_media = new DFSoftwareVideoComponentFactory(null);

        public ConversionServiceTests()
        {
            MediaConversionManager.Instance.VideoComponentFactory = s_media;
        }

        private static void Run(IMediaConversionJob job)
        {
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                job.ConversionJobCompleted += sender => done.Set();
                job.ConversionJobFailed += sender => done.Set();
                job.Resume();
                Assert.True(done.WaitOne(60000));
            }
        }

        [Fact]
        public void The_jobs_of_a_session_convert_video_sound_and_image()
        {
            Guid session = Guid.NewGuid();
            IMediaConversionManager manager = MediaConversionManager.Instance;
            IMediaConversionJob video = manager.CreateJobInSession(session, MediaType.VideoType);
            video.Source = new Uri(MediaFiles.Video);
            video.Target = new Uri(MediaFiles.Output("video.mov"));
            video.EncodingProfile = new VideoAudioEncodingProfile("id", "profile", MediaContainerType.QuickTime960x540, 0, 0, 500, 64, 25);
            IMediaConversionJob sound = manager.CreateJobInSession(session, MediaType.AudioType);
            sound.Source = new Uri(MediaFiles.Video);
            sound.Target = new Uri(MediaFiles.Output("sound.wav"));
            sound.EncodingProfile = new AudioEncodingProfile("id", "Audio 32kbps", MediaContainerType.MP3, AudioFormatType.MP3, 32, 22050, 2);
            IMediaConversionJob image = manager.CreateJobInSession(session, MediaType.Thumbnail);
            image.Source = new Uri(MediaFiles.RedImage);
            image.Target = new Uri(MediaFiles.Output("image.png"));
            image.EncodingProfile = new ImageEncodingProfile("", "", 32, 16, 32, false, 0.8);

            Assert.Equal(3, manager.GetJobsInSession(session).Count);
            Assert.Equal(ConversionJobState.Initialized, video.State);
            Assert.EndsWith(".mp4", video.Target.LocalPath);
            Assert.EndsWith(".mp3", sound.Target.LocalPath);
            Assert.EndsWith(".jpg", image.Target.LocalPath);

            Run(video);
            Run(sound);
            Run(image);

            Assert.Equal(ConversionJobState.Completed, video.State);
            Assert.Equal(ConversionJobState.Completed, sound.State);
            Assert.Equal(ConversionJobState.Completed, image.State);
            Assert.Equal(1.0, manager.GetJobsInSession(session).SessionProgress.Ratio);
            Assert.Equal(720, ((IVideoConversionJob)video).VideoProperties.Width);
            Assert.Equal(540, ((IVideoConversionJob)video).VideoProperties.Height);
            Assert.InRange(MediaFiles.SoundLevel(video.Target.LocalPath), -30.0, -15.0);
            Assert.Equal(new long[] { 16, 16 }, new[] { MediaFiles.Probe(image.Target.LocalPath)[0], MediaFiles.Probe(image.Target.LocalPath)[1] });

            manager.RemoveJobsOfSession(session);
            Assert.Empty(manager.GetJobsInSession(session));
        }

        [Fact]
        public void A_cancelled_job_ends_cancelled_and_a_job_on_a_missing_file_fails()
        {
            Guid session = Guid.NewGuid();
            IMediaConversionManager manager = MediaConversionManager.Instance;
            IMediaConversionJob job = manager.CreateJobInSession(session, MediaType.Video);
            job.Source = new Uri(MediaFiles.LongVideo);
            job.Target = new Uri(MediaFiles.Output("long.mp4"));
            job.EncodingProfile = new VideoAudioEncodingProfile("id", "profile", MediaContainerType.Mpeg4, 640, 480, 2000, 64, 25);
            job.ConversionJobModified += (sender, property) =>
            {
                if (property == "Progress" && sender.Progress.Ratio > 0.0)
                {
                    sender.Cancel();
                }
            };
            Run(job);
            Assert.Equal(ConversionJobState.Canceled, job.State);
            Assert.Equal(ConversionJobState.Cancelled, job.State);

            IMediaConversionJob missing = manager.CreateJobInSession(session, MediaType.Video);
            missing.Source = new Uri(MediaFiles.Output("missing.mp4"));
            missing.Target = new Uri(MediaFiles.Output("out.mp4"));
            Run(missing);
            Assert.Equal(ConversionJobState.Failed, missing.State);
            Assert.NotNull(missing.Error);
            manager.RemoveJobsOfSession(session);
        }
    }
}
