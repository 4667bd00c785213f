/*
 * Holds CPU and GPU version numbers and an initialized flag, all cleared by the constructor. Each
 * getter calls InitVersions before returning its stored field, so it returns whatever that call
 * leaves there.
 */
namespace Renmevik.Component.MiriRia {
    public partial class IntelMediaSDKInfo {
        
        private bool m_initialized;
        
        private int m_cpuVersion;
        
        private int m_gpuVersion;
        
        public IntelMediaSDKInfo() {
            this.m_initialized = false;
            this.m_cpuVersion = 0;
            this.m_gpuVersion = 0;
        }
        
        public int GetCPUVersion() {
            this.InitVersions();
            return this.m_cpuVersion;
        }
        
        public int GetGPUVersion() {
            this.InitVersions();
            return this.m_gpuVersion;
        }
    }
}
