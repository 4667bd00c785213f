namespace Renmevik.Component.Media
{
    /// <summary>
    /// Which capture devices an enumerator lists.
    /// </summary>
    public enum CaptureDeviceEnumeratorKindEnum
    {
    }
}
