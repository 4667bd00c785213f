namespace Renmevik.MediaServerUploadService.Core
{
    /// <summary>
    /// Error numbers that a server gives as the reason of a fault.
    /// </summary>
    public enum ServerErrors
    {
        /// <summary>The file is being written by another request; retrying at once does not help.</summary>
        SourceFileInUse = 36
    }
}
