/*
 * Puts a native implementation object, held through a raw pointer, behind the media
 * image-converter interface. The constructor allocates that object and disposes itself if the
 * allocation throws, so a partly built instance gives its resources back at once. The public
 * Dispose frees the native object, then runs the base Dispose in a finally block so it still runs
 * if freeing throws, and then suppresses finalization.
 */
namespace Renmevik.Component.MiriRia.Impl {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    
    
    internal partial class ImageConverter : Renmevik.Common.DisposableObject, Renmevik.Component.Media.IImageConverter {
        
        private unsafe ImageConverterImpl* pimpl;
        
        public unsafe ImageConverter() {
            bool constructed = false;
            try {
                this.pimpl = ((ImageConverterImpl*)(Module1.@new(1UL)));
                // Keeps this managed object reachable until the native pointer has been stored, so
                // it can't be collected while the constructor still runs.
                GC.KeepAlive(this);
                constructed = true;
            }
            finally {
                if (!constructed) {
                    this.Dispose();
                }
            }
        }
        
        private unsafe void ReleaseImpl() {
            Module1.delete(this.pimpl, 1UL);
            GC.KeepAlive(this);
        }
        
        protected override void DisposeDerived() {
        }
        
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                try {
                    this.ReleaseImpl();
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
