namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// What the platform's video playback can do.
    /// </summary>
    public interface IPlatformVideoCapabilities
    {
    }
}
