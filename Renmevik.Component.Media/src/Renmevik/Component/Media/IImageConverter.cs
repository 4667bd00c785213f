using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Converts images: Convert writes the source image as a JPEG that fits in the profile's size,
    /// and returns false when it could not.
    /// </summary>
    public interface IImageConverter : IDisposable
    {
        bool Convert(Uri source, Uri target, ImageEncodingProfile encodingProfile);
    }
}
