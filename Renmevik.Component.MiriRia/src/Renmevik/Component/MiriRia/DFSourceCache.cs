/*
 * Reference-counted owner of a source cache handle, which it keeps in a nested interop object.
 * When the base class asks for derived cleanup, the handle is assigned zero, the interop object is
 * disposed and the reference is dropped. The interop object's Dispose runs its empty release step
 * first, then disposes the handle in a finally block.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Renmevik.Common;
using df_CorePlayer;

namespace Renmevik.Component.MiriRia
{
    public class DFSourceCache : RefCountedDisposableObject
    {
        public DFSourceCacheInterop m_iop;

        protected unsafe override void DisposeDerived()
        {
            this.m_iop.m_sourceCache.op_Assign(null);
            DFSourceCacheInterop interop = this.m_iop;
            if (interop != null)
            {
                interop.Dispose();
            }
            this.m_iop = null;
        }

        public class DFSourceCacheInterop : IDisposable
        {
            public readonly SourceCacheHandle m_sourceCache;

            public void ReleaseSourceCacheInterop()
            {
            }

            [HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
                if (disposing)
                {
                    try
                    {
                        ReleaseSourceCacheInterop();
                    }
                    finally
                    {
                        m_sourceCache?.Dispose();
                    }
                }
            }

            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
