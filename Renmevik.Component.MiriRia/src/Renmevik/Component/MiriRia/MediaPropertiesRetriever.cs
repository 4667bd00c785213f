/*
 * Implements the media-properties retriever interface around a native source-cache pointer kept in
 * the handle of a nested interop object. Each constructor creates that interop object and assigns
 * the pointer into its handle, taken either from another DFSourceCache's handle or passed in
 * directly, and disposes itself if any step throws. Teardown in DisposeDerived sets the handle to
 * null, disposes the interop object, which disposes the handle, and then drops the interop
 * reference.
 */
namespace Renmevik.Component.MiriRia {
    using Renmevik.Component.Media;
    using Renmevik.Component.ReporterLib;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    
    
    public partial class MediaPropertiesRetriever : Renmevik.Common.RefCountedDisposableObject, Renmevik.Component.Media.IMediaPropertiesRetriever {
        
        private MediaPropertiesRetriever.MediaPropertiesRetrieverInterop m_iop;
        
        public unsafe MediaPropertiesRetriever(DFSourceCache dfSourceCache, Renmevik.Component.ReporterLib.IComponentLogger componentLogger) {
            bool constructed = false;
            try {
                this.m_iop = new MediaPropertiesRetriever.MediaPropertiesRetrieverInterop();
                // op_Implicit reads the raw pointer out of the other cache's handle, so after the
                // assignment both handles hold the same native cache pointer.
                df_CorePlayer.ISourceCache* sourceCache = dfSourceCache.m_iop.m_sourceCache.op_Implicit();
                this.m_iop.m_sourceCache.op_Assign(sourceCache);
                constructed = true;
            }
            finally {
                if (!constructed) {
                    this.Dispose();
                }
            }
        }
        
        public unsafe MediaPropertiesRetriever(df_CorePlayer.ISourceCache* pSourceCache) {
            bool constructed = false;
            try {
                MediaPropertiesRetriever.MediaPropertiesRetrieverInterop interop = new MediaPropertiesRetriever.MediaPropertiesRetrieverInterop();
                this.m_iop = interop;
                interop.m_sourceCache.op_Assign(pSourceCache);
                constructed = true;
            }
            finally {
                if (!constructed) {
                    this.Dispose();
                }
            }
        }
        
        protected override unsafe void DisposeDerived() {
            // The handle is set to null before the interop object is disposed, so it no longer
            // holds the cache pointer when its own Dispose runs.
            this.m_iop.m_sourceCache.op_Assign(null);
            MediaPropertiesRetriever.MediaPropertiesRetrieverInterop interop = this.m_iop;
            if ((interop != null)) {
                interop.Dispose();
            }
            // Clearing m_iop leaves no reference to the disposed interop object.
            this.m_iop = null;
        }
        
        public class MediaPropertiesRetrieverInterop : System.IDisposable {
            
            public readonly SourceCacheHandle m_sourceCache;
            
            public void Reset() {
            }
            
            [HandleProcessCorruptedStateExceptions()]
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
                if (disposing) {
                    try {
                    }
                    finally {
                        // The null-conditional call skips disposal when the handle field is null.
                        this.m_sourceCache?.Dispose();
                    }
                }
            }
            
            public void Dispose() {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
