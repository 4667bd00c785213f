using System;

namespace Renmevik.Component.Media
{
    public delegate void RecorderStateChangedHandler(IAudioAnnotationRecorder recorder, RecorderState oldState, RecorderState newState, Exception error);
}
