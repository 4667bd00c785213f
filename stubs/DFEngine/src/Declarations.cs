// The engine's names that only 002's Module1 (native code, not run) names and the stand-in does not implement:
// declared, opaque.
namespace df_CorePlayer
{
    public struct ICorePlayerListener { }
}
namespace df_ImageDrawing
{
    public struct IGeometryShape { }
    public struct IImageSample { }
}
namespace df_log
{
    public enum LoggingLevel { }
}
namespace df_MixerSourcePlugIn
{
    public struct IFrameCallback { }
    public struct IImageTimelineObject { }
    public struct IMediaManagerCallback { }
    public struct IRenderingResource { }
    public struct ITimelineEventCallback { }
    public struct ITimeMappingCallback { }
}
