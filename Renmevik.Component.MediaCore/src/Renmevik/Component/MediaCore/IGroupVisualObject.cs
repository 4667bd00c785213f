namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Draws a group of visual objects.
    /// </summary>
    public interface IGroupVisualObject : IVisualObject
    {
    }
}
