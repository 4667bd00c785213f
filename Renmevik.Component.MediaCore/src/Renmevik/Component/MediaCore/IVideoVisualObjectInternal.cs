namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// The engine's side of a video visual object.
    /// </summary>
    public interface IVideoVisualObjectInternal
    {
    }
}
