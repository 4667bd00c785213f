namespace Renmevik.Component.Media
{
    /// <summary>
    /// Transport state of a player. A player that is not playing is stopped, whatever its position.
    /// </summary>
    public enum TransportState
    {
        Stopped = 0,
        Playing = 1,
        PLAYING = Playing
    }
}
