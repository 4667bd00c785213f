using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// A video player, seen through its facets. SectionNavigation is null while no document is
    /// open.
    /// </summary>
    public interface IVideoPlayerInterfaceProvider : IDisposable
    {
        IVideoPlayer VideoPlayer { get; }

        IVideoPlayerTransportBasic VideoPlayerTransportBasic { get; }

        IVideoPlayerCapabilities VideoPlayerCapabilities { get; }

        IVideoPlayerEvents VideoPlayerEvents { get; }

        ISectionNavigation SectionNavigation { get; }

        ISectionPlayRange SectionPlayRange { get; }
    }
}
