using System;
using System.IO;
using Renmevik.Common;
using Renmevik.Model.Presenter;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Helpers for the media files of a document.
    /// </summary>
    public static class MediaHelper
    {
        /// <summary>
        /// The path of a media file named fileName plus extension in directory; with
        /// createDirectory, the directory is created when missing.
        /// </summary>
        public static Uri BuildMediaFileName(string directory, string fileName, string extension, bool createDirectory)
        {
            if (createDirectory && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            return new Uri(Path.Combine(directory, fileName + extension));
        }

        /// <summary>
        /// Where and how large the thumbnail of a sector is made: a JPEG in its scene's media
        /// folder, named after the time, the sector's cue-in and the size (480 pixels at most, the
        /// video's size when fullSize).
        /// </summary>
        public static ThumbnailDescriptor CreateThumbnailDescriptor(IPresenterItemSector sector, bool fullSize)
        {
            return CreateSectorImageDescriptor(sector, fullSize, string.Empty);
        }

        /// <summary>
        /// The same for the image of a sector's drawing over its frame.
        /// </summary>
        public static ThumbnailDescriptor CreateDrawingImageThumbnailDescriptor(IPresenterItemSector sector, bool fullSize)
        {
            return CreateSectorImageDescriptor(sector, fullSize, "_Drawing");
        }

        private static ThumbnailDescriptor CreateSectorImageDescriptor(IPresenterItemSector sector, bool fullSize, string suffix)
        {
            ThumbnailDescriptor thumbnailDescriptor = new ThumbnailDescriptor();
            thumbnailDescriptor.Position = sector.CueIn;
            thumbnailDescriptor.MaxSize = fullSize ? 0 : 480;
            IPresenterItemSegment segment = sector as IPresenterItemSegment;
            string directory = segment != null && segment.ParentScene != null ? segment.ParentScene.MediaRootDir : Path.GetTempPath();
            string fileName = DataFormatter.CreateUniversalSortableNameFromDateTime(DateTime.UtcNow) + "_" + sector.CueIn + "_" + (int)thumbnailDescriptor.MaxSize + suffix;
            thumbnailDescriptor.DestPath = BuildMediaFileName(directory, fileName, ".jpg", true);
            return thumbnailDescriptor;
        }
    }
}
