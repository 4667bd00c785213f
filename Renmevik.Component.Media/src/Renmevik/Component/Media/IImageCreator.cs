using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Makes still images of a video; CreateFileImage returns false when no image was written.
    /// </summary>
    public interface IImageCreator : IDisposable
    {
        bool CreateFileImage(Uri mediaUri, FrameRate frameRate, VideoOrientationEnum orientation, ThumbnailDescriptor thumbnailDescriptor);
    }
}
