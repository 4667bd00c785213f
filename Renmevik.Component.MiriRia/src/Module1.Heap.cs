/*
 * The part of Module1 that the managed MiriRia classes reach: the native heap (operator new and
 * delete, on the process heap, zeroed) and the destructors of the native implementation objects,
 * which hold nothing here. The rest of Module1 is native code, compiled and not run.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe void* AllocateBytes(ulong _Bytes)
    {
        return @new(_Bytes);
    }

    internal static unsafe void* @new(ulong size)
    {
        IntPtr block = Marshal.AllocHGlobal(new IntPtr((long)size));
        byte* bytes = (byte*)block;
        for (ulong i = 0; i < size; i++)
        {
            bytes[i] = 0;
        }
        return (void*)block;
    }

    internal static unsafe void delete(void* block, ulong size)
    {
        Marshal.FreeHGlobal(new IntPtr(block));
    }

    internal static unsafe void flr(DrawingDeviceImpl* drawingDeviceImpl)
    {
    }

    internal static unsafe void glq(ImageExtractorImpl* imageExtractorImpl)
    {
    }
}
