using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Arguments of a player failure.
    /// </summary>
    public class VideoExceptionEventArgs : EventArgs
    {
        public Exception ErrorException { get; set; }
    }
}
