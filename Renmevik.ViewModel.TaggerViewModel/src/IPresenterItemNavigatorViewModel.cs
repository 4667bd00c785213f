using System;
using System.ComponentModel;
using System.Collections.Generic;

using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    public interface IPresenterItemNavigatorViewModel : IViewModelBase, IDisposable, INotifyPropertyChanged
    {
        event SectorDeletedEventHandler         SectorDeleted;
        event SectorAddedEventHandler           SectorAdded;
        event SectorPositionChangedEventHandler SectorPositionChanged;
        event PresenterItemContextChangedEventHandler PresenterItemContextChanged;
        event GrowDocumentRequestedHandler GrowDocumentRequested;
        event DocumentGrownHandler DocumentGrown;
        event DocumentGrowFailedHandler DocumentGrowFailed;

        // the search view model that is responsible for filtering the presenter item list based on user input
        IExpandableSearchViewModel SearchViewModel { get; }

        // the filter stats view model that summarizes the currently filtered presenter items
        // (always there, but may be hidden)
        IFilterStatsViewModel   FilterStatsViewModel           { get; }

        // the view model that adapts its view to wether search is active or not (see also ShowSearchView)
        // (always there, but may be hidden)
        IFilterStatsAndSearchViewModel FilterStatsAndSearchViewModel { get; }


        // the presenter item document (set from outside)
        IPresenterItemDocument PresenterItemDocument { get; set; }

        // the presenter item document (read from outside)
        List<IPresenterItem> PresenterItemList { get; }

        // the presenter item list with filter applied
        List<IPresenterItem> FilteredPresenterItemList { get; }


        // document mode only display sectors or both main events and sectors.
        bool ShowSectorsOnly { get; set; }

        // scene/sector navigator UI represents a fixed list
        // - EditDocument state: the fixed list can be edited (-> set automatically depending on EditDocument state)
        // - EditCurrentScene state: the fixed list cannot be edited
        bool IsEditable { get; set; }

        // indicates whether the navigator is expanded
        bool IsExpanded { get; set; }


        // The currently selected presenter item
        IPresenterItem SelectedPresenterItem { get; }


        // The index of the currently selected presenter item in the list of underlying presenter items
        int SelectedPresenterItemIndex { get; }


        // The index of the section in the presenter item list containing the current presenter item
        int CurrentSectionIndex { get; set; }

        // sets the mode for automatic selection of the newly created sector
        bool AutoSelectNewSector { get; set; }

        // indicates if the tagger view should automatically be scrolled to newly created sectors
        bool AutoScrollToNewSector { get; set; }

        // updated version of show sector markers that is based on MultipleSectionContent property and should
        // be set of document scenario
        bool IsMultiSection { get; }

        // whether the document has at least one event
        bool HasEvents { get; }

        // whether the document has at least one scene
        bool HasStillshots { get; }

        // flag to determine if the user scrolled back in Timeline
        //Used for Split Screen mode
        bool IsVideoPositionLive { get; set; }

        // flag to determine if the navigation list is busy at the moment
        bool IsBusy { get; set; }


        // selects the item representing a sector with a particular sector id
        void SelectSector(long sectorId);

        // selects the item representing a section with a particular section id
        void SelectSection(long sectionId);

        // selects the item representing the document
        void SelectDocument();

        // selects the first presenter item in the list
        void SelectFirstItem();

        // returns true if a particular sector is selected
        bool IsSelectedSector(long sectorId);


        // clears selection
        void ClearPresenterItemSelection();


        // give the taggerviewmodel the opportunity to remove the current parent of its video player viewmodel
        void RestoreVideoPlayerParentContext();


        // use this method when the section item of a section has changed so that the new information is show
        void UpdateSectionContext(IPresenterItemSection section);


        // use this method to add and display sectors and events
        void AddOrUpdatePresenterItem(IPresenterItem presenterItem, bool isTaggingSessionRemoteEvent);


        // use this method to add and display multiple sections (used only when a document gets loaded on document level)
        void AddSections(List<IPresenterItemSection> newSections, PlaylistGrowPosition growPosition, bool addSectionItems);


        // use this metod to add a new event or series of events (segments, scenes, matches)
        void AddSectors(List<IPresenterItemSector> sectors);


        // returns the start time of the closest previous item in the list (used to position a new segment)
        long GetPreviousItemCueInInList(IPresenterItem presenterItem);


        // Returns true if the document can grow at its beginning
        bool CanGrow(PlaylistGrowPosition growPosition);


        // Sets the document grow state to GrowDocumentState.Processing and fires the GrowDocumentRequested event
        bool TryGrowDocument(PlaylistGrowPosition growPosition);


        // Sets the document grow state to GrowDocumentState.Failed
        void NotifyGrowDocumentFailed();
    }

    public delegate void SectorAddedEventHandler(object sender, SectorAddedEventArgs e);


    public delegate void SectorDeletedEventHandler(object sender, SectorEventArgs e);


    public delegate void SectorPositionChangedEventHandler(object sender, SectorEventArgs oldPos, SectorEventArgs newPos);


    public delegate void PresenterItemContextChangedEventHandler(object sender, PresenterItemContextChangedEventArgs e);
}
