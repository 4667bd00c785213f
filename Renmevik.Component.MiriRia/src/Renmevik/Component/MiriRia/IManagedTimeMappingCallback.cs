namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// Asked by the native engine for the rendering duration.
    /// </summary>
    public interface IManagedTimeMappingCallback
    {
    }
}
