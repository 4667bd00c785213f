using Renmevik.Component.Media;

namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// The media of a video held in one file, which serves as its own preview.
    /// </summary>
    public class MediaDescriptor : IMediaDescriptor
    {
        private readonly string m_path;

        public MediaDescriptor(string path, VideoOrientationEnum videoOrientation)
        {
            m_path = path;
            VideoOrientation = videoOrientation;
        }

        public VideoOrientationEnum VideoOrientation { get; private set; }

        public MediaPathList GetMediaPath(PreviewSource previewSource)
        {
            return new MediaPathList(m_path);
        }
    }
}
