using Renmevik.Common;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Where the media of a medialess document come from while it is recorded.
    /// </summary>
    public interface IMediaBufferSource : IRefCountedDisposable
    {
    }
}
