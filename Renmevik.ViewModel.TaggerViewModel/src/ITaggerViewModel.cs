using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using Renmevik.Model.Data;
using Renmevik.Model.Presenter;
using Renmevik.Component.Media;

using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    public interface ITaggerViewModel : ITaggerViewModelBase, IMainViewModel, IViewModelBase, Renmevik.Windows.Input.ICommandBinding, INotifyPropertyChanged, IDisposable
    {
        // burns text annotation attached to the ViewContext of current scene into the background frame of scene in a way that it
        // is not modifiable any more -> CAUTION: may be replaced by something more generic later!!!
        ICommand EnterEditKeyPositionCommand { get; }


        // command that toggles the display of editor view components
        ICommand ToggleEditorPaneCommand { get; }

        // command that hides the editor view components
        ICommand HideEditorPaneCommand { get; }

        // command that toggles the presentation mode
        ICommand TogglePresentationModeCommand { get; }


        // command to open the edit text pane
        ICommand OpenPresenterItemInfoEditorCommand { get; }


        // command to close the edit text pane
        ICommand ClosePresenterItemInfoEditorCommand { get; }


        // event that is raised if the edit text pane should be opened
        event OpenPresenterItemInfoEditorRequestedHandler OpenPresenterItemInfoEditorRequested;


        // this event is an indicator that a stillshot has finished
        event StillshotTakenHandler StillshotTaken;


        // A view model that holds information about the currently loaded presentation and scene, match or document
        IPresenterItemNavigatorViewModel PresenterItemNavigatorViewModel { get; }


        // A view model that handles all the dialogs that can be opened via the right pane
        IPresenterItemEditorPageControlViewModel PresenterItemInfoEditorPagesViewModel { get; }


        // A view model that handles the presentation mode and show the presentation using this knowledge
        IPresentationViewModel PresentationViewModel { get; }


        // A view model that knows how the main tagger viewmodel should be arranged.
        ITaggerLayoutViewModel TaggerLayoutViewModel { get; set; }


        // A view model that provides the buttons for the playback controls.
        IPlaybackControlsViewModel PlaybackControlsViewModel { get; }


        // provides access to the information about the currently selected presenter item
        IPresenterItemInfoViewModel PresenterItemInfoViewModel { get; }


        bool IsLiveReplay { get; set; }


        bool IsSmallDevice { get; set; }


        // flag that indicates lower/higher resolution of cached web images
        bool IsDeviceLandscape { get; set; }


        // determines which tools are enabled (i.e. play, sector editor or calibration)
        TaggerMode TaggerMode { get; set; }


        // defines the current drawing target
        EditTarget DrawingTarget { get; set; }


        // indicates whether the aggregating context of views is the currently played sector
        // NOTE: IsInSectorEditMode = false => IsInSplitScreenMode = false
        bool IsInSectorEditMode { get; set; }


        // indicates whether the aggregating context of views is the one used for edit mode
        // NOTE: IsInSectorEditMode = false => IsInSplitScreenMode = false
        bool IsInSplitScreenMode { get; set; }


        // determines whether the tagger is in presentation mode
        bool PresentationMode { get; set; }


        // property that reflects the visibility of the control banel, the sectors and the key position editor
        bool EditorPaneVisible { get; set; }


        // Number of minutes before/after AutoScene time
        string SpecialSectorDeltaTime { get; }


        // indicates if the drawingViewModel supports edit/select mode
        bool IsDrawingEditingSupported { get; }


        // whether the play options popup is to be shown or not
        bool IsPlayOptionsVisible { get; set; }


        // whether the presenter item info editor is to be shown or not
        bool IsPresenterItemInfoEditorVisible { get; set; }


        // whether the text property editor is to be shown or not
        bool IsTextPropertyEditorVisible { get; set; }


        // whether the match navigator view is to be displayed
        bool IsMatchNavigatorVisible { get; }


        // whether the right side of the screen is occupied by the editor or not
        bool IsFullView { get; set; }


        // whether the presenter item list is visible
        bool IsNavigationBarVisible { get; }


        // this flags determines if the tagger is ready (or busy) at the moment
        bool IsReady { get; }


        // this flags determines if a document is loaded at the moment (document is mandatory in most cases)
        bool IsDocumentLoaded { get; }


        // this flag determines if the tagger is busy for some specific performance critical actions
        bool IsBusy { get; }


        // this flag determines if the tagger is busy growing the document
        bool IsGrowingDocument { get; }


        // set video player buffer source of video player view model - used for DVR service on mobile clients
        void SetBufferSource(IMediaBufferSource bufferSource);


        // adds an event (let's say a toggle button)
        IPresenterItemSegment AddEvent(EventButton eventDescription);


        // updates a presenter item (name or description)
        void UpdatePresenterItemProperty(IPresenterItem presenterItem, PropertyToEditEnum propertyToEdit, string value);


        // toggles the full view state
        void TryToggleFullView();
    }


    public delegate void OpenPresenterItemInfoEditorRequestedHandler(OpenPresenterItemInfoEditorParams p);


    public delegate void StillshotTakenHandler();


    public enum PropertyToEditEnum
    {
        Name,
        Description
    }


    public enum TaggerMode
    {
        // no editing tool supports tagger view interactions
        None,

        // player tool supports tagger view interactions
        Playback,

        // sector editor tool supports tagger view interactions
        SectorEditor
    }
}
