namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Makes the visual objects of a drawing from paths.
    /// </summary>
    public interface IVisualObjectFactory2
    {
    }
}
