/*
 * Disposable wrapper around a native timeline object handle. When disposing is true, Dispose runs
 * an empty release step and then disposes the handle in a finally block, so the handle is disposed
 * even if that step throws. With disposing false nothing is released. Finalization is suppressed
 * after disposal.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using df_MixerSourcePlugIn;

namespace Renmevik.Component.MiriRia
{
    public class NativeVideoTimelineObjectWrapper : IDisposable
    {
        /// <summary>
        /// Low level implementation.
        /// </summary>
        public readonly NativeTimelineObjectHandle m_nativeTimelineObject;

        public void ReleaseNativeTimelineObject()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseNativeTimelineObject();
                }
                finally
                {
                    m_nativeTimelineObject?.Dispose();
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
