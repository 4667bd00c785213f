namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// A drawing painted over the video.
    /// </summary>
    public class DrawingObject
    {
    }
}
