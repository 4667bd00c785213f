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
            bool flag = false;
            try {
                this.m_iop = new MediaPropertiesRetriever.MediaPropertiesRetrieverInterop();
                df_CorePlayer.ISourceCache* ptr = ((SourceCacheAdapter)(dfSourceCache.m_iop.m_sourceCache)).op_Implicit();
                this.m_iop.m_sourceCache.op_Assign(ptr);
                flag = true;
            }
            finally {
                if (!flag) {
                    this.Dispose();
                }
            }
        }
        
        public unsafe MediaPropertiesRetriever(df_CorePlayer.ISourceCache* pSourceCache) {
            bool flag = false;
            try {
                MediaPropertiesRetriever.MediaPropertiesRetrieverInterop interop2 = new MediaPropertiesRetriever.MediaPropertiesRetrieverInterop();
                this.m_iop = interop2;
                interop2.m_sourceCache.op_Assign(pSourceCache);
                flag = true;
            }
            finally {
                if (!flag) {
                    this.Dispose();
                }
            }
        }
        
        protected override unsafe void DisposeDerived() {
            this.m_iop.m_sourceCache.op_Assign(((df_CorePlayer.ISourceCache*)(0UL)));
            MediaPropertiesRetriever.MediaPropertiesRetrieverInterop m_iop = this.m_iop;
            if ((m_iop != null)) {
                m_iop.Dispose();
            }
            this.m_iop = null;
        }
        
        public class MediaPropertiesRetrieverInterop : System.IDisposable {
            
            public readonly SourceCacheHandle m_sourceCache;
            
            public void Reset() {
            }
            
            [HandleProcessCorruptedStateExceptions()]
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
                if (A_0) {
                    try {
                    }
                    finally {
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
