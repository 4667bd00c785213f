/*
 * Stand-in for the native DF media engine (see README): runs Debian's ffmpeg and ffprobe, which do
 * the decoding, scaling, compositing and encoding that the native engine did.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using df_CorePlayer;

namespace DFEngine
{
    internal static class FFmpeg
    {
        internal static string Seconds(long referenceTime)
        {
            return (referenceTime / 10000000.0).ToString("0.0######", CultureInfo.InvariantCulture);
        }

        internal static double ToSeconds(long referenceTime)
        {
            return referenceTime / 10000000.0;
        }

        internal static string Quote(string path)
        {
            return "\"" + path.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        internal static Process Start(string program, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            return Process.Start(info);
        }

        /// <summary>
        /// Runs the program to its end and returns its exit code, its output and its error text.
        /// </summary>
        internal static int Run(string program, string arguments, byte[] input, out byte[] output, out string error)
        {
            using (Process process = Start(program, arguments))
            {
                StringBuilder errorText = new StringBuilder();
                Thread errorReader = new Thread(() => errorText.Append(process.StandardError.ReadToEnd()));
                errorReader.Start();
                Thread inputWriter = new Thread(() =>
                {
                    try
                    {
                        if (input != null)
                        {
                            process.StandardInput.BaseStream.Write(input, 0, input.Length);
                        }
                        process.StandardInput.Close();
                    }
                    catch (IOException)
                    {
                    }
                });
                inputWriter.Start();
                MemoryStream stream = new MemoryStream();
                process.StandardOutput.BaseStream.CopyTo(stream);
                process.WaitForExit();
                inputWriter.Join();
                errorReader.Join();
                output = stream.ToArray();
                error = errorText.ToString();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Reads the container and stream properties of a media file; null when it can't be opened.
        /// </summary>
        internal static SourceInfo Probe(string path)
        {
            byte[] output;
            string error;
            string arguments = "-v error -show_entries format=duration,size,bit_rate:stream=codec_type,codec_name,width,height,field_order,avg_frame_rate,r_frame_rate,sample_rate,channels,duration:stream_tags=rotate:stream_side_data=rotation -of flat " + Quote(path);
            if (!File.Exists(path) || Run("ffprobe", arguments, null, out output, out error) != 0)
            {
                return null;
            }
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in Encoding.UTF8.GetString(output).Split('\n'))
            {
                int equal = line.IndexOf('=');
                if (equal > 0)
                {
                    values[line.Substring(0, equal).Trim()] = line.Substring(equal + 1).Trim().Trim('"');
                }
            }
            SourceInfo info = new SourceInfo { Path = path };
            info.Duration = ToReferenceTime(Get(values, "format.duration"));
            info.FileSize = (long)ToDouble(Get(values, "format.size"));
            info.BitRate = (long)ToDouble(Get(values, "format.bit_rate"));
            for (int i = 0; values.ContainsKey("streams.stream." + i + ".codec_type"); i++)
            {
                string prefix = "streams.stream." + i + ".";
                string type = values[prefix + "codec_type"];
                if (type == "video" && !info.HasVideo)
                {
                    info.HasVideo = true;
                    info.VideoCodec = Get(values, prefix + "codec_name");
                    info.Width = (int)ToDouble(Get(values, prefix + "width"));
                    info.Height = (int)ToDouble(Get(values, prefix + "height"));
                    string fieldOrder = Get(values, prefix + "field_order");
                    info.IsInterlaced = fieldOrder != null && fieldOrder != "progressive" && fieldOrder != "unknown";
                    string rate = Get(values, prefix + "avg_frame_rate");
                    if (rate == null || rate.StartsWith("0"))
                    {
                        rate = Get(values, prefix + "r_frame_rate");
                    }
                    string[] parts = (rate ?? "0/1").Split('/');
                    info.FrameRateNumerator = (int)ToDouble(parts[0]);
                    info.FrameRateDenominator = parts.Length > 1 ? (int)ToDouble(parts[1]) : 1;
                    string rotate = Get(values, prefix + "tags.rotate");
                    int rotation = rotate != null ? (int)ToDouble(rotate) : -(int)ToDouble(Get(values, prefix + "side_data_list.side_data.0.rotation"));
                    info.Rotation = (rotation % 360 + 360) % 360;
                    if (info.Duration == 0)
                    {
                        info.Duration = ToReferenceTime(Get(values, prefix + "duration"));
                    }
                }
                else if (type == "audio" && !info.HasAudio)
                {
                    info.HasAudio = true;
                    info.AudioCodec = Get(values, prefix + "codec_name");
                    info.AudioSampleRate = (int)ToDouble(Get(values, prefix + "sample_rate"));
                    info.AudioChannels = (int)ToDouble(Get(values, prefix + "channels"));
                }
            }
            return info;
        }

        private static string Get(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) && value != "N/A" ? value : null;
        }

        private static double ToDouble(string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0;
        }

        private static long ToReferenceTime(string seconds)
        {
            return (long)System.Math.Round(ToDouble(seconds) * 10000000.0);
        }
    }
}
