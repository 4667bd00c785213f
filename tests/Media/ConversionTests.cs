using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Xunit;

namespace Renmevik.Tests.Media
{
    /// <summary>
    /// M4: converting and trimming a video through the factory's converter: progress, cancel and
    /// final states.
    /// </summary>
    public class ConversionTests
    {
        /// <summary>
        /// Runs the converter on the document, cancelled at once if asked, and returns the states
        /// it went through.
        /// </summary>
        internal static List<MediaConverterState> Convert(IVideoConverter converter, IConversionDocument document, Action<IMediaConverter> onProgress = null, bool cancelAtOnce = false)
        {
            List<MediaConverterState> states = new List<MediaConverterState>();
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                MediaConverterStateChangedHandler stateChanged = (sender, doc, oldState, newState) =>
                {
                    states.Add(newState);
                    if (newState != MediaConverterState.Started)
                    {
                        done.Set();
                    }
                };
                MediaConverterProgressChangedHandler progressChanged = sender => onProgress?.Invoke(sender);
                converter.StateChanged += stateChanged;
                converter.ProgressChanged += progressChanged;
                converter.Start(document);
                if (cancelAtOnce)
                {
                    converter.Cancel();
                }
                Assert.True(done.WaitOne(60000));
                converter.Reset();
                converter.StateChanged -= stateChanged;
                converter.ProgressChanged -= progressChanged;
            }
            return states;
        }

        [Fact]
        public void A_trim_writes_the_cued_part_and_completes()
        {
            string output = MediaFiles.Output("trim.mp4");
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            using (IVideoConverter converter = factory.CreateVideoConverter())
            {
                ConversionDocument document = new ConversionDocument { InputPath = new Uri(MediaFiles.Video), OutputPath = new Uri(output), CueIn = MediaFiles.Seconds(0.5), CueOut = MediaFiles.Seconds(1.5) };

                List<MediaConverterState> states = Convert(converter, document);

                Assert.Equal(new[] { MediaConverterState.Running, MediaConverterState.Completed }, states.ToArray());
                Assert.Equal(MediaConverterState.Finished, converter.State);
                Assert.Null(converter.Error);
                Assert.Equal(1.0, converter.Progress.Ratio);
            }
            long[] probe = MediaFiles.Probe(output);
            Assert.Equal(320, probe[0]);
            Assert.InRange(probe[2], MediaFiles.Seconds(0.9), MediaFiles.Seconds(1.1));
        }

        [Fact]
        public void A_conversion_reports_progress_and_ends_cancelled_when_cancelled()
        {
            List<double> ratios = new List<double>();
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            using (IVideoConverter converter = factory.CreateVideoConverter())
            {
                ConversionDocument document = new ConversionDocument
                {
                    InputPath = new Uri(MediaFiles.LongVideo),
                    OutputPath = new Uri(MediaFiles.Output("converted.mp4")),
                    EncodingProfile = new VideoAudioEncodingProfile("id", "profile", MediaContainerType.Mpeg4, 640, 480, 2000, 64, 25)
                };

                List<MediaConverterState> states = Convert(converter, document, sender =>
                {
                    ratios.Add(sender.Progress.Ratio);
                    if (sender.Progress.Ratio > 0.0)
                    {
                        sender.Cancel();
                    }
                });

                Assert.Equal(MediaConverterState.Cancelled, states[states.Count - 1]);
                Assert.Equal(MediaConverterState.Aborted, converter.State);
                Assert.Null(converter.Error);

                // A cancel given right after Start, before the conversion runs, is not lost.
                Assert.Equal(MediaConverterState.Cancelled, Convert(converter, document, cancelAtOnce: true).Last());
                Assert.Null(converter.Error);
            }
            Assert.Contains(ratios, ratio => ratio > 0.0 && ratio < 1.0);
        }
    }
}
