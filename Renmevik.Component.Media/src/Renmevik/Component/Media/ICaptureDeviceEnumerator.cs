using System.Collections.Generic;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Lists capture devices.
    /// </summary>
    public interface ICaptureDeviceEnumerator
    {
        List<ICaptureDevice> CaptureDevices { get; }

        event CaptureDeviceListChangedHandler CaptureDeviceListChanged;
    }
}
