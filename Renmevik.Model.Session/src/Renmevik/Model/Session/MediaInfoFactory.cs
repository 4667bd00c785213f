using System;
using System.IO;

namespace Renmevik.Model.Session
{
    /// <summary>
    /// Creates the media info of a media URL; a relative URL names a file under the media manager's
    /// media folder.
    /// </summary>
    public static class MediaInfoFactory
    {
        public static IMediaInfo CreateMediaInfo(IMediaManager mediaManager, Uri mediaURL)
        {
            return new FileMediaInfo(mediaManager, mediaURL);
        }

        private class FileMediaInfo : IMediaInfo
        {
            private readonly IMediaManager m_mediaManager;
            private readonly Uri m_mediaURL;

            public FileMediaInfo(IMediaManager mediaManager, Uri mediaURL)
            {
                m_mediaManager = mediaManager;
                m_mediaURL = mediaURL;
            }

            public string MediaPath { get; private set; }
            public string Filename { get; private set; }
            public bool FileExists { get; private set; }
            public long SizeInBytes { get; private set; }

            public void Init(object userState)
            {
                MediaPath = m_mediaURL.IsAbsoluteUri ? m_mediaURL.LocalPath : m_mediaManager.GetFullPath(m_mediaURL.OriginalString);
                Filename = Path.GetFileName(MediaPath);
                var file = new FileInfo(MediaPath);
                FileExists = file.Exists;
                SizeInBytes = FileExists ? file.Length : 0;
            }
        }
    }
}
