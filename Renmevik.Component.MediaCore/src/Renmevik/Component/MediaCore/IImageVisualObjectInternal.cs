namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// The engine's side of an image visual object.
    /// </summary>
    public interface IImageVisualObjectInternal
    {
    }
}
