/*
 * A listener to the global cache, held for dcp's native half; what it listens to is in the native
 * half, which is absent. Its holder disposes it.
 */
using System;

internal class GlobalCacheListener : IDisposable
{
    public void Dispose()
    {
    }
}
