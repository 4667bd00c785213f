/*
 * Disposable wrapper around the ContextNative handle m_unknown. Dispose runs the empty release
 * step, then disposes that handle in a finally block, so the handle is disposed even if the step
 * throws. With disposing false nothing happens.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using df_MixerSourcePlugIn;

namespace Renmevik.Component.MiriRia
{
    public class IUnknownWrapper : IDisposable
    {
        /// <summary>
        /// Low level implementation.
        /// </summary>
        public readonly ContextNative m_unknown;

        public void ReleaseUnknownObject()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseUnknownObject();
                }
                finally
                {
                    m_unknown?.Dispose();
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
