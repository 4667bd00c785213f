namespace Renmevik.Component.Media
{
    /// <summary>
    /// Orientation of a video. A transformed size is the picture's size turned with the video:
    /// (w, h) when upright, (-h, w) turned by 90 degrees, (-w, -h) by 180 and (h, -w) by 270.
    /// </summary>
    public sealed class VideoOrientation
    {
        private VideoOrientation()
        {
        }

        public static VideoOrientationEnum GetVideoOrientationFromTransformedSize(int width, int height)
        {
            if (width == 0 || height == 0)
            {
                return VideoOrientationEnum.Unknown;
            }
            if (width > 0)
            {
                return height > 0 ? VideoOrientationEnum.Normal : VideoOrientationEnum.Rotated270;
            }
            return height > 0 ? VideoOrientationEnum.Rotated90 : VideoOrientationEnum.Rotated180;
        }
    }
}
