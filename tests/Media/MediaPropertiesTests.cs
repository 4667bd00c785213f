using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Renmevik.Library.Base;
using Xunit;

namespace Renmevik.Tests.Media
{
    /// <summary>
    /// M1: the media properties of a video file, read through the factory's retriever.
    /// </summary>
    public class MediaPropertiesTests
    {
        [Fact]
        public void The_retriever_reads_the_size_and_duration_of_a_video()
        {
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            using (IMediaPropertiesRetriever retriever = factory.CreateMediaPropertiesRetriever())
            {
                MediaProperties properties = retriever.GetMediaProperties(MediaFiles.Video);

                Assert.Equal(320, properties.Width);
                Assert.Equal(240, properties.Height);
                Assert.InRange(properties.Duration, MediaFiles.Seconds(1.95), MediaFiles.Seconds(2.05));
                Assert.Equal(VideoOrientationEnum.Normal, VideoOrientation.GetVideoOrientationFromTransformedSize(properties.Width, properties.Height));
            }
        }

        [Fact]
        public void A_file_that_is_no_media_fails_with_its_path()
        {
            string path = MediaFiles.Output("not-a-video.mp4");
            System.IO.File.WriteAllText(path, "text");
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            using (IMediaPropertiesRetriever retriever = factory.CreateMediaPropertiesRetriever())
            {
                MediaFailedException exception = Assert.Throws<MediaFailedException>(() => retriever.GetMediaProperties(path));

                Assert.Equal(MediaFailedErrorType.CannotOpenFile, exception.ErrorType);
                Assert.Equal(path, exception.Url);
            }
        }
    }
}
