namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Draws visual objects.
    /// </summary>
    public interface IDrawingDevice
    {
    }
}
