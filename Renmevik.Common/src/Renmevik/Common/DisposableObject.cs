using System;

namespace Renmevik.Common
{
    /// <summary>
    /// Base of the disposable objects: the first Dispose runs DisposeDerived, later calls do nothing.
    /// </summary>
    public abstract class DisposableObject : IDisposable
    {
        private bool m_isDisposed;

        public virtual void Dispose()
        {
            if (m_isDisposed)
            {
                return;
            }
            m_isDisposed = true;
            DisposeDerived();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases what the derived class holds; called once.
        /// </summary>
        protected virtual void DisposeDerived()
        {
        }
    }
}
