using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Arguments of the player's notifications; the player itself carries the new values.
    /// </summary>
    public class VideoEventArgs : EventArgs
    {
    }
}
