/*
 * Forwards sector added and sector deleted notifications from a presenter item navigator view
 * model to a native video player pointer, each by calling Module1.ler with that pointer and true.
 * The constructor subscribes and Dispose unsubscribes from the same view model, so once disposed
 * the view model no longer holds this object. LoadMatchUserState follows the same dispose pattern
 * and calls nym when disposed explicitly.
 */
using System;
using Renmevik.ViewModel.Tagger;

namespace dcp
{
    internal class PresenterItemNavigatorViewModelCallback : IDisposable
    {
        /// <summary>
        /// Kept so that RemoveEvents detaches from the same instance the constructor subscribed to.
        /// </summary>
        public IPresenterItemNavigatorViewModel m_vm;
        public unsafe ManagedVideoPlayer* m_callback;

        public unsafe PresenterItemNavigatorViewModelCallback(IPresenterItemNavigatorViewModel vm, ManagedVideoPlayer* pCallback)
        {
            m_vm = vm;
            m_callback = pCallback;
            vm.SectorAdded += OnSectorAdded;
            m_vm.SectorDeleted += OnSectorDeleted;
        }

        private void RemoveEvents()
        {
            m_vm.SectorAdded -= OnSectorAdded;
            m_vm.SectorDeleted -= OnSectorDeleted;
        }

        public unsafe void OnSectorAdded(object sender, SectorAddedEventArgs e)
        {
            // The pointer is copied to a local before the call, and GC.KeepAlive below keeps this
            // object reachable until Module1.ler has returned.
            ManagedVideoPlayer* callback = m_callback;
            _ = e.IsTaggingSessionRemoteEvent;
            _ = e.FilteredIndex;
            _ = e.Index;
            Module1.ler(callback, true);
            GC.KeepAlive(this);
        }

        public unsafe void OnSectorDeleted(object sender, SectorEventArgs e)
        {
            ManagedVideoPlayer* callback = m_callback;
            _ = e.FilteredIndex;
            _ = e.Index;
            Module1.ler(callback, true);
            GC.KeepAlive(this);
        }

        protected virtual void Dispose(bool disposing)
        {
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

internal partial class LoadMatchUserState : IDisposable
{
    public unsafe Standard.IAsyncResult* m_pAsyncResult;

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            nym();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
