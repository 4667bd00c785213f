using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// An image to make of a video: at Position (reference time), fitting in MaxSize pixels on its
    /// longer side, with a JPEG Quality from 0 to 1, written to DestPath.
    /// </summary>
    public class ThumbnailDescriptor
    {
        public ThumbnailDescriptor()
        {
            Quality = 0.8;
        }

        public long Position { get; set; }

        public double MaxSize { get; set; }

        public double Quality { get; set; }

        public Uri DestPath { get; set; }
    }
}
