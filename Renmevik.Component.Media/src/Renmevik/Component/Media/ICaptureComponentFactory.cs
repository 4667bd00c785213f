namespace Renmevik.Component.Media
{
    /// <summary>
    /// Makes the recorders of a media component.
    /// </summary>
    public interface ICaptureComponentFactory
    {
        ISceneRecorder CreateSceneRecorder(ICaptureDocument captureDocument);

        IAudioAnnotationRecorder CreateAudioAnnotationRecorder(ICaptureDocument captureDocument);

        ICaptureDeviceEnumerator CreateCaptureDeviceEnumerator(CaptureDeviceEnumeratorKindEnum kind);

        IEncodingProfileEnumerator CreateCaptureEncodingProfileEnumerator();

        IDataSourceRecorder CreateDataSourceRecorder();
    }
}
