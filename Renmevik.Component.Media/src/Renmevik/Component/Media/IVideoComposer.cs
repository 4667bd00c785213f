using Renmevik.Common;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// The shared composition of a media component's players; each owner holds one reference.
    /// </summary>
    public interface IVideoComposer : IRefCountedDisposable
    {
    }
}
