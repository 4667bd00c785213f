using System;

namespace Renmevik.Model.Session
{
    /// <summary>
    /// Where the library keeps its documents and medias: turns the relative paths stored in
    /// documents into full ones and back.
    /// </summary>
    public interface IMediaManager
    {
        string DocumentDirBasePath { get; }
        string MediaRootDirBasePath { get; }
        string CachedMediaDirBasePath { get; }
        string DataCaptureTemplateDirPath { get; }
        string[] UnsupportedExtensions { get; set; }
        bool IsRelativeToMediaRootDirBasePath(string path);
        bool IsRelativeToMediaRootDirBasePath(Uri uri);
        string GetFullPath(string relativePath);
        string GetFullDocumentPath(string relativePath);
        string GetRelativePath(string fullPath);
        Uri GetAbsoluteUri(Uri relativeUri);
        Uri GetRelativeUri(Uri absoluteUri);
        IMediaInfo CreateMediaInfo(Uri mediaURL);
        long GetFileSizeInBytes(Uri mediaURL);
        string GetSafeFileName(string filename);
        string GetPathWithSafeFileName(string filepath);
    }

    /// <summary>
    /// Facts about one media: where its file is and how big it is. Init reads them.
    /// </summary>
    public interface IMediaInfo
    {
        void Init(object userState);
        string MediaPath { get; }
        string Filename { get; }
        bool FileExists { get; }
        long SizeInBytes { get; }
    }

    /// <summary>
    /// URL schemes of medias that are not files of the library.
    /// </summary>
    public static class MediaSchemes
    {
        public const string AssetsLibraryScheme = "assets-library";
        public const string HttpScheme = "http";
        public const string HttpsScheme = "https";
        public const string BufferScheme = "buffer";
    }
}
