namespace Renmevik.Model.Presenter
{
    /// <summary>
    /// Enumerates the different reasons for missing media
    /// </summary>
    public enum MediaMissingReason
    {
        /// <summary>
        /// Unknown reason
        /// </summary>
        UnknownReason,

        /// <summary>
        /// The file cannot be found.
        /// </summary>
        FileNotFound,

        /// <summary>
        /// There is not drive where the file can be located. 
        /// </summary>
        DriveNotConnected,

        /// <summary>
        /// The network is completely disconnected. 
        /// </summary>
        NetworkNotConnected,

        /// <summary>
        /// The name of the host is not reacheable. 
        /// </summary>
        NetworkHostUnreachable,

        /// <summary>
        /// The name of the host is not reacheable. 
        /// </summary>
        UnknownHost
    }
}
