namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Draws an image.
    /// </summary>
    public interface IImageVisualObject : IVisualObject
    {
    }
}
