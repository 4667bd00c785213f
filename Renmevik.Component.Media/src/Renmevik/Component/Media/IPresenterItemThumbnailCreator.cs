using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Makes the thumbnail of a scene from its video.
    /// </summary>
    public interface IPresenterItemThumbnailCreator : IDisposable
    {
    }
}
