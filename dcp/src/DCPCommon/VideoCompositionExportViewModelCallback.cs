/*
 * Relays the outcome of a video composition export to a native publish job. On finish the exported
 * match goes to Module1.khd, on cancel khe is called and on failure khf, each with the stored job
 * pointer. Handlers are attached in the constructor and detached in Dispose, so the pointer must
 * stay valid until then, because any event raised before disposal hands it to native code.
 */
using System;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Tagger;

namespace DCPCommon
{
    internal class VideoCompositionExportViewModelCallback : IDisposable
    {
        public IVideoCompositionExportViewModel m_vm;
        public unsafe SaveComparisonPublishJob* m_callback;

        public unsafe VideoCompositionExportViewModelCallback(
          IVideoCompositionExportViewModel vm,
          SaveComparisonPublishJob* pCallback)
        {
            this.m_vm = vm;
            this.m_callback = pCallback;
            vm.ExportCancelled += new ExportCancelledHandler(this.ExportCancelled);
            vm.ExportFailed += new ExportFailedHandler(this.ExportFailed);
            vm.ExportFinished += new ExportFinishedHandler(this.ExportFinished);
        }

        /// <summary>
        /// Removing newly built delegates works because delegate equality compares target and
        /// method, so each one matches the delegate added in the constructor.
        /// </summary>
        private void RemoveEvents()
        {
            this.m_vm.ExportCancelled -= new ExportCancelledHandler(this.ExportCancelled);
            this.m_vm.ExportFailed -= new ExportFailedHandler(this.ExportFailed);
            this.m_vm.ExportFinished -= new ExportFinishedHandler(this.ExportFinished);
        }

        public unsafe void ExportFinished(IPresenterItemMatch match)
        {
            SaveComparisonPublishJob* callback = this.m_callback;
            Module1.khd(callback, match);
            // Keeps this object reachable until the native call that uses its pointer has
            // returned.
            GC.KeepAlive((object) this);
        }

        public unsafe void ExportCancelled()
        {
            Module1.khe(this.m_callback);
            GC.KeepAlive((object) this);
        }

        public unsafe void ExportFailed()
        {
            Module1.khf(this.m_callback);
            GC.KeepAlive((object) this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                this.RemoveEvents();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object) this);
        }
    }
}
