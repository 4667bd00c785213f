namespace Renmevik.Component.Media
{
    /// <summary>
    /// State of an audio player.
    /// </summary>
    public enum AudioPlayerState
    {
    }
}
