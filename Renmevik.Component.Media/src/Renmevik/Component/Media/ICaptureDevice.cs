namespace Renmevik.Component.Media
{
    /// <summary>
    /// A capture device.
    /// </summary>
    public interface ICaptureDevice
    {
    }
}
