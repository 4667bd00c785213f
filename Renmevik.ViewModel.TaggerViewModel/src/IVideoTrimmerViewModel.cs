using System;
using System.ComponentModel;

using Renmevik.Component.Media;
using Renmevik.Library.Base;

using Renmevik.ViewModel.Media;


namespace Renmevik.ViewModel.Tagger
{
    public interface IVideoTrimmerViewModel : IMainViewModel, IViewModelBase, Renmevik.Windows.Input.ICommandBinding, INotifyPropertyChanged, IDisposable
    {
        // a video player view model provider
        IVideoPlayerViewModel VideoPlayerViewModel { get; }


        // indicates whether the conversion can be cancelled
        bool CanCancel { get; }


        // indicates whether the conversion can be started
        bool CanStart { get; }


        // the currently selected source cue-in position
        long CueIn { get; set; }


        // the currently selected source cue-out position
        long CueOut { get; set; }


        // the progress of the conversion as a value between 0.0 and 1.0
        float ConversionProgress { get; }


        // the last error that caused the conversion to fail
        Exception LastError { get; }


        event EventHandler               Canceled;
        event EventHandler<DCPReference> Finished;
        event EventHandler               Failed;


        // toggles the play state
        void TogglePlayPause();


        // cancels the conversion
        void Cancel();


        // starts the conversion
        void Start();
    }
}
