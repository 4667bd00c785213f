namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Draws a text.
    /// </summary>
    public interface ITextVisualObject : IVisualObject
    {
    }
}
