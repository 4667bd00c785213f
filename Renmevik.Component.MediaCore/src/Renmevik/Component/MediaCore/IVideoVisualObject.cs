namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Draws a video.
    /// </summary>
    public interface IVideoVisualObject : IVisualObject
    {
    }
}
