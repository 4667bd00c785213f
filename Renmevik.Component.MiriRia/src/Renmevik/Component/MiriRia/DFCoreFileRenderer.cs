/*
 * Converts a conversion document into a media file on a background task and reports state and
 * progress. Start stores the document, creates an auto-reset wait handle and launches a task. The
 * task builds the low-level converter, switches to the converting state and raises ProgressChanged
 * every 100 ms until the handle is signalled; any exception goes into Error before completion is
 * handled. Reset waits for that task, frees the task and the handle, and destroys the converter.
 * Native handles live in a nested interop object. The class also acts as a visual object factory
 * and as a callback listener whose callbacks mostly return fixed results.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Model.Drawing;
using DrawingObject = Renmevik.Component.MediaCore.DrawingObject;
using ITimelineObject = Renmevik.Component.MediaCore.ITimelineObject;
using df_CorePlayer;
using df_MixerSourcePlugIn;
using df_ChannelIO;
using df_ImageDrawing;
using IMediaConverter = Renmevik.Component.Media.IMediaConverter;
using IVideoTimelineObject = Renmevik.Component.MediaCore.IVideoTimelineObject;

namespace Renmevik.Component.MiriRia
{
    public partial class DFCoreFileRenderer : RefCountedDisposableObject, IVideoConverter, IVisualObjectFactory, IVisualObjectFactory2, IManagedCoreFileRendererListener, IManagedFrameCallback, IManagedTimelineEventCallback, IManagedTimeMappingCallback, IManagedMediaManagerCallback
    {
        /// <summary>
        /// Owns the native handles the renderer uses. Dispose runs the empty release step, then in
        /// a finally block disposes the handles in reverse order of declaration, from the back
        /// bitmap to the core file renderer. If one of those Dispose calls throws, the ones after
        /// it are skipped.
        /// </summary>
        protected partial class DFCoreFileRendererInterop : IDisposable
        {
            public readonly CoreFileRendererWrapper m_coreFileRenderer;
            public readonly OwnedMediaManagerHandle m_mediaManager;
            public readonly TimelineEventConfigNative m_timelineEventConfig;
            public readonly SourceCacheHandle m_sourceCache;
            public readonly FrameCanvasRef m_frameCanvas;
            public readonly BackBitmapNative m_backBitmap;

            public void ReleaseInteropResources()
            {
            }

            [HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
                if (disposing)
                {
                    try
                    {
                        ReleaseInteropResources();
                    }
                    finally
                    {
                        m_backBitmap.Dispose();
                        m_frameCanvas.Dispose();
                        m_sourceCache.Dispose();
                        m_timelineEventConfig.Dispose();
                        m_mediaManager.Dispose();
                        m_coreFileRenderer.Dispose();
                    }
                }
            }

            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }


        /// <summary>
        /// The invocation lists of the two events change only under the instance lock taken by the
        /// synchronized accessors.
        /// </summary>
        private MediaConverterStateChangedHandler m_stateChangedHandler;
        private MediaConverterProgressChangedHandler m_progressChangedHandler;
        /// <summary>
        /// Created in the constructor before the source cache is assigned into it.
        /// </summary>
        protected DFCoreFileRendererInterop m_iop;
        private IConversionDocument m_conversionDocument;
        private MediaConverterState m_state;
        /// <summary>
        /// Set by the background task when building the converter or the wait loop throws; read
        /// through Error.
        /// </summary>
        private Exception m_error;
        /// <summary>
        /// Created and started by Start; waited on, disposed and cleared by Reset.
        /// </summary>
        private System.Threading.Tasks.Task m_task;
        /// <summary>
        /// Signalled to end the progress loop; because it auto-resets, one Set releases one wait.
        /// </summary>
        private System.Threading.EventWaitHandle m_waitHandle;
        private double m_inputFileSize;
        private float m_audioVolume;
        private bool m_isCancelling;
        private unsafe WindowHandle* m_hWndParent;
        private bool m_isShuttingDown;
        private IDocument m_drawingDocument;
        private Dictionary<string, DrawingObject> m_drawingObjectMap;
        private List<ITimelineObject> m_timelineObjects;
        private Renmevik.Math.Rect2 m_viewBox;
        private Renmevik.Math.Rect2 m_viewPort;
        private long m_timelineDuration;
        private int m_layerIndex;
        private ValueType m_lockObject;
        private bool m_enableDebugInfoMode;
        private df_ChannelIO.VideoAccelerationOption m_videoAccelerationOption;

        /// <summary>
        /// Stores the parent window pointer and the debug flag, then assigns the source cache into
        /// the interop object. If that assignment throws, constructed stays false and the finally block
        /// disposes the half-built renderer before the exception propagates.
        /// </summary>
        public unsafe DFCoreFileRenderer(ISourceCache* pSourceCache, WindowHandle* hWndParent, [MarshalAs(UnmanagedType.U1)] bool enableDebugInfo)
        {
            this.m_iop = new DFCoreFileRendererInterop();
            this.m_hWndParent = hWndParent;
            this.m_isShuttingDown = false;
            this.m_timelineObjects = null;
            this.m_layerIndex = 0;
            m_lockObject = (ValueType)(int)16742263;
            this.m_enableDebugInfoMode = enableDebugInfo;
            this.m_videoAccelerationOption = default(df_ChannelIO.VideoAccelerationOption);
            var constructed = false;
            try
            {
                this.m_iop.m_sourceCache.op_Assign(pSourceCache);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    this.Dispose();
                }
            }
        }

        private void ReleaseRendererResources()
        {
        }

        /// <summary>
        /// This function is called to start the conversion process.
        /// </summary>
        /// <param name="conversionDocument">Document to convert.</param>
        public virtual void Start(IConversionDocument conversionDocument)
        {
            this.m_conversionDocument = conversionDocument;
            // Created unsignalled, so the task's progress loop runs until something sets the
            // handle.
            this.m_waitHandle = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);
            // The task is stored in m_task before it starts, so a later Reset always finds it to
            // wait on.
            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(new Action(this.DoConversionAndWaitCompletion));
            this.m_task = task;
            task.Start();
        }

        /// <summary>
        /// This function is called to reset the conversion and free resources.
        /// </summary>
        public virtual void Reset()
        {
            System.Threading.Tasks.Task task;
            System.Threading.EventWaitHandle handle;
            // With no wait handle, Start was never called or Reset already ran, and only the
            // converter is destroyed.
            if (this.m_waitHandle != null)
            {
                task = this.m_task;
                if (task != null)
                {
                    // Waits with no timeout (-1), so Reset blocks until the task body returns;
                    // that requires the wait handle to be signalled or an exception inside the
                    // task.
                    task.Wait(-1);
                    task.Dispose();
                    this.m_task = null;
                }
                handle = this.m_waitHandle;
                if (handle != null)
                {
                    handle.Dispose();
                }
                this.m_waitHandle = null;
            }
            // Runs whether or not there was a task to wait for.
            this.DestroyLowLevelConverter();
        }

        /// <summary>
        /// Gets the converter state.
        /// </summary>
        public virtual MediaConverterState State
        {
            get
            {
                return m_state;
            }
        }

        /// <summary>
        /// The occured error when the status is MediaConverterState.Error.
        /// </summary>
        public virtual Exception Error
        {
            get
            {
                return m_error;
            }
        }
        
        /// <summary>
        /// The handler is invoked when the state changes.
        /// </summary>
        public virtual event MediaConverterStateChangedHandler StateChanged
        {
            // Synchronized locks this instance, so concurrent add and remove calls cannot lose a
            // handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_stateChangedHandler = (MediaConverterStateChangedHandler)Delegate.Combine(this.m_stateChangedHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_stateChangedHandler = (MediaConverterStateChangedHandler)Delegate.Remove(this.m_stateChangedHandler, value);
            }
        }

        /// <summary>
        /// The handler is invoked when the progress has changed.
        /// </summary>
        public virtual event MediaConverterProgressChangedHandler ProgressChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_progressChangedHandler = (MediaConverterProgressChangedHandler)Delegate.Combine(this.m_progressChangedHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_progressChangedHandler = (MediaConverterProgressChangedHandler)Delegate.Remove(this.m_progressChangedHandler, value);
            }
        }

        [SpecialName]
        protected virtual void raise_ProgressChanged(IMediaConverter converter)
        {
            // Reading the field once into a local avoids a null call when the last handler is
            // removed between the check and the call.
            MediaConverterProgressChangedHandler handler = this.m_progressChangedHandler;
            if (handler != null)
            {
                handler(converter);
            }
        }

        /// <summary>
        /// Task body. Any exception from building the converter or from the loop is stored in
        /// m_error instead of faulting the task, so Reset's Wait does not rethrow it.
        /// HandleCompletion runs on both paths. When CreateLowLevelConverter returns false, an
        /// InvalidProgramException becomes the stored error.
        /// </summary>
        private void DoConversionAndWaitCompletion()
        {
            try
            {
                if (!this.CreateLowLevelConverter())
                {
                    throw new InvalidProgramException("Not implemented");
                }
                this.SetState(MediaConverterState.Converting);
                // WaitOne(100) returns false on each 100 ms timeout, which raises one progress
                // event; a signal ends the loop. A conversion lasting 1 second raises about ten
                // progress events.
                while (!this.m_waitHandle.WaitOne(100))
                {
                    this.raise_ProgressChanged(this);
                }
            }
            catch (Exception exception)
            {
                this.m_error = exception;
            }
            this.HandleCompletion();
        }

        private void NotifyProgressPercent(long current, long total)
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseRendererResources();
                    if (this.m_iop != null)
                    {
                        this.m_iop.Dispose();
                    }
                }
                finally
                {
                    base.Dispose();
                }
            }
        }

        /// <summary>
        /// Dispose the managed resources.
        /// </summary>
        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This factory produces no group, shape, text or composition visual objects: those methods
        /// return null.
        /// </summary>
        public virtual Renmevik.Component.MediaCore.IGroupVisualObject CreateGroupVisualObject()
        {
            return null;
        }

        public virtual Renmevik.Component.MediaCore.IShapeVisualObject CreateShapeVisualObject()
        {
            return null;
        }

        public virtual Renmevik.Component.MediaCore.ITextVisualObject CreateTextVisualObject()
        {
            return null;
        }

        public virtual Renmevik.Component.MediaCore.IImageVisualObject CreateImageVisualObject(Renmevik.Component.MediaCore.IImageTimelineObject imageTimelineObject)
        {
            // The visual object is built from the timeline object's Id together with the timeline
            // object itself; the video overload below does the same.
            return new ImageVisualObject(imageTimelineObject.Id, imageTimelineObject);
        }

        public virtual Renmevik.Component.MediaCore.IImageVisualObject CreateImageVisualObject(string path)
        {
            // Path-based images are not supported here, so this always throws.
            throw new NotSupportedException();
        }

        public virtual Renmevik.Component.MediaCore.IVideoVisualObject CreateVideoVisualObject(Renmevik.Component.MediaCore.IVideoTimelineObject videoTimelineObject)
        {
            return new VideoVisualObject(videoTimelineObject.Id, videoTimelineObject);
        }

        public virtual Renmevik.Component.MediaCore.IVideoCompositionVisualObject CreateVideoCompositionVisualObject(Renmevik.Component.MediaCore.IVideoCompositionTimelineObject videoCompositionTimelineObject)
        {
            return null;
        }

        public virtual Renmevik.Component.MediaCore.ILiveVideoVisualObject CreateLiveVideoVisualObject(string captureDevicePath, Renmevik.Component.Media.VideoOrientation orientation)
        {
            // Live capture is not supported, so this always throws.
            throw new NotSupportedException();
        }

        public virtual unsafe int OnDisplayReady(IUnknown* pClientObject)
        {
            // Always returns 1 and ignores the client object.
            return 1;
        }

        /// <summary>
        /// Called when an image is ready to be displayed. This method will be called for every different image
        /// that should be displayed, including user's setting changes.
        /// </summary>
        /// <param name="pCoreFileRendererImage">Core file renderer image interface.</param>
        public virtual unsafe int OnImageReady(IUnknown* pClientObject, ICorePlayerImage* pCoreFileRendererImage)
        {
            // Returns a fixed negative result without touching the image, unlike the zero that
            // most of the other callbacks return.
            return -2147467263;
        }

        /// <summary>
        /// Called when a new image will be rendered and a change of the interface is required before calling DirectX's
        /// Present.
        /// </summary>
        public virtual unsafe int PreRenderFrame(IUnknown* pClientObject)
        {
            return 0;
        }

        /// <summary>
        /// Called after Present is called and an image has been rendered.
        /// </summary>
        public virtual unsafe int PostRenderFrame(IUnknown* pClientObject)
        {
            return 0;
        }

        /// <summary>
        /// Called at each frame.
        /// </summary>
        public virtual int OnFramePresented()
        {
            return 0;
        }

        /// <summary>
        /// Get the current duration from low level converter.
        /// </summary>
        /// <returns>The current duration.</returns>
        public virtual long GetRenderingDuration()
        {
            // Returns the stored field directly; nothing here queries the converter.
            return m_timelineDuration;
        }

        /// <summary>
        /// Called each time that an allocation of an IImagePlayer changed state.
        /// </summary>
        public virtual unsafe int OnTimelineObjectAllocationChanged(int layerIndex, df_MixerSourcePlugIn.ITimelineObject* pTimelineObject, [MarshalAs(UnmanagedType.U1)] bool isAllocated)
        {
            // This callback and the stream callbacks below ignore their arguments and return 0.
            return 0;
        }

        /// <summary>
        /// Called each time that an stream media started or stopped buffering.
        /// </summary>
        /// <param name="layerIndex">The layer index.</param>
        public virtual unsafe int OnStreamMediaBufferingChanged(int layerIndex, df_MixerSourcePlugIn.ITimelineObject* pTimelineObject, [MarshalAs(UnmanagedType.U1)] bool isBuffering)
        {
            return 0;
        }

        /// <summary>
        /// Called each time that an stream media reached its end of stream.
        /// </summary>
        /// <param name="layerIndex">The layer index.</param>
        public virtual unsafe int OnStreamMediaEndOfStream(int layerIndex, df_MixerSourcePlugIn.ITimelineObject* pTimelineObject)
        {
            return 0;
        }

        /// <summary>
        /// Called each time that an stream media reached an error.
        /// </summary>
        public virtual unsafe int OnStreamMediaError(int layerIndex, df_MixerSourcePlugIn.ITimelineObject* pTimelineObject, int errorCode)
        {
            return 0;
        }

        /// <summary>
        /// Called each time that an stream media first sample in the stream has the given time.
        /// </summary>
        /// <param name="layerIndex">The layer index.</param>
        public virtual unsafe int OnStreamMediaFirstSampleInStream(int layerIndex, df_MixerSourcePlugIn.ITimelineObject* pTimelineObject, long firstSampleTime, int streamIndex)
        {
            return 0;
        }

        protected void Init()
        {
        }
    }
}
