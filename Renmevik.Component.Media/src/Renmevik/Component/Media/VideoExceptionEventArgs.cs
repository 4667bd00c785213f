using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Arguments of a player failure.
    /// </summary>
    public class VideoExceptionEventArgs : EventArgs
    {
        public Exception ErrorException { get; set; }

        /// <summary>
        /// What retries the failed operation, when it can be retried.
        /// </summary>
        public Action RecoveryAction { get; set; }
    }
}
