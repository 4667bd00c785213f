using System.IO;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Called when an image asked of an image composer is ready in memory, as JPEG data.
    /// </summary>
    public delegate void CreateMemoryImageCompletedHandler(bool success, MemoryStream image, ICreateMemoryImageClientObject clientObject);
}
