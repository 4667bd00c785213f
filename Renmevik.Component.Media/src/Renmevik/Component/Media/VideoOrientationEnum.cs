namespace Renmevik.Component.Media
{
    /// <summary>
    /// How a video's picture is turned, clockwise.
    /// </summary>
    public enum VideoOrientationEnum
    {
        Unknown,
        Normal,
        Rotated90,
        Rotated180,
        Rotated270
    }
}
