namespace Renmevik.Component.Media
{
    public enum MediaRecorderErrorType
    {
        DestinationCanNotBeCreated,
        RecordingDurationTooShort,
        RecordingProcessOverClientRequest,
        UnverifiableAudioState
    }
}
