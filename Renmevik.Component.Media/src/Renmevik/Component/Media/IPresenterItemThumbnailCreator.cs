using System;
using Renmevik.Model.Presenter;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Makes the thumbnail of a scene from its video.
    /// </summary>
    public interface IPresenterItemThumbnailCreator : IDisposable
    {
        void CreateThumbnail(IPresenterItemScene scene, ThumbnailDescriptor thumbnailDescriptor);
    }
}
