/*
 * The other half of UnknownHandle: its release, and ContextNative, the handle that holds a COM rendering context.
 */
using System;
using System.Runtime.InteropServices;

public partial class UnknownHandle
{
    protected unsafe void Release()
    {
        IUnknown* p = this.Pointer;
        this.Pointer = null;
        if (p != null)
        {
            Marshal.Release(new IntPtr(p));
        }
    }
}

public class ContextNative : UnknownHandle
{
}
