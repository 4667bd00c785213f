using System;
using System.ComponentModel;

using Renmevik.ViewModel.Media;

using Renmevik.Model.Presenter;

using Renmevik.Math;

using Renmevik.Component.Media;

namespace Renmevik.ViewModel.Tagger
{
    public interface IVideoCompositionViewModel  : IMainViewModel, IViewModelBase, Renmevik.Windows.Input.ICommandBinding, INotifyPropertyChanged, IDisposable,
                                                   IVideoCompositionTimelineViewModel, IZoomViewModel, IUIEventListener, IVideoCompositionExportViewModel
    {
        // the current track being viewed.
        int CurrentTrackIndex { get; }


        // determines what the ViewBox can contain or how it is constrained when zooming or shifting
        ViewBoxConstraintMode ViewBoxConstraintModeForShiftAndZoom {  get; set; }


        // determines how the port (ViewBox) fits the video or the video fits the port before starting the player
        StretchMode StretchModeForInitialZoom { get; set; }


        // the sectors.
        IPresenterItemScene[] Scenes { get; set; }


        // A reference to the document from which the sectors are being created.
        IPresenterItemDocument Document { get; }


        // A view model to manage scene drawings
        IDrawingViewModel DrawingViewModel { get; }


        // A video player view model provider
        IVideoPlayerViewModel VideoPlayerViewModel { get; }


        // A set of videoplayers
        IVideoTrackViewModel[] VideoTrackViewModels { get; }

        // the presenter timeline (for opening a scene tho with context and progress bar)
        IPresenterContext PresenterContext { get; }
    }
}
