/*
 * Holds a raw pointer to a native frame canvas, starting null; Dispose calls Release only when
 * disposing is true, then suppresses finalization.
 */
using Renmevik.Component.MiriRia;
using df_ImageDrawing;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class FrameCanvasHandle : IDisposable
{
    protected unsafe IFrameCanvas* Pointer;

	protected unsafe FrameCanvasHandle()
    {
        this.Pointer = null;
    }

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Release();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
