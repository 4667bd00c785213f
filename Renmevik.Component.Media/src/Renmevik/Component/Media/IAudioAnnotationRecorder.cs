namespace Renmevik.Component.Media
{
    /// <summary>
    /// Records audio annotations.
    /// </summary>
    public interface IAudioAnnotationRecorder
    {
    }
}
