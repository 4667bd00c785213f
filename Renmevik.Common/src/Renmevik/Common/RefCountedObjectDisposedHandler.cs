namespace Renmevik.Common
{
    /// <summary>
    /// Raised when the last reference of a reference-counted object has been disposed.
    /// </summary>
    public delegate void RefCountedObjectDisposedHandler(IRefCountedDisposable obj);
}
