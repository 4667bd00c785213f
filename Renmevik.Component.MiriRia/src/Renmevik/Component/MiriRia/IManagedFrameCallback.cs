namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// Told by the native engine when a frame is presented.
    /// </summary>
    public interface IManagedFrameCallback
    {
    }
}
