/*
 * Implements the media-core visual-object factory interfaces on top of a reference-counted
 * disposable base, and each Create method returns its interface type's default value, which is
 * null. Disposal starts at the sealed public Dispose, which calls Dispose(true) and then
 * suppresses finalization; Dispose(true) releases this object's resources and then runs the base
 * Dispose.
 */
namespace Renmevik.Component.MiriRia {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    
    
    public class DrawingDocumentFrameCanvasRenderer : Renmevik.Common.RefCountedDisposableObject, Renmevik.Component.MediaCore.IVisualObjectFactory, Renmevik.Component.MediaCore.IVisualObjectFactory2, System.IDisposable {
        public DrawingDocumentFrameCanvasRenderer() {
        }
        
        private void ReleaseResources() {
        }
        
        public virtual Renmevik.Component.MediaCore.IGroupVisualObject CreateGroupVisualObject() {
            return default(Renmevik.Component.MediaCore.IGroupVisualObject);
        }
        
        public virtual Renmevik.Component.MediaCore.IShapeVisualObject CreateShapeVisualObject() {
            return default(Renmevik.Component.MediaCore.IShapeVisualObject);
        }
        
        public virtual Renmevik.Component.MediaCore.ITextVisualObject CreateTextVisualObject() {
            return default(Renmevik.Component.MediaCore.ITextVisualObject);
        }
        
        public virtual Renmevik.Component.MediaCore.IVideoVisualObject CreateVideoVisualObject(Renmevik.Component.MediaCore.IVideoTimelineObject videoTimelineObject) {
            return default(Renmevik.Component.MediaCore.IVideoVisualObject);
        }
        
        public virtual Renmevik.Component.MediaCore.IVideoCompositionVisualObject CreateVideoCompositionVisualObject(Renmevik.Component.MediaCore.IVideoCompositionTimelineObject videoCompositionTimelineObject) {
            return default(Renmevik.Component.MediaCore.IVideoCompositionVisualObject);
        }
        
        protected override void DisposeDerived() {
        }
        
        /// <summary>
        /// The attribute lets this method's exception handling see corrupted-state exceptions; when
        /// disposing is false, nothing is released.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                try {
                    this.ReleaseResources();
                }
                finally {
                    // Being in the finally block, the base Dispose runs even if ReleaseResources
                    // throws.
                    base.Dispose();
                }
            }
        }
        
        public sealed override void Dispose() {
            this.Dispose(true);
            // Cleanup has already run at this point, so the runtime is told not to finalize this
            // object as well.
            GC.SuppressFinalize(this);
        }
    }
}
