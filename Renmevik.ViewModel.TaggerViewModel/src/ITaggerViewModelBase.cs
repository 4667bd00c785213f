using System;
using System.ComponentModel;
using System.Windows.Input;

using Renmevik.Component.Media;

using Renmevik.Library.Base;

using Renmevik.Model.Presenter;

using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    public delegate void MedialessDocumentOpenedHandler(IPresenterItemDocument document);

    public interface ITaggerViewModelBase : IMainViewModel, IViewModelBase, Renmevik.Windows.Input.ICommandBinding, INotifyPropertyChanged, IDisposable
    {
        // Simple playback mode command: Must present document
        ICommand PresentDocumentCommand { get; }


        // Command for playing the current sector/ Next Sector
        ICommand PresentSectorCommand { get; }


        // Command for playing the next sector.
        ICommand PresentNextSectorCommand { get; }


        // Command for playing the previous sector.
        ICommand PresentPreviousSectorCommand { get; }


        // Command for deleting a sector.
        ICommand DeleteSectorCommand { get; }


        // Command for playing the description in a play list
        ICommand ToggleAudioPlayStopCommand { get; }

        // The tagging view model that allows to tag.
        ITaggingViewModel TaggingViewModel { get; }
    
        // A view model to manage scene drawings
        IDrawingViewModel DrawingViewModel  { get; }

        // A video player view model provider
        IVideoPlayerViewModel VideoPlayerViewModel { get; }

        // A view model to manage the audio annotations
        IAudioAnnotationPlayerAndRecorderViewModel AudioAnnotationPlayerAndRecorderViewModel { get; }

        // indicates the document to do an SportSense service call
        IPresenterItemDocument PresenterItemDocument { get; }

        // indicates the preview image
        string PreviewImagePath { get; }


        // indicates whether the document is currently editable or not (i.e. all views are deactivated if not)
        bool IsEditable { get; set; }
        

        // whether drawing capabilities are available
        bool IsDrawingEnabled { get; set; }


        // whether possible to toggle between full and split screen mode
        bool IsSplitscreenEnabled { get; set; }


        // this flag determines whether the session is in edit mode meaning that, for instance, the periodic update of segment info view is temporarily disabled
        bool IsEditing { get; }


        // this flag determines only if the current presenter item has a non default audio comment
        // NOTE: the case that the session is editable decides on whether a new comment can be recorded and the one that is already available can be deleted
        //       this flag currently determines only if the audio comment has a size greater than zero. property cannot be used directly for UI triggers, cause it can change
        //       after the IsNotDefaultAudioComment property is inspected and an additional mandatory event has to be propagated
        bool CurrentPresenterItemHasAudioComment { get; }


        // indicates whether to go to start of next scene and select next scene when play button is hit (SC)
        bool KeepKeyPositionSelectedOnPlay { get; set; }


        // pause player on key positions (PV)
        bool PauseOnKeyPosition { get; set; }


        // determines if the tagger will open sectors in single sector mode.
        // this is the default behavior. If this is set to false the normal quick time composition version is opened. (shift+F2=single sector (=default) F2 =normal composition mode.)
        bool UseSingleSectorMode { get; set; }


        // indicates if the tagger can actually request to close the currently loaded document
        bool CanCloseDocument { get; }


        // opens an arbitrary session document (used for presentation mode) - document status SessionDocumentStatus.LoadedReadOnly
        // example of UriDocument: "C:\RenmevikPrepared\Swimming\Setup\Final_Presentation_Video_Swimming.tho"
        // (main use case for this method is simple playback mode - replay of a specific sector, match or document)
        void OpenDocument(IPresenterItemDocument presenterItemDocument, DCPReference initContentReference, PlayModeEnum playMode);


        // closes (unloads) the currently loaded document (also destroys media lib project linking - eye icon)
        void CloseDocument();


        // plays document on specified scene, match or sector
        // NOTE: if startAt is null the play list is set without scene navigation
        //       if endUp  is null the play list will be played until the last scene (main use case is interactive sector playback)
        void PresentDocument(PlayModeEnum playMode);


        // presents the document at a specific section
        void PresentSection(IPresenterItemSection presenterItemSection, PlayModeEnum playMode);


        // presents the document at a specific scene
        void PresentSector(IPresenterItemSector presenterItemSector, PlayModeEnum playMode);

        // determines if a sector is presentable
        bool CanPresentSector(IPresenterItemSector presenterItemSector, PlayModeEnum playMode);


        // plays document on the current sector
        void PresentCurrentSector(PlayModeEnum playMode);

        // determines if the current sector is presentable
        bool CanPresentCurrentSector(PlayModeEnum playMode);


        // plays document on the next sector
        void PresentNextSector(PlayModeEnum playMode, bool eventsOnly);

        // determines if the next sector is presentable
        bool CanPresentNextSector(PlayModeEnum playMode, bool eventsOnly);


        // plays document on the previous sector
        void PresentPreviousSector(PlayModeEnum playMode, bool eventsOnly);

        // determines if the previous sector is presentable
        bool CanPresentPreviousSector(PlayModeEnum playMode, bool eventsOnly);


        // plays all sectors consequently
        void PlayAllSectors(bool eventsOnly);

        // determines if the sectors are presentable
        bool CanPlayAllSectors(bool eventsOnly);


        // deletes a sector
        bool DeleteSector(IPresenterItemSector presenterItemSector);


        // deletes all sectors
        bool DeleteAllSectors(bool onlyFilteredItems);


        // toggle play/pause
        void TogglePlayPause();


        // this event is raised when a presenter item document without media has been opened and the experience needs to set up a renderless project
        event MedialessDocumentOpenedHandler MedialessDocumentOpened;
    }
}
