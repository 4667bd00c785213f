namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Draws the video of a capture device.
    /// </summary>
    public interface ILiveVideoVisualObject : IVisualObject
    {
    }
}
