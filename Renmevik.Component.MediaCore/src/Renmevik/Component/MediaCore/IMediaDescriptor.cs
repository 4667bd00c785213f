using Renmevik.Component.Media;

namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// The media of a video: its files and its orientation.
    /// </summary>
    public interface IMediaDescriptor
    {
        VideoOrientationEnum VideoOrientation { get; }

        MediaPathList GetMediaPath(PreviewSource previewSource);
    }
}
