/*
 * Reads the properties of a media file through the engine, as the library stores them: the size
 * is the transformed size (see VideoOrientation), so that a turned video keeps its orientation.
 */
using df_CorePlayer;
using Renmevik.Component.Media;
using Renmevik.Library.Base;

namespace Renmevik.Component.MiriRia
{
    internal static class MediaPropertiesReader
    {
        /// <summary>
        /// Throws MediaFailedException when the file is no media the engine can open.
        /// </summary>
        internal static MediaProperties ToMediaProperties(SourceInfo info, string path)
        {
            if (info == null)
            {
                throw new MediaFailedException(MediaFailedErrorType.CannotOpenFile) { Url = path };
            }
            MediaProperties properties = new MediaProperties();
            int width = info.Width;
            int height = info.Height;
            switch (info.Rotation)
            {
                case 90:
                    properties.Width = -height;
                    properties.Height = width;
                    break;
                case 180:
                    properties.Width = -width;
                    properties.Height = -height;
                    break;
                case 270:
                    properties.Width = height;
                    properties.Height = -width;
                    break;
                default:
                    properties.Width = width;
                    properties.Height = height;
                    break;
            }
            properties.Duration = info.Duration;
            properties.FrameType = info.IsInterlaced ? MediaProperties.FrameTypeKind.Interlaced : MediaProperties.FrameTypeKind.Progressive;
            properties.FramesPerSecond = info.FrameRateDenominator > 0 ? (double)info.FrameRateNumerator / info.FrameRateDenominator : 0.0;
            return properties;
        }
    }
}
