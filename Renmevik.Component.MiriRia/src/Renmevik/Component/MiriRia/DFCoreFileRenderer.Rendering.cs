/*
 * The other half of DFCoreFileRenderer: it renders a drawing document with its videos and images
 * from CueIn to CueOut into a file. The document's timeline is built in the renderer's own media
 * manager; the engine's file renderer writes it and ends the conversion through
 * OnRendererEndOfStream or OnRendererError.
 */
using System;
using df_CorePlayer;
using df_MixerSourcePlugIn;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia
{
    public partial class DFCoreFileRenderer
    {
        protected partial class DFCoreFileRendererInterop
        {
            public unsafe DFCoreFileRendererInterop()
            {
                m_coreFileRenderer = new CoreFileRendererWrapper(null);
                m_mediaManager = new OwnedMediaManagerHandle(null);
                m_timelineEventConfig = new TimelineEventConfigNative();
                m_sourceCache = new SourceCacheHandle();
                m_frameCanvas = new FrameCanvasRef();
                m_backBitmap = new BackBitmapNative();
            }
        }

        private TimelineObjectCreationVisitor m_timelineObjectCreationVisitor;

        /// <summary>
        /// A drawing document (InputDrawingDocument) is what this converter renders.
        /// </summary>
        public virtual bool Accepts(IConversionDocument conversionDocument)
        {
            return conversionDocument.InputDrawingDocument != null;
        }

        /// <summary>
        /// Stops the conversion under way; before the task has started the renderer, the task
        /// stops it when it does.
        /// </summary>
        public virtual unsafe void Cancel()
        {
            lock (m_lockObject)
            {
                ICoreFileRenderer* renderer = m_iop.m_coreFileRenderer.op_Implicit();
                m_isCancelling = m_task != null && !m_task.IsCompleted;
                if (m_isCancelling && renderer != null)
                {
                    renderer->Cancel();
                }
            }
        }

        public virtual unsafe MediaProgress Progress
        {
            get
            {
                lock (m_lockObject)
                {
                    ICoreFileRenderer* renderer = m_iop.m_coreFileRenderer.op_Implicit();
                    if (m_state == MediaConverterState.Completed)
                    {
                        return new MediaProgress(1.0);
                    }
                    if (renderer == null)
                    {
                        return new MediaProgress(0.0);
                    }
                    long current;
                    long total;
                    renderer->GetProgress(out current, out total);
                    return new MediaProgress(total > 0 ? (double)current / total : 0.0);
                }
            }
        }

        private unsafe bool CreateLowLevelConverter()
        {
            lock (m_lockObject)
            {
                m_error = null;
                m_drawingDocument = m_conversionDocument.InputDrawingDocument;
                IMediaManager* mediaManager = IMediaManager.Create();
                m_iop.m_mediaManager.op_Assign(mediaManager);
                mediaManager->Release();
                m_timelineObjectCreationVisitor = new TimelineObjectCreationVisitor(m_iop.m_mediaManager.op_Implicit(), m_layerIndex, m_videoAccelerationOption);
                m_timelineObjectCreationVisitor.VisitDocument(m_drawingDocument);
                m_timelineObjects = m_timelineObjectCreationVisitor.GetTimelineObjects();
                m_timelineDuration = m_iop.m_mediaManager.op_MemberSelection()->GetDuration();
                m_viewBox = TimelineObjectCreationVisitor.GetViewBox(m_drawingDocument);

                ICoreFileRenderer* renderer = ICoreFileRenderer.Create(m_iop.m_sourceCache.op_Implicit());
                m_iop.m_coreFileRenderer.op_Assign(renderer);
                renderer->Release();
                ConversionSettings settings = ConversionProfiles.CreateSettings(m_conversionDocument, null);
                if (settings.Width <= 0 || settings.Height <= 0)
                {
                    settings.Width = 1280;
                    settings.Height = 720;
                }
                return renderer->Start(settings, m_iop.m_mediaManager.op_Implicit(), m_viewBox.P00.X, m_viewBox.P00.Y, m_viewBox.P11.X, m_viewBox.P11.Y, OnRendererEndOfStream, OnRendererError) == 0 && (!m_isCancelling || renderer->Cancel() == 0);
            }
        }

        private unsafe void DestroyLowLevelConverter()
        {
            lock (m_lockObject)
            {
                m_iop.m_coreFileRenderer.op_Assign(null);
                if (m_timelineObjectCreationVisitor != null)
                {
                    foreach (Renmevik.Component.MediaCore.ITimelineObject timelineObject in m_timelineObjectCreationVisitor.GetTimelineObjects())
                    {
                        timelineObject.Dispose();
                    }
                    m_timelineObjectCreationVisitor.Dispose();
                    m_timelineObjectCreationVisitor = null;
                }
                m_timelineObjects = null;
                m_iop.m_mediaManager.op_Assign(null);
            }
        }

        private void OnRendererEndOfStream()
        {
            m_waitHandle.Set();
        }

        private void OnRendererError(int errorCode)
        {
            m_error = Renmevik.Component.ReporterLib.ExceptionFactory.CreateException("Async error", errorCode);
            m_waitHandle.Set();
        }

        private void SetState(MediaConverterState state)
        {
            MediaConverterState oldState = m_state;
            m_state = state;
            MediaConverterStateChangedHandler handler = m_stateChangedHandler;
            if (oldState != state && handler != null)
            {
                handler(this, m_conversionDocument, oldState, state);
            }
        }

        private void HandleCompletion()
        {
            if (m_isCancelling)
            {
                m_isCancelling = false;
                m_error = null;
                SetState(MediaConverterState.Cancelled);
            }
            else
            {
                SetState(m_error != null ? MediaConverterState.Failed : MediaConverterState.Completed);
            }
        }
    }
}
