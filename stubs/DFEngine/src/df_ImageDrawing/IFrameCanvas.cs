/*
 * Stand-in for the native DF media engine (see README): the canvas that drawings are painted on.
 * The stand-in paints no vector drawings; the object only counts its references.
 */
using System;
using DFEngine;

namespace df_ImageDrawing
{
    public unsafe struct IFrameCanvas
    {
        private IntPtr m_object;

        public uint Release()
        {
            return NativeObject.From<FrameCanvasObject>(m_object).Release();
        }

        private sealed class FrameCanvasObject : NativeObject
        {
        }
    }
}
