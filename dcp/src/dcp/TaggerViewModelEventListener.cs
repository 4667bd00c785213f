/*
 * Connects the tagger view model's still shot event to a native video player pointer, subscribing
 * on construction and unsubscribing on Dispose.
 */
using System;
using Renmevik.ViewModel.Tagger;

namespace dcp
{
    internal partial class TaggerViewModelEventListener : IDisposable
    {
        /// <summary>
        /// Holds the exact delegate instance added in the constructor, which RemoveEvents reuses so
        /// that the same subscription is removed.
        /// </summary>
        public StillshotTakenHandler m_stillShotTakenHandler;
        public TaggerViewModel m_vm;
        public unsafe ManagedVideoPlayer* m_callback;

        public unsafe TaggerViewModelEventListener(TaggerViewModel vm, ManagedVideoPlayer* pCallback)
        {
            m_vm = vm;
            m_callback = pCallback;
            StillshotTakenHandler stillshotTakenHandler;
            stillshotTakenHandler = OnStillShotTaken;
            m_stillShotTakenHandler = stillshotTakenHandler;
            vm.StillshotTaken += stillshotTakenHandler;
        }

        private void RemoveEvents()
        {
            m_vm.StillshotTaken -= m_stillShotTakenHandler;
        }

        protected virtual void Dispose(bool disposing)
        {
            // When disposing is false the event stays attached, so the view model keeps
            // referencing this listener.
            if (disposing)
            {
                RemoveEvents();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
