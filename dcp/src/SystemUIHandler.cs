/*
 * The handler of the system's user interface, held for dcp's native half; what it handles is in
 * the native half, which is absent. Its holder disposes it.
 */
using System;

internal class SystemUIHandler : IDisposable
{
    public void Dispose()
    {
    }
}
