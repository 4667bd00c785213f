using System;
using Renmevik.Common;
using Renmevik.Model.Session;
using System.Linq;
using System.IO;

namespace Renmevik.Model.LocalSession
{
    public class MediaManager : IMediaManager
    {
        private ILibrarySession m_librarySession;

        public MediaManager(ILibrarySession librarySession)
        {
            m_librarySession = Guard.ArgumentNull(nameof(librarySession), librarySession);
        }

        #region Public Properties

        /// <summary>
        /// Returns the document folder base path
        /// </summary>
        public string DocumentDirBasePath
        {
            get { return m_librarySession.DocumentBasePath; }
        }

        /// <summary>
        /// Returns the media root folder base path
        /// </summary>
        public string MediaRootDirBasePath
        {
            get { return m_librarySession.MediaBasePath; }
        }

        public string CachedMediaDirBasePath
        {
            get { return m_librarySession.CachedMediaBasePath; }
        }

        public string DataCaptureTemplateDirPath
        {
            get { return m_librarySession.DataCaptureTemplateBasePath; }
        }


        public bool IsRelativeToMediaRootDirBasePath(string path)
        {
            if (string.IsNullOrEmpty(MediaRootDirBasePath) == true)
            {
                return false;
            }

            return path.StartsWith(MediaRootDirBasePath) && (path.Length == MediaRootDirBasePath.Length
                || Path.IsPathRooted(path.Substring(MediaRootDirBasePath.Length)) || Path.IsPathRooted(MediaRootDirBasePath.Substring(MediaRootDirBasePath.Length - 1)));
        }

        public bool IsRelativeToMediaRootDirBasePath(System.Uri uri)
        {
            return IsRelativeToMediaRootDirBasePath(uri.LocalPath);
        }

        /// <summary>
        /// Returns an root path based (full) path given a relative path
        /// to the root path - only support for things like e.g. C:\my\path\file.mpg
        /// is provided (and not for network location paths like \\myserver\sourcefile.avi).
        /// If path is rooted - null will be returned.
        /// </summary>
        /// <param name="relativePath">Relative path to be used to construct a root path based absolute path</param>
        /// <returns>Absolute path based upon root path or null if the path is rooted</returns>
        public string GetFullPath(string relativePath)
        {
            //
            // Check if path is media asset library path => return as is
            //
            if (relativePath.StartsWith(MediaSchemes.AssetsLibraryScheme))
            {
                return relativePath;
            }

            //
            // Check if path is part of a HTTP/HTTPS URL - it never can be 
            // part of the local data folder => return as is.
            //
            if (relativePath.StartsWith(MediaSchemes.HttpScheme) ||
                relativePath.StartsWith(MediaSchemes.HttpsScheme))
            {
                return relativePath;
            }

            //
            // Check if path is part of a buffer URL => return as is.
            //
            if (relativePath.StartsWith(MediaSchemes.BufferScheme))
            {
                return relativePath;
            }

            //
            // Check if path is relative to local data folder
            //
            if (System.IO.Path.IsPathRooted(relativePath) == false)
            {
                //
                // Create a full path to the local data folder taking
                // into account to platform the app is run under
                //
                string fullpath = System.IO.Path.Combine(MediaRootDirBasePath, relativePath);

                return fullpath;
            }

            return null;
        }

        /// <summary>
        /// Returns an document base path based (full) path given a relative path
        /// to the root path (this can be an absolute path like e.g. C:\my\path\library.plo
        /// or a relative path like myfolder\library.plo).
        /// If path is rooted - null will be returned.
        /// </summary>
        /// <param name="relativePath">Relative path to be used to construct a root path based absolute path</param>
        /// <returns>Absolute path based upon root path or null if the path is rooted</returns>
        public string GetFullDocumentPath(string relativePath)
        {
            if (System.IO.Path.IsPathRooted(relativePath) == false)
            {
                return System.IO.Path.Combine(DocumentDirBasePath, relativePath);
            }

            return null;
        }

        /// <summary>
        /// Returns an root path based relative path assuming that the passed path
        /// is a valid full path rooted to C:\Users\username\AppData\Local\Renmevik) e.g. to C:\my\path\file.ext.
        /// If the passed path can not be made a relative path the passed in path will be returned unchanged.
        /// </summary>
        /// <param name="fullPath">Full path to be used to construct a relative path to the local data folder</param>
        /// <returns>Relative path based upon the root path or the unchanged path if it cannot</returns>
        public string GetRelativePath(string fullPath)
        {
            //
            // Check if file path is located below data folder
            //
            if (IsRelativeToMediaRootDirBasePath(fullPath))
            {
                string relativePath = fullPath.Substring(MediaRootDirBasePath.Length, fullPath.Length - MediaRootDirBasePath.Length);

                if (System.IO.Path.IsPathRooted(relativePath))
                {
                    //
                    // Strip off leading hatch character normally
                    //
                    relativePath = relativePath.Substring(1, relativePath.Length - 1);
                }

                return relativePath;
            }

            //
            // Path is not below root path => return unchanged
            //
            return fullPath;
        }

        /// <summary>
        /// Takes the media root path based base URI and appends
        /// it to the relative media URI resulting in one absolute
        /// root path based URI.
        /// If the paased in path is absolute and a known scheme like
        /// e.g. smb://myshare/file.avi its returned unchanged.
        /// </summary>
        /// <param name="relativeUri">URI to be converted to an absolute URI</param>
        /// <returns>Absolute URI to be used to access a file</returns>
        public Uri GetAbsoluteUri(Uri relativeUri)
        {
            //
            // Check for known scheme (AsstesLibrary) that might e.g.
            // use a URI like assets-library://asset/asset.MP4?id=1000000005&ext=mp4
            // to identify an asset inside the Assets library under iOS devices. We never
            // append this type of scheme with our root path => return unchanged.
            //
            if (relativeUri.IsAbsoluteUri && relativeUri.Scheme != null && !string.IsNullOrEmpty(relativeUri.Scheme))
            {
                if (relativeUri.Scheme == MediaSchemes.AssetsLibraryScheme)
                {
                    return relativeUri;
                }
            }

            string seperator = String.Empty;
            seperator += System.IO.Path.DirectorySeparatorChar;
            string mediaURIBasePath = MediaRootDirBasePath;
            if (!mediaURIBasePath.EndsWith(seperator))
            {
                mediaURIBasePath = mediaURIBasePath + System.IO.Path.DirectorySeparatorChar;
            }

            return new Uri(new Uri(mediaURIBasePath), relativeUri.IsAbsoluteUri ? relativeUri : new Uri(Uri.UnescapeDataString(relativeUri.OriginalString), UriKind.Relative));
        }

        /// <summary>
        /// Takes the local media root path URI and the absolute
        /// URI and creates a relative URI from both.
        /// </summary>
        /// <param name="absoluteUri">URI to be converted to a relative URI</param>
        /// <returns>Relative media URI to be stored with a library file</returns>
        public Uri GetRelativeUri(Uri absoluteUri)
        {
            string seperator = String.Empty;
            seperator += System.IO.Path.DirectorySeparatorChar;
            string mediaURIBasePath = MediaRootDirBasePath;
            if (!mediaURIBasePath.EndsWith(seperator))
            {
                mediaURIBasePath = mediaURIBasePath + System.IO.Path.DirectorySeparatorChar;
            }

            return new Uri(mediaURIBasePath).MakeRelativeUri(absoluteUri);
        }

        #endregion


        #region IMediaManager Members

        /// <summary>
        /// Create a media information object that can be used
        /// to query detailed information about a given media URL
        /// (e.g. video width, computer unique-id).
        /// </summary>
        /// <returns>A media information object</returns>
        public IMediaInfo CreateMediaInfo(System.Uri mediaURL)
        {
            return MediaInfoFactory.CreateMediaInfo(this, mediaURL);
        }

        /// <summary>
        /// Get the size of the media file associated with the mediaURL.
        /// </summary>
        /// <param name="mediaURL">The URL pointing to the media file.</param>
        /// <returns>The file size in bytes.</returns>
        public long GetFileSizeInBytes(System.Uri mediaURL)
        {
            IMediaInfo mediaInfo = CreateMediaInfo(mediaURL);
            mediaInfo.Init(null);

            return mediaInfo.SizeInBytes;
        }

        /// <summary>
        /// Get file name without possible unsupported chars in a file name. Currently
        /// only windows user defined invalid chars. This API is to be expanded to
        /// clear other chars if required
        /// </summary>
        /// <param name="filename"> file name to clean </param>
        /// <returns> clean file name that can be used for saving on the file system </returns>
        public string GetSafeFileName(string filename)
        {
            Char replaceChar = '_';
            string unsupportedChars = new string(Path.GetInvalidFileNameChars()) + "%#&;+¦£€";

            foreach (char invalidChar in unsupportedChars.ToCharArray())
                filename = filename.Replace(invalidChar, replaceChar);
            return filename;
        }

        /// <summary>
        /// Get file path with safe/clean file name; no path elements are changed diretly
        /// </summary>
        /// <param name="filepath">full file path</param>
        /// <returns></returns>
        public string GetPathWithSafeFileName(string filepath)
        {
            string sourceFileName = Path.GetFileName(filepath);
            string safeFileName = GetSafeFileName(sourceFileName);

            if (sourceFileName == safeFileName)
                return filepath;
            return filepath.Substring(0, filepath.Length - sourceFileName.Length) + safeFileName;
        }

        #endregion

        public string[] UnsupportedExtensions { get; set; }
    }
}
