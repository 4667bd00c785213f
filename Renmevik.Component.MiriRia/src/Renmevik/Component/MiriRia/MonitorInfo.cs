/*
 * Records one display monitor for the media monitor-info interface. It stores a native monitor
 * handle, a primary-device flag, a bounding Rect, a description and a device path. The constructor
 * sets them all once, and they are read back through getters only.
 */
namespace Renmevik.Component.MiriRia {
    using System.Runtime.InteropServices;
    using System.Windows;
    using Renmevik.Component.Media;
    
    
    public class MonitorInfo : Renmevik.Component.Media.IMonitorInfo {
        
        private unsafe HMONITOR__* m_hMonitor;
        
        private bool m_isPrimaryDevice;
        
        private System.Windows.Rect m_rectMonitor;
        
        private string m_description;
        
        private string m_devicePath;
        
        public unsafe MonitorInfo(HMONITOR__* hMonitor, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool isPrimaryDevice, string description, string devicePath, System.Windows.Rect* rectMonitor) {
            this.m_hMonitor = hMonitor;
            this.m_isPrimaryDevice = isPrimaryDevice;
            // The Rect is copied out of the caller's memory, so later changes there do not reach
            // this object; the pointer must be valid when the constructor runs.
            this.m_rectMonitor = *rectMonitor;
            this.m_description = description;
            this.m_devicePath = devicePath;
        }
        
        public virtual string Description {
            get {
                return this.m_description;
            }
        }
        
        public virtual string DevicePath {
            get {
                return this.m_devicePath;
            }
        }
        
        /// <summary>
        /// Returns the description, so a list or debug view shows the monitor by that text; a null
        /// description gives null.
        /// </summary>
        public override string ToString() {
            return this.Description;
        }
        
        public virtual System.Windows.Rect RectMonitor {
            get {
                return this.m_rectMonitor;
            }
        }
        
        public virtual bool IsPrimaryDevice {
            // U1 marshals the returned bool as a single byte.
            [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
            get {
                return this.m_isPrimaryDevice;
            }
        }
    }
}
