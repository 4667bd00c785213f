namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// Told by the native engine when a timeline object is allocated or freed.
    /// </summary>
    public interface IManagedMediaManagerCallback
    {
    }
}
