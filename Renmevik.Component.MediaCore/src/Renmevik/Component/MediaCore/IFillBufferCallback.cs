namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Fills the buffers of a player that renders on its own clock.
    /// </summary>
    public interface IFillBufferCallback
    {
    }
}
