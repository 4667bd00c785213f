using System;
using Renmevik.Component.Media;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Media
{
    public delegate void VideoPlayerErrorHandler(object sender, VideoExceptionEventArgs e);

    public delegate void CueOutReachedHandler();

    public delegate void PlayToSectorReachedHandler(IPresenterItemSector sector);

    public delegate void AudioRecorderStateChangedHandler(IAnnotatableItem annotatableItem, RecorderState oldState, RecorderState newState, Exception error);
}
