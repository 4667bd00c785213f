using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Arguments of the audio player's notifications.
    /// </summary>
    public class AudioEventArgs : EventArgs
    {
    }
}
