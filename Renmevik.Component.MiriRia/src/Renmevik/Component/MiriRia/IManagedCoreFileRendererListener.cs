namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// The renderer's side of the native file renderer's notifications.
    /// </summary>
    public interface IManagedCoreFileRendererListener
    {
    }
}
