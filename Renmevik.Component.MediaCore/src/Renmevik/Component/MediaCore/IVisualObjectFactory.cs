namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Makes the visual objects of a drawing.
    /// </summary>
    public interface IVisualObjectFactory
    {
    }
}
