using System;
using Renmevik.Model.Drawing;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Makes the image of a drawing document with its videos at the descriptor's position, to a
    /// file or in memory; the handler gets the outcome on the UI thread.
    /// </summary>
    public interface IImageComposer : IDisposable
    {
        void CreateFileImageAsync(IDocument drawingDocument, ThumbnailDescriptor thumbnailDescriptor, CreateFileImageCompletedHandler completedHandler, ICreateFileImageClientObject clientObject);

        void CreateMemoryImageAsync(IDocument drawingDocument, ThumbnailDescriptor thumbnailDescriptor, CreateMemoryImageCompletedHandler completedHandler, ICreateMemoryImageClientObject clientObject);
    }
}
