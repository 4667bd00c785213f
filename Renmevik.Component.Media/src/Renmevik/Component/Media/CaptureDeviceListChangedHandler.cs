namespace Renmevik.Component.Media
{
    public delegate void CaptureDeviceListChangedHandler();
}
