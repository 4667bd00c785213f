/*
 * The other half of BitmapHandle: its release, and BackBitmapNative, the handle that holds the Direct2D back bitmap.
 */
using System;
using System.Runtime.InteropServices;

public partial class BitmapHandle
{
    protected unsafe void Release()
    {
        ID2D1Bitmap* p = this.Pointer;
        this.Pointer = null;
        if (p != null)
        {
            Marshal.Release(new IntPtr(p));
        }
    }
}

public class BackBitmapNative : BitmapHandle
{
}
