using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Arguments of an audio player failure.
    /// </summary>
    public class AudioExceptionEventArgs : EventArgs
    {
    }
}
