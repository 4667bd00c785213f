using System;

namespace Renmevik.ViewModel
{
    /// <summary>
    /// Base of the view models that hold something to release: the first Dispose runs
    /// DisposeDerived, later calls do nothing.
    /// </summary>
    public class DisposableViewModelBase : ViewModelBase, IDisposable
    {
        private bool m_isDisposed;

        public void Dispose()
        {
            if (m_isDisposed)
            {
                return;
            }
            m_isDisposed = true;
            DisposeDerived();
        }

        /// <summary>
        /// Releases what the derived view model holds; called once.
        /// </summary>
        protected virtual void DisposeDerived()
        {
        }
    }
}
