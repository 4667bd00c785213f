using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using Renmevik.Common;

namespace Renmevik.Tests.Media
{
    /// <summary>
    /// Small media files made with ffmpeg for the media tests, a folder for their outputs, and a
    /// way to run code on the UI thread.
    /// </summary>
    internal static class MediaFiles
    {
        private static readonly string s_directory = Path.Combine(Path.GetTempPath(), "renmevik-media-tests-" + Process.GetCurrentProcess().Id);

        /// <summary>
        /// A 2-second 320 x 240 video at 25 frames per second, with sound.
        /// </summary>
        public static string Video
        {
            get { return Make("video.mp4", "-f lavfi -i testsrc=duration=2:size=320x240:rate=25 -f lavfi -i sine=duration=2 -c:v libx264 -preset ultrafast -pix_fmt yuv420p -c:a aac -shortest"); }
        }

        /// <summary>
        /// A 30-second video, long enough to be cancelled while it converts.
        /// </summary>
        public static string LongVideo
        {
            get { return Make("long.mp4", "-f lavfi -i testsrc=duration=30:size=640x480:rate=25 -f lavfi -i sine=duration=30 -c:v libx264 -preset ultrafast -pix_fmt yuv420p -c:a aac -shortest"); }
        }

        /// <summary>
        /// A 3-second 352 x 288 video at 25 frames per second whose seconds are red, green and blue,
        /// with a 440 Hz tone.
        /// </summary>
        public static string Colours
        {
            get { return Make("colours.mp4", "-f lavfi -i \"color=red:s=352x288:d=1[a];color=green:s=352x288:d=1[b];color=blue:s=352x288:d=1[c];[a][b][c]concat=n=3[out0];sine=440:d=3[out1]\" -c:v libx264 -preset ultrafast -pix_fmt yuv420p -c:a aac"); }
        }

        /// <summary>
        /// A red 64 x 64 image.
        /// </summary>
        public static string RedImage
        {
            get { return Make("red.png", "-f lavfi -i color=c=red:s=64x64 -frames:v 1"); }
        }

        public static string Output(string name)
        {
            Directory.CreateDirectory(s_directory);
            string path = Path.Combine(s_directory, Guid.NewGuid().ToString("N") + "-" + name);
            return path;
        }

        public static long Seconds(double seconds)
        {
            return TimeConversion.SecondsToReferenceTime(seconds);
        }

        /// <summary>
        /// Width, height and duration (reference time, 0 for an image) of a media file, read by
        /// ffprobe.
        /// </summary>
        public static long[] Probe(string path)
        {
            string[] values = Run("ffprobe", "-v error -select_streams v:0 -show_entries stream=width,height:format=duration -of default=nw=1:nk=1 \"" + path + "\"").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            double duration;
            double.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out duration);
            return new[] { long.Parse(values[0]), long.Parse(values[1]), Seconds(duration) };
        }

        /// <summary>
        /// The colour (r, g, b) of pixel x, y of an image.
        /// </summary>
        public static int[] Pixel(string path, int x, int y)
        {
            string pixels = Path.ChangeExtension(path, ".rgb");
            Run("ffmpeg", "-v error -y -i \"" + path + "\" -frames:v 1 -vf format=rgb24,crop=1:1:" + x + ":" + y + " -f rawvideo -pix_fmt rgb24 \"" + pixels + "\"");
            byte[] rgb = File.ReadAllBytes(pixels);
            return new int[] { rgb[0], rgb[1], rgb[2] };
        }

        /// <summary>
        /// The loudness (RMS level in dB) of the sound of a media file, read by ffprobe.
        /// </summary>
        public static double SoundLevel(string path)
        {
            string[] levels = Run("ffprobe", "-v error -f lavfi -i \"amovie=" + path + ",astats=metadata=1:reset=0\" -show_entries frame_tags=lavfi.astats.Overall.RMS_level -of csv=p=0").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            double level;
            return double.TryParse(levels[levels.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out level) ? level : double.NegativeInfinity;
        }

        /// <summary>
        /// Runs action on the program's UI thread and waits for it.
        /// </summary>
        public static void OnUiThread(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception exception)
                    {
                        error = ExceptionDispatchInfo.Capture(exception);
                    }
                    done.Set();
                }));
                done.WaitOne();
            }
            if (error != null)
            {
                error.Throw();
            }
        }

        private static string Make(string name, string arguments)
        {
            lock (s_directory)
            {
                Directory.CreateDirectory(s_directory);
                string path = Path.Combine(s_directory, name);
                if (!File.Exists(path))
                {
                    Run("ffmpeg", "-v error -y " + arguments + " \"" + path + "\"");
                }
                return path;
            }
        }

        private static string Run(string program, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(program + " " + arguments + " failed");
                }
                return output;
            }
        }
    }
}
