/*
 * Runs a video conversion on a background task. Start stores the document, creates an auto-reset
 * signal and launches the worker. The worker records the input file size, builds the low-level
 * converter, then polls the signal every 100 ms and raises ProgressChanged each time the wait
 * times out. OnEndOfStream or OnError sets the signal to end the wait, and the worker then always
 * runs the completion handling. Any failure on the worker is kept in Error rather than thrown, and
 * Reset waits for the worker before releasing the task, the signal and the low-level converter.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.IO;
using System.Threading.Tasks;
using Renmevik.Component.Media;
using Renmevik.Common;

namespace Renmevik.Component.MiriRia.Impl
{
    partial class VideoConverter : DisposableObject, IVideoConverter
    {
        public unsafe VideoConverter(float audioVolume, [MarshalAs(UnmanagedType.U1)] bool enableDebugInfo, df_ChannelIO.VideoAccelerationOption videoAccelerationOption)
        {
            // The fields are set before any native allocation, so a Dispose triggered by a failed
            // allocation sees consistent values.
            m_state = MediaConverterState.Unstarted;
            m_error = null;
            m_audioVolume = audioVolume;
            m_isCancelling = false;
            m_enableDebugInfo = enableDebugInfo;
            m_videoAccelerationOption = videoAccelerationOption;

            bool constructed = false;
            try
            {
                // Allocates an 8-byte native block, and the next lines clear it, so pimpl ends up
                // holding either a zeroed block or null.
                VideoConverterImpl* video_converter_impl_ptr = (VideoConverterImpl*)(Module1.AllocateBytes(8uL));
                bool initialized = false;
                VideoConverterImpl* result;
                try
                {
                    if (video_converter_impl_ptr != null)
                    {
                        *(long*)video_converter_impl_ptr = 0L;
                        result = video_converter_impl_ptr;
                        // initialized is set on both paths, so the finally frees the block only if an
                        // exception escapes before either assignment.
                        initialized = true;
                    }
                    else
                    {
                        result = null;
                        initialized = true;
                    }
                }
                finally
                {
                    if (!initialized)
                    {
                        Module1.delete(video_converter_impl_ptr, 8uL);
                    }
                }
                pimpl = (result);
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                // If any step above threw, the partly built object is disposed before the
                // exception leaves the constructor.
                if (!constructed)
                {
                    this.Dispose();
                }
            }
        }

        public virtual void Start(IConversionDocument conversionDocument)
        {
            m_conversionDocument = conversionDocument;

            // AutoReset means each Set releases one wait and then clears itself; the handle must
            // exist before the task starts, because OnEndOfStream and OnError signal it.
            m_waitHandle = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

            // The task is stored before it starts, so once Start returns, Reset always finds it in
            // m_task.
            Task task = new Task(DoConversionAndWaitCompletion);
            m_task = task;
            task.Start();
        }

        public virtual void Reset()
        {
            if (m_waitHandle != null)
            {
                Task task = m_task;
                if (task != null)
                {
                    // -1 waits with no timeout, so Reset blocks until the worker has finished its
                    // completion handling.
                    task.Wait(-1);
                    Task currentTask = m_task;
                    if (currentTask != null)
                    {
                        currentTask.Dispose();
                    }
                    m_task = null;
                }
                System.Threading.EventWaitHandle event_wait_handle = m_waitHandle;
                if (event_wait_handle != null)
                {
                    event_wait_handle.Dispose();
                }
                m_waitHandle = null;
            }

            this.DestroyLowLevelConverter();
        }

        public virtual MediaConverterState State
        {
            get
            {
                return m_state;
            }
        }

		public virtual Exception Error
        {
			get
			{
				return m_error;
			}
        }

        private MediaConverterState m_state;

        private Exception m_error;

        public virtual event MediaConverterStateChangedHandler StateChanged;

        public virtual event MediaConverterProgressChangedHandler ProgressChanged;

        protected virtual void raise_ProgressChanged(IMediaConverter converter)
        {
            MediaConverterProgressChangedHandler handler = this.ProgressChanged;
            if (handler != null)
            {
                handler(converter);
            }
        }

        public void OnEndOfStream()
        {
            // Valid only between Start and Reset; at any other time m_waitHandle is null.
            m_waitHandle.Set();
        }

        public void OnError(int errorCode)
        {
            // The error is stored before the signal is set, so the worker already sees it when it
            // leaves its wait loop.
            m_error = Renmevik.Component.ReporterLib.ExceptionFactory.CreateException("Async error", errorCode);
            m_waitHandle.Set();
        }

        public void NotifyProgressPercent(long current, long total)
        {
        }

        private void DoConversionAndWaitCompletion()
        {
            try
            {
                FileInfo info = new FileInfo(m_conversionDocument.InputPath.LocalPath);
                // If the input file does not exist, FileInfo.Length throws FileNotFoundException;
                // the catch below keeps it in m_error.
                m_inputFileSize = info.Length;

                if (this.CreateLowLevelConverter())
                {
                    SetState(MediaConverterState.Started);
                    // WaitOne(100) returns false after 100 ms without a signal, so listeners get
                    // roughly ten ProgressChanged calls per second until end of stream or an
                    // error.
                    while (!m_waitHandle.WaitOne(100) )
                    {
                        raise_ProgressChanged(this);
                    }
                }
                else
                {
                    // Thrown inside the try, so it ends up in m_error like any other failure.
                    throw new InvalidProgramException("Not implemented");
                }
            }
            catch (Exception e)
            {
                m_error = e;
            }

            // Runs after both success and failure, since every exception above is caught.
            HandleCompletion();
        }

        /// <summary>
        /// The managed Dispose Method.
        /// </summary>
        /// 
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The low-level converter is destroyed first, then Cleanup runs; base.Dispose
                    // still runs in the finally if either of them throws.
                    DestroyLowLevelConverter();
                    this.Cleanup();
                }
                finally
                {
                    base.Dispose();
                }
            }
        }



        /// <summary>
        /// The public Dispose Method
        /// </summary>
        /// 
        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        IConversionDocument m_conversionDocument;

        unsafe private VideoConverterImpl* pimpl;

        Task m_task;

        System.Threading.EventWaitHandle m_waitHandle;

        double m_inputFileSize;
        float m_audioVolume;

        bool m_isCancelling;
        bool m_enableDebugInfo;

        df_ChannelIO.VideoAccelerationOption m_videoAccelerationOption;
    }



}
