using System;
using System.IO;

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
    }
}
