// The engine's names that only MiriRia's and dcp's Module1 (native code, not run) name and the stand-in does not
// implement: declared, opaque.
namespace df_ChannelIO
{
    public struct ICachedSourceInfo { }
    public struct Ratio { }
    public enum VideoOrientation { }
}
namespace df_CorePlayer
{
    public struct ICorePlayerListener { }
}
namespace df_io
{
    public struct IMediaControl
    {
        public enum LoopMode { LoopNone }
    }
    public struct IVideoPlayerCallback { }
    public struct IZoomControl
    {
        public enum LayoutMode { Auto }
    }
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
    public struct IMixerSourceConfig
    {
        public enum FrameType { }
    }
    public struct IMediaManagerCallback { }
    public struct IRenderingResource { }
    public struct ITimelineEventCallback { }
    public struct ITimeMappingCallback { }
}
