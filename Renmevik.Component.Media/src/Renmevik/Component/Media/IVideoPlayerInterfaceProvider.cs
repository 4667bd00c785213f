using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// A video player, seen through its facets.
    /// </summary>
    public interface IVideoPlayerInterfaceProvider : IDisposable
    {
    }
}
