/*
 * Holds an input Uri, a logger and a pointer to a native extractor object, and manages their
 * disposal. The public Dispose goes through Dispose(true), whose finally block reaches the base
 * Dispose even if ReleaseResources throws. The native object itself is released in the
 * DisposeDerived override.
 */
namespace Renmevik.Component.MiriRia.Impl {
    using Renmevik.Component.Media;
    using Renmevik.Component.ReporterLib;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    
    
    public class ImageExtractor : Renmevik.Common.DisposableObject, System.IDisposable {
        
        private System.Uri m_inputPath;
        
        private Renmevik.Component.ReporterLib.IComponentLogger m_logger;
        
        private unsafe ImageExtractorImpl* pimpl;
        
        private void ReleaseResources() {
        }
        
        protected override unsafe void DisposeDerived() {
            ImageExtractorImpl* impl = this.pimpl;
            // A null pointer skips both native calls, so an extractor without a native object is
            // disposed without touching native memory.
            if ((impl != null)) {
                // Module1.glq is called while the object is still allocated; delete then frees it.
                Module1.glq(impl);
                Module1.delete(impl, 24UL);
            }
            GC.KeepAlive(this);
        }
        
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                try {
                    this.ReleaseResources();
                }
                finally {
                    base.Dispose();
                }
            }
        }
        
        public sealed override void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
