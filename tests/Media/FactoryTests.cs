using System;
using System.Collections.Generic;
using System.Linq;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Xunit;

namespace Renmevik.Tests.Media
{
    /// <summary>
    /// The factory's rules: one shared player while it is referenced, and a converter that hands
    /// files to the file converter and drawing documents to the document renderer.
    /// </summary>
    public class FactoryTests
    {
        [Fact]
        public void The_player_is_shared_until_its_last_reference_is_disposed()
        {
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            {
                IImageComposer first = factory.CreateImageComposer();
                IVideoComposer composer = factory.CreateVideoComposer(null);
                Assert.Same(first, factory.GetNativePlayer());
                Assert.Same(first, ((VideoComposer)composer).CorePlayer);

                first.Dispose();
                Assert.Same(((VideoComposer)composer).CorePlayer, factory.GetNativePlayer());
                composer.Dispose();
                Assert.Null(factory.GetNativePlayer());

                using (IImageComposer second = factory.CreateImageComposer())
                {
                    Assert.NotSame(first, second);
                }
            }
        }

        [Fact]
        public void A_drawing_document_is_rendered_and_a_missing_file_fails()
        {
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            using (IVideoConverter converter = factory.CreateVideoConverter())
            {
                string output = MediaFiles.Output("composition.mp4");
                ConversionDocument composition = new ConversionDocument
                {
                    InputDrawingDocument = SnapshotTests.VideoWithDrawing(),
                    OutputPath = new Uri(output),
                    CueIn = MediaFiles.Seconds(0.5),
                    CueOut = MediaFiles.Seconds(1.5),
                    EncodingProfile = new VideoAudioEncodingProfile("XX", "XXX", MediaContainerType.Mpeg4, 160, 120, 500, 64, 1)
                };
                List<MediaConverterState> states = ConversionTests.Convert(converter, composition);
                Assert.Equal(MediaConverterState.Completed, states[states.Count - 1]);
                long[] probe = MediaFiles.Probe(output);
                Assert.Equal(new[] { 160L, 120L }, new[] { probe[0], probe[1] });
                Assert.InRange(probe[2], MediaFiles.Seconds(0.9), MediaFiles.Seconds(1.1));
                int[] drawing = MediaFiles.Pixel(output, 120, 90);
                Assert.True(drawing[0] > 200 && drawing[1] < 60 && drawing[2] < 60);
                Assert.Equal(MediaConverterState.Cancelled, ConversionTests.Convert(converter, composition, cancelAtOnce: true).Last());

                ConversionDocument missing = new ConversionDocument { InputPath = new Uri(MediaFiles.Output("missing.mp4")), OutputPath = new Uri(MediaFiles.Output("out.mp4")) };
                states = ConversionTests.Convert(converter, missing);
                Assert.Equal(MediaConverterState.Error, states[states.Count - 1]);
                Assert.NotNull(converter.Error);
            }
        }
    }
}
