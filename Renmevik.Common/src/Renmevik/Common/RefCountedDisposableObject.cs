using System.Threading;

namespace Renmevik.Common
{
    /// <summary>
    /// Disposable object with a reference count that starts at one. Dispose drops one reference;
    /// the last one runs DisposeDerived and raises RefCountedObjectDisposed.
    /// </summary>
    public abstract class RefCountedDisposableObject : DisposableObject, IRefCountedDisposable
    {
        private int m_refCount = 1;

        public event RefCountedObjectDisposedHandler RefCountedObjectDisposed;

        public void AddRef()
        {
            Interlocked.Increment(ref m_refCount);
        }

        public override void Dispose()
        {
            if (Interlocked.Decrement(ref m_refCount) != 0)
            {
                return;
            }
            base.Dispose();
            RefCountedObjectDisposedHandler handler = RefCountedObjectDisposed;
            if (handler != null)
            {
                handler(this);
            }
        }
    }
}
