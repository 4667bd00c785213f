/*
 * Stand-in for the native DF media engine (see README): the player. It plays its timeline as
 * simulated time: while playing, the position advances with the clock at the playback rate and
 * stops at the end of the timeline or at the stop position, and a frame is "presented" every 40 ms (onFramePresented, on
 * a worker thread). Nothing is shown on screen; GetImage renders the image of a timeline at a
 * position. The transport state is -99 until Init, then 0 (stopped) or 1 (playing).
 */
using System;
using System.Diagnostics;
using System.Threading;
using df_MixerSourcePlugIn;
using DFEngine;

namespace df_CorePlayer
{
    public unsafe struct ICorePlayer
    {
        public const int NotReady = -99;
        public const int Stopped = 0;
        public const int Playing = 1;

        private IntPtr m_object;

        private CorePlayerObject Object
        {
            get { return NativeObject.From<CorePlayerObject>(m_object); }
        }

        public static ICorePlayer* Create(ISourceCache* sourceCache, Action onFramePresented)
        {
            sourceCache->AddRef();
            CorePlayerObject player = new CorePlayerObject { SourceCache = sourceCache, MediaManager = IMediaManager.Create(), FramePresented = onFramePresented };
            return NativeObject.Wrap<ICorePlayer>(player);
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
        /// Attaches the player to its window; the player is ready from then on.
        /// </summary>
        public int Init(void* hWnd)
        {
            Object.IsInitialized = true;
            return 0;
        }

        /// <summary>
        /// The timeline that the player plays, with one more reference for the caller.
        /// </summary>
        public IMediaManager* GetMediaManager()
        {
            IMediaManager* mediaManager = Object.MediaManager;
            mediaManager->AddRef();
            return mediaManager;
        }

        public int Play()
        {
            return Object.SetPlaying(true);
        }

        public int Pause()
        {
            return Object.SetPlaying(false);
        }

        public int GetTransportState()
        {
            return Object.TransportState;
        }

        public long GetPosition()
        {
            return Object.Position;
        }

        public int SetPosition(long position)
        {
            return Object.SetPosition(position);
        }

        public long GetDuration()
        {
            return Object.MediaManager->GetDuration();
        }

        /// <summary>
        /// Where playback stops before the end of the timeline; long.MaxValue for none.
        /// </summary>
        public int SetStopPosition(long position)
        {
            return Object.SetStopPosition(position);
        }

        public int SetPlaybackRate(double rate)
        {
            return Object.SetRate(rate);
        }

        public int SetVolume(double volume)
        {
            Object.Volume = volume;
            return 0;
        }

        /// <summary>
        /// Renders the timeline at position into a width x height image; viewBox (x0, y0, x1, y1)
        /// is the part of the document's coordinates that the image shows.
        /// </summary>
        public int GetImage(IMediaManager* timeline, long position, int width, int height, double x0, double y0, double x1, double y1, ICorePlayerImage** image)
        {
            *image = null;
            string arguments = Compositor.FrameArguments(timeline->Object.Objects, Object.SourceCache->Object, position, width, height, new[] { x0, y0, x1, y1 });
            byte[] pixels;
            string error;
            if (FFmpeg.Run("ffmpeg", arguments, null, out pixels, out error) != 0 || pixels.Length != width * height * 3)
            {
                Trace.WriteLine("ICorePlayer.GetImage: " + error);
                return -2147467259;
            }
            *image = ICorePlayerImage.Create(width, height, pixels);
            return 0;
        }

        private sealed class CorePlayerObject : NativeObject
        {
            internal ISourceCache* SourceCache;
            internal IMediaManager* MediaManager;
            internal bool IsInitialized;
            internal double Volume = 1.0;
            internal Action FramePresented;

            private readonly Stopwatch m_clock = new Stopwatch();
            private Timer m_timer;
            private long m_position;
            private long m_stopPosition = long.MaxValue;
            private double m_rate = 1.0;

            internal int TransportState
            {
                get
                {
                    lock (m_clock)
                    {
                        Update();
                        return !IsInitialized ? NotReady : m_clock.IsRunning ? Playing : Stopped;
                    }
                }
            }

            internal long Position
            {
                get
                {
                    lock (m_clock)
                    {
                        Update();
                        return m_position;
                    }
                }
            }

            internal int SetPlaying(bool play)
            {
                lock (m_clock)
                {
                    if (!IsInitialized)
                    {
                        return -2147418113;
                    }
                    Update();
                    if (play && m_position < MediaManager->GetDuration())
                    {
                        m_clock.Restart();
                        if (m_timer == null && FramePresented != null)
                        {
                            m_timer = new Timer(PresentFrame, null, 40, 40);
                        }
                    }
                    else
                    {
                        m_clock.Reset();
                        StopTimer();
                    }
                    return 0;
                }
            }

            internal int SetPosition(long position)
            {
                lock (m_clock)
                {
                    Update();
                    m_position = System.Math.Max(0L, System.Math.Min(position, MediaManager->GetDuration()));
                    if (m_clock.IsRunning)
                    {
                        m_clock.Restart();
                    }
                    return 0;
                }
            }

            internal int SetStopPosition(long position)
            {
                lock (m_clock)
                {
                    Update();
                    m_stopPosition = position;
                    return 0;
                }
            }

            internal int SetRate(double rate)
            {
                lock (m_clock)
                {
                    Update();
                    m_rate = rate;
                    if (m_clock.IsRunning)
                    {
                        m_clock.Restart();
                    }
                    return 0;
                }
            }

            private void PresentFrame(object state)
            {
                lock (m_clock)
                {
                    if (m_timer == null)
                    {
                        return;
                    }
                    Update();
                    if (!m_clock.IsRunning)
                    {
                        StopTimer();
                    }
                }
                FramePresented();
            }

            private void StopTimer()
            {
                if (m_timer != null)
                {
                    m_timer.Dispose();
                    m_timer = null;
                }
            }

            /// <summary>
            /// Moves the position by the time played since the last update; stops at the end, or at
            /// the stop position when playback started before it.
            /// </summary>
            private void Update()
            {
                if (!m_clock.IsRunning)
                {
                    return;
                }
                long end = MediaManager->GetDuration();
                if (m_stopPosition > m_position)
                {
                    end = System.Math.Min(end, m_stopPosition);
                }
                m_position += (long)(m_clock.Elapsed.Ticks * m_rate);
                m_clock.Restart();
                if (m_position >= end)
                {
                    m_position = end;
                    m_clock.Reset();
                }
                else if (m_position < 0)
                {
                    m_position = 0;
                    m_clock.Reset();
                }
            }

            protected override void FinalRelease()
            {
                lock (m_clock)
                {
                    m_clock.Reset();
                    StopTimer();
                }
                MediaManager->Release();
                SourceCache->Release();
            }
        }
    }
}
