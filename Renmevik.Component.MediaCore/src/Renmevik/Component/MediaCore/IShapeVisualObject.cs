namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Draws a shape.
    /// </summary>
    public interface IShapeVisualObject : IVisualObject
    {
    }
}
