namespace Renmevik.Component.Media
{
    /// <summary>
    /// Records a scene from a capture device.
    /// </summary>
    public interface ISceneRecorder
    {
    }
}
