namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Draws a composition of videos.
    /// </summary>
    public interface IVideoCompositionVisualObject : IVisualObject
    {
    }
}
