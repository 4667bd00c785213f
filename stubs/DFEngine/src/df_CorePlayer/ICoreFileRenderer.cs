/*
 * Stand-in for the native DF media engine (see README): the file renderer. It writes either a
 * media file converted by its settings, or a timeline rendered from CueIn to CueOut. The work runs
 * in the background; it ends with onEndOfStream, or with onError and an error code (E_ABORT after
 * Cancel).
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using df_MixerSourcePlugIn;
using DFEngine;

namespace df_CorePlayer
{
    public unsafe struct ICoreFileRenderer
    {
        public const int E_ABORT = -2147467260;

        private IntPtr m_object;

        private FileRendererObject Object
        {
            get { return NativeObject.From<FileRendererObject>(m_object); }
        }

        public static ICoreFileRenderer* Create(ISourceCache* sourceCache)
        {
            sourceCache->AddRef();
            return NativeObject.Wrap<ICoreFileRenderer>(new FileRendererObject { SourceCache = sourceCache });
        }

        public uint AddRef()
        {
            return Object.AddRef();
        }

        public uint Release()
        {
            return Object.Release();
        }

        /// <summary>
        /// Starts writing settings.OutputPath from settings.InputPath, or from timeline when one is
        /// given (its document coordinates being viewBox x0, y0, x1, y1). Returns 0 when started.
        /// </summary>
        public int Start(ConversionSettings settings, IMediaManager* timeline, double x0, double y0, double x1, double y1, Action onEndOfStream, Action<int> onError)
        {
            FileRendererObject renderer = Object;
            ISourceCacheReader sources = renderer.SourceCache->Object;
            long cueIn = settings.CueIn == long.MinValue ? 0L : settings.CueIn;
            long cueOut;
            string arguments;
            if (timeline != null)
            {
                cueOut = settings.CueOut == long.MaxValue ? timeline->GetDuration() : settings.CueOut;
                arguments = Compositor.RangeArguments(timeline->Object.Objects, sources, cueIn, cueOut, Even(settings.Width), Even(settings.Height), new[] { x0, y0, x1, y1 }, settings) + Encoding(settings, false);
            }
            else
            {
                SourceInfo info = sources.GetSourceInfo(settings.InputPath);
                if (info == null)
                {
                    return -2147024894;
                }
                cueOut = settings.CueOut == long.MaxValue ? info.Duration : System.Math.Min(settings.CueOut, info.Duration);
                StringBuilder arguments2 = new StringBuilder("-y -v error");
                if (cueIn > 0)
                {
                    arguments2.Append(" -ss ").Append(FFmpeg.Seconds(cueIn));
                }
                arguments2.Append(" -i ").Append(FFmpeg.Quote(settings.InputPath));
                if (settings.ImageQuality < 0.0 && info.Duration > 0)
                {
                    arguments2.Append(" -t ").Append(FFmpeg.Seconds(cueOut - cueIn));
                }
                if (!settings.AudioOnly && settings.Width > 0 && settings.Height > 0)
                {
                    arguments2.AppendFormat(CultureInfo.InvariantCulture, " -vf scale={0}:{1}", Even(settings.Width), Even(settings.Height));
                }
                arguments = arguments2 + Encoding(settings, info.HasAudio);
            }
            return renderer.Start(arguments + " -progress pipe:1 -nostats " + FFmpeg.Quote(settings.OutputPath), System.Math.Max(1L, cueOut - cueIn), onEndOfStream, onError);
        }

        /// <summary>
        /// Stops the work; it ends with onError(E_ABORT).
        /// </summary>
        public int Cancel()
        {
            Object.Cancel();
            return 0;
        }

        /// <summary>
        /// How much of the output is written, as reference times.
        /// </summary>
        public void GetProgress(out long current, out long total)
        {
            FileRendererObject renderer = Object;
            current = Interlocked.Read(ref renderer.Current);
            total = renderer.Total;
        }

        private static int Even(int value)
        {
            return value - value % 2;
        }

        private static string Encoding(ConversionSettings settings, bool hasAudio)
        {
            StringBuilder arguments = new StringBuilder();
            if (settings.ImageQuality >= 0.0)
            {
                int scale = (int)System.Math.Round(31.0 - 29.0 * System.Math.Min(1.0, settings.ImageQuality));
                return arguments.Append(" -frames:v 1 -q:v ").Append(scale).ToString();
            }
            if (settings.AudioOnly)
            {
                arguments.Append(" -vn");
            }
            else
            {
                arguments.Append(" -c:v libx264 -preset veryfast -pix_fmt yuv420p");
                if (settings.VideoKbps > 0)
                {
                    arguments.Append(" -b:v ").Append(settings.VideoKbps).Append("k");
                }
            }
            if (settings.AudioKbps > 0)
            {
                arguments.Append(" -b:a ").Append(settings.AudioKbps).Append("k");
            }
            if (settings.AudioSampleRate > 0)
            {
                arguments.Append(" -ar ").Append(settings.AudioSampleRate);
            }
            if (settings.AudioChannels > 0)
            {
                arguments.Append(" -ac ").Append(settings.AudioChannels);
            }
            if (settings.AudioVolume != 1.0)
            {
                arguments.Append(" -af volume=").Append(settings.AudioVolume.ToString(CultureInfo.InvariantCulture));
            }
            return arguments.ToString();
        }

        private sealed class FileRendererObject : NativeObject
        {
            internal ISourceCache* SourceCache;
            internal long Current;
            internal long Total;

            private Process m_process;
            private bool m_isCancelled;

            internal int Start(string arguments, long total, Action onEndOfStream, Action<int> onError)
            {
                lock (this)
                {
                    if (m_process != null)
                    {
                        return -2147418113;
                    }
                    Current = 0;
                    Total = total;
                    m_isCancelled = false;
                    m_process = FFmpeg.Start("ffmpeg", arguments);
                    m_process.StandardInput.Close();
                }
                Process process = m_process;
                Thread worker = new Thread(() => Run(process, onEndOfStream, onError)) { IsBackground = true };
                worker.Start();
                return 0;
            }

            internal void Cancel()
            {
                lock (this)
                {
                    if (m_process == null)
                    {
                        return;
                    }
                    m_isCancelled = true;
                    try
                    {
                        m_process.Kill();
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }

            private void Run(Process process, Action onEndOfStream, Action<int> onError)
            {
                StringBuilder error = new StringBuilder();
                Thread errorReader = new Thread(() => error.Append(process.StandardError.ReadToEnd()));
                errorReader.Start();
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    long microseconds;
                    if (line.StartsWith("out_time_us=") && long.TryParse(line.Substring(12), out microseconds))
                    {
                        Interlocked.Exchange(ref Current, System.Math.Max(0L, System.Math.Min(Total, microseconds * 10L)));
                    }
                }
                process.WaitForExit();
                errorReader.Join();
                int exitCode = process.ExitCode;
                bool isCancelled;
                lock (this)
                {
                    isCancelled = m_isCancelled;
                    m_process = null;
                }
                process.Dispose();
                if (isCancelled)
                {
                    onError(E_ABORT);
                }
                else if (exitCode != 0)
                {
                    Trace.WriteLine("ICoreFileRenderer: " + error);
                    onError(-2147467259);
                }
                else
                {
                    Interlocked.Exchange(ref Current, Total);
                    onEndOfStream();
                }
            }

            protected override void FinalRelease()
            {
                Cancel();
                SourceCache->Release();
            }
        }
    }
}
