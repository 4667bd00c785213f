using System;

namespace Renmevik.Common
{
    /// <summary>
    /// A disposable shared by several owners: each AddRef needs one more Dispose before the object
    /// is released.
    /// </summary>
    public interface IRefCountedDisposable : IDisposable
    {
        void AddRef();

        event RefCountedObjectDisposedHandler RefCountedObjectDisposed;
    }
}
