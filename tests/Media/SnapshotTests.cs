using System;
using System.IO;
using System.Threading;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Component.MiriRia;
using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using Xunit;

namespace Renmevik.Tests.Media
{
    /// <summary>
    /// M3: the image composer's snapshot of a drawing document: its video at the position with
    /// the drawing's image over it, to a file or in memory.
    /// </summary>
    public class SnapshotTests
    {
        internal static Document VideoWithDrawing()
        {
            Document document = new Document { ViewBox = new Rect2(0.0, 0.0, 320.0, 240.0) };
            document.AddChild(new VideoNode(new MediaDescriptor(MediaFiles.Colours, VideoOrientationEnum.Normal)) { Start = 0L, End = MediaFiles.Seconds(2.0) });
            document.AddChild(new ImageNode { Path = MediaFiles.RedImage, Start = 0L, End = MediaFiles.Seconds(2.0), DestRect = new Rect2ConstData(new Rect2(160.0, 120.0, 160.0, 120.0)) });
            return document;
        }

        [Fact]
        public void A_snapshot_file_shows_the_video_frame_under_the_drawing()
        {
            string path = MediaFiles.Output("snapshot.jpg");
            ThumbnailDescriptor descriptor = new ThumbnailDescriptor { Position = MediaFiles.Seconds(1.5), MaxSize = 320, DestPath = new Uri(path) };
            bool succeeded = false;
            object client = null;
            ICreateFileImageClientObject clientObject = new FileClient();
            using (ManualResetEvent done = new ManualResetEvent(false))
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            using (IImageComposer composer = factory.CreateImageComposer())
            {
                MediaFiles.OnUiThread(() => composer.CreateFileImageAsync(VideoWithDrawing(), descriptor, (success, returned) =>
                {
                    succeeded = success;
                    client = returned;
                    done.Set();
                }, clientObject));
                Assert.True(done.WaitOne(60000));
            }

            Assert.True(succeeded);
            Assert.Same(clientObject, client);
            long[] size = MediaFiles.Probe(path);
            Assert.Equal(320, size[0]);
            Assert.Equal(240, size[1]);
            int[] drawing = MediaFiles.Pixel(path, 240, 180);
            Assert.True(drawing[0] > 200 && drawing[1] < 60 && drawing[2] < 60);
            int[] video = MediaFiles.Pixel(path, 20, 60);
            Assert.True(video[0] < 60 && video[1] > 100 && video[2] < 60);
        }

        [Fact]
        public void A_full_size_memory_snapshot_is_handed_back_as_jpeg_data()
        {
            // MaxSize 0, as the tagger's drawing images ask: the document's size.
            ThumbnailDescriptor descriptor = new ThumbnailDescriptor { Position = MediaFiles.Seconds(0.5), MaxSize = 0 };
            MemoryStream image = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            using (IImageComposer composer = factory.CreateImageComposer())
            {
                MediaFiles.OnUiThread(() => composer.CreateMemoryImageAsync(VideoWithDrawing(), descriptor, (success, data, returned) =>
                {
                    image = success ? data : null;
                    done.Set();
                }, null));
                Assert.True(done.WaitOne(60000));
            }

            byte[] bytes = image.ToArray();
            Assert.Equal(0xFF, bytes[0]);
            Assert.Equal(0xD8, bytes[1]);
            string path = MediaFiles.Output("memory.jpg");
            File.WriteAllBytes(path, bytes);
            long[] size = MediaFiles.Probe(path);
            Assert.Equal(new[] { 320L, 240L }, new[] { size[0], size[1] });
        }

        private class FileClient : ICreateFileImageClientObject
        {
        }
    }
}
