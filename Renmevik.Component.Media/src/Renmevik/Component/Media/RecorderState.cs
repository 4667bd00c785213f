namespace Renmevik.Component.Media
{
    /// <summary>
    /// The state of a recorder: idle, started (waiting for its first samples), recording, paused.
    /// </summary>
    public enum RecorderState
    {
        Idle,
        Started,
        Recording,
        Paused
    }
}
