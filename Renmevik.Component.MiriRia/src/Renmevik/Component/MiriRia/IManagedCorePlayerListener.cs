namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// The player's side of the native player's notifications (image ready, end of stream, rendering).
    /// </summary>
    public interface IManagedCorePlayerListener
    {
    }
}
