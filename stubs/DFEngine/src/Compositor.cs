/*
 * Stand-in for the native DF media engine (see README): builds the ffmpeg command lines that draw
 * a timeline's objects, scaled to their destination rectangles, over a black image, either for one
 * position or for a time range written to a file.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using df_CorePlayer;

namespace DFEngine
{
    internal static class Compositor
    {
        /// <summary>
        /// Arguments that write the image at position as 24-bit RGB rows to the output.
        /// viewBox maps document coordinates to the image.
        /// </summary>
        internal static string FrameArguments(List<TimelineObjectData> objects, ISourceCacheReader sources, long position, int width, int height, double[] viewBox)
        {
            StringBuilder inputs = new StringBuilder();
            StringBuilder filter = new StringBuilder();
            inputs.AppendFormat(CultureInfo.InvariantCulture, "-v error -f lavfi -i color=c=black:s={0}x{1}:r=25,format=rgb24", width, height);
            string last = "0:v";
            int index = 0;
            foreach (TimelineObjectData data in objects)
            {
                if (!data.IsActiveAt(position))
                {
                    continue;
                }
                if (data.IsVideo)
                {
                    long mediaTime = position - data.Start + data.MediaStart;
                    SourceInfo info = sources.GetSourceInfo(data.Path);
                    if (info == null || !info.HasVideo)
                    {
                        continue;
                    }
                    long lastFrame = info.Duration - FrameDuration(info);
                    mediaTime = System.Math.Max(0L, System.Math.Min(mediaTime, lastFrame));
                    inputs.Append(" -ss ").Append(FFmpeg.Seconds(mediaTime));
                }
                inputs.Append(" -i ").Append(FFmpeg.Quote(data.Path));
                index++;
                AppendOverlay(filter, ref last, index, data, width, height, viewBox, "setpts=PTS-STARTPTS,");
            }
            if (filter.Length == 0)
            {
                filter.Append("[0:v]null[out]");
            }
            else
            {
                filter.Append("[").Append(last).Append("]null[out]");
            }
            return inputs + " -filter_complex " + FFmpeg.Quote(filter.ToString()) + " -map [out] -frames:v 1 -f rawvideo -pix_fmt rgb24 pipe:1";
        }

        /// <summary>
        /// Arguments that write the timeline from cueIn to cueOut to outputPath, with the sound of
        /// its first video.
        /// </summary>
        internal static string RangeArguments(List<TimelineObjectData> objects, ISourceCacheReader sources, long cueIn, long cueOut, int width, int height, double[] viewBox, ConversionSettings settings)
        {
            StringBuilder inputs = new StringBuilder();
            StringBuilder filter = new StringBuilder();
            inputs.AppendFormat(CultureInfo.InvariantCulture, "-y -v error -f lavfi -i color=c=black:s={0}x{1}:r=25:d={2}", width, height, FFmpeg.Seconds(cueOut - cueIn));
            string last = "0:v";
            int index = 0;
            int audioInput = -1;
            foreach (TimelineObjectData data in objects)
            {
                if (data.End <= cueIn || data.Start >= cueOut)
                {
                    continue;
                }
                long skip = System.Math.Max(0L, cueIn - data.Start);
                if (data.IsVideo)
                {
                    inputs.Append(" -ss ").Append(FFmpeg.Seconds(skip + data.MediaStart));
                }
                else
                {
                    inputs.Append(" -loop 1");
                }
                inputs.Append(" -t ").Append(FFmpeg.Seconds(System.Math.Min(data.End, cueOut) - System.Math.Max(data.Start, cueIn)));
                inputs.Append(" -i ").Append(FFmpeg.Quote(data.Path));
                index++;
                SourceInfo info = data.IsVideo ? sources.GetSourceInfo(data.Path) : null;
                if (audioInput < 0 && info != null && info.HasAudio)
                {
                    audioInput = index;
                }
                double from = FFmpeg.ToSeconds(System.Math.Max(0L, data.Start - cueIn));
                double to = FFmpeg.ToSeconds(data.End - cueIn);
                string delay = string.Format(CultureInfo.InvariantCulture, "setpts=PTS-STARTPTS+{0}/TB,", from);
                string enable = string.Format(CultureInfo.InvariantCulture, ":enable='between(t,{0},{1})'", from, to);
                AppendOverlay(filter, ref last, index, data, width, height, viewBox, delay, enable);
            }
            filter.Append("[").Append(last).Append("]format=yuv420p[out]");
            StringBuilder arguments = new StringBuilder(inputs.ToString());
            arguments.Append(" -filter_complex ").Append(FFmpeg.Quote(filter.ToString())).Append(" -map [out]");
            if (audioInput >= 0)
            {
                arguments.Append(" -map ").Append(audioInput).Append(":a");
            }
            arguments.Append(" -t ").Append(FFmpeg.Seconds(cueOut - cueIn));
            return arguments.ToString();
        }

        private static void AppendOverlay(StringBuilder filter, ref string last, int index, TimelineObjectData data, int width, int height, double[] viewBox, string delay, string enable = "")
        {
            double[] rect = data.DestRect ?? viewBox;
            double scaleX = width / (viewBox[2] - viewBox[0]);
            double scaleY = height / (viewBox[3] - viewBox[1]);
            int x = (int)System.Math.Round((rect[0] - viewBox[0]) * scaleX);
            int y = (int)System.Math.Round((rect[1] - viewBox[1]) * scaleY);
            int w = System.Math.Max(2, (int)System.Math.Round((rect[2] - rect[0]) * scaleX));
            int h = System.Math.Max(2, (int)System.Math.Round((rect[3] - rect[1]) * scaleY));
            filter.AppendFormat(CultureInfo.InvariantCulture, "[{0}:v]{1}scale={2}:{3}[s{0}];[{4}][s{0}]overlay={5}:{6}{7}[o{0}];", index, delay, w, h, last, x, y, enable);
            last = "o" + index;
        }

        private static long FrameDuration(SourceInfo info)
        {
            if (info.FrameRateNumerator <= 0 || info.FrameRateDenominator <= 0)
            {
                return 400000L;
            }
            return 10000000L * info.FrameRateDenominator / info.FrameRateNumerator;
        }
    }

    /// <summary>
    /// Where the compositor reads media properties.
    /// </summary>
    internal interface ISourceCacheReader
    {
        SourceInfo GetSourceInfo(string path);
    }
}
