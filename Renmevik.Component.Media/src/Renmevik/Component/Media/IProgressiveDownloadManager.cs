namespace Renmevik.Component.Media
{
    /// <summary>
    /// Downloads a remote media while it plays.
    /// </summary>
    public interface IProgressiveDownloadManager
    {
    }
}
