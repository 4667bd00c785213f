namespace Renmevik.Component.Media
{
    /// <summary>
    /// What a player can do.
    /// </summary>
    public interface IVideoPlayerCapabilities
    {
        /// <summary>
        /// How far before a play range's end the player stops.
        /// </summary>
        long PlayToOffset { get; }
    }
}
