/*
 * The other half of VideoConverter: the low-level converter is the engine's file renderer, kept
 * in the 8-byte native block pimpl, which ends the conversion through OnEndOfStream or OnError.
 * The final state is Cancelled after Cancel, Failed when an error was kept, else Completed.
 */
using System;
using df_CorePlayer;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia.Impl
{
    partial class VideoConverter
    {
        private unsafe ISourceCache* m_sourceCache;

        /// <summary>
        /// A file (InputPath) is what this converter converts.
        /// </summary>
        public virtual bool Accepts(IConversionDocument conversionDocument)
        {
            return conversionDocument.InputPath != null;
        }

        /// <summary>
        /// Stops the conversion under way; before the worker has started the renderer, the
        /// worker stops it when it does.
        /// </summary>
        public virtual unsafe void Cancel()
        {
            m_isCancelling = m_task != null && !m_task.IsCompleted;
            ICoreFileRenderer* renderer = LowLevelConverter;
            if (m_isCancelling && renderer != null)
            {
                renderer->Cancel();
            }
        }

        public virtual unsafe MediaProgress Progress
        {
            get
            {
                ICoreFileRenderer* renderer = LowLevelConverter;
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

        private unsafe ICoreFileRenderer* LowLevelConverter
        {
            get { return pimpl != null ? *(ICoreFileRenderer**)pimpl : null; }
        }

        private unsafe bool CreateLowLevelConverter()
        {
            m_error = null;
            m_sourceCache = ISourceCache.Create();
            ICoreFileRenderer* renderer = ICoreFileRenderer.Create(m_sourceCache);
            *(ICoreFileRenderer**)pimpl = renderer;
            ConversionSettings settings = ConversionProfiles.CreateSettings(m_conversionDocument, m_sourceCache->GetSourceInfo(m_conversionDocument.InputPath.LocalPath));
            settings.AudioVolume = m_audioVolume;
            return renderer->Start(settings, null, 0.0, 0.0, 1.0, 1.0, OnEndOfStream, OnError) == 0 && (!m_isCancelling || renderer->Cancel() == 0);
        }

        private unsafe void DestroyLowLevelConverter()
        {
            ICoreFileRenderer* renderer = LowLevelConverter;
            if (renderer != null)
            {
                *(ICoreFileRenderer**)pimpl = null;
                renderer->Release();
            }
            if (m_sourceCache != null)
            {
                m_sourceCache->Release();
                m_sourceCache = null;
            }
        }

        private unsafe void Cleanup()
        {
            if (pimpl != null)
            {
                Module1.delete(pimpl, 8uL);
                pimpl = null;
            }
        }

        private void SetState(MediaConverterState state)
        {
            MediaConverterState oldState = m_state;
            m_state = state;
            MediaConverterStateChangedHandler handler = StateChanged;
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
