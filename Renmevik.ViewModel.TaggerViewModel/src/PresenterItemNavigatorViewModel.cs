/*
 * Keeps one flat, ordered list of presenter items for a single document, plus a filtered copy for
 * display. The full list holds the document, then each section's item (only when there is more
 * than one section), then that section's sectors. The filtered copy keeps every non-sector item
 * and only those sectors whose view models are expanded. Assigning PresenterItemDocument drops the
 * previous document's subscriptions and builds the list at once if the document's State is
 * Complete; otherwise it waits for State to reach Complete, then builds the list and replays any
 * selection requested in the meantime. Sectors are added, moved and removed one at a time,
 * mirrored into the FilterStatsViewModel, and reported through events that carry both full-list
 * and filtered-list indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.Model.Tagging;
using Renmevik.ViewModel.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    internal class PresenterItemNavigatorViewModel : DisposableViewModelBase,
                                                     IPresenterItemNavigatorViewModel
    {
        /// <summary>
        /// Owned by this object: created in the constructor and disposed and nulled in
        /// DisposeDerived. The same instance is exposed as the search, filter-stats and combined
        /// view model by three properties.
        /// </summary>
        private FilterStatsViewModel m_filterStatsViewModel;
        private IPresenterItemDocument m_presenterItemDocument;
        private IPresenterItem m_selectedPresenterItem;

        // The _selectedPresItemParent and _presItemContext are different so
        // 'Document/Sections' and 'Edit Logo' Menu can get different parent contexts
        private IPresenterItem m_selectedPresenterItemParent;

        // The VideoPlayer always should match a previously selected document,
        // section, or if currently selected item is a sector, its parent
        private IPresenterItem m_videoPlayerPresenterItemContext;
        /// <summary>
        /// Full ordered list. Index 0 is the document item unless ShowSectorsOnly is set, and each
        /// section's sectors follow in SectorList order. Positions computed in
        /// AddOrUpdatePresenterItem depend on this layout.
        /// </summary>
        private List<IPresenterItem> m_presenterItemList;
        /// <summary>
        /// Same items as m_presenterItemList and in the same order, but hidden sectors are left
        /// out. It is rebuilt only by UpdateFilteredPresenterItemList, and its indexes are the
        /// "filtered" or "view" indexes passed in sector events.
        /// </summary>
        private List<IPresenterItem> m_filteredPresenterItemList;
        /// <summary>
        /// These two flags are only set to true as sectors arrive, and they are reset only when the
        /// document is replaced or the list is rebuilt. A sector with a non-zero duration counts as
        /// an event; one with zero duration counts as a stillshot.
        /// </summary>
        private bool m_hasEvents;
        private bool m_hasStillshots;
        /// <summary>
        /// -1 means no selection is pending. Together with m_delayedPISelectionType it records a
        /// SelectSector or SelectSection call made before the document was Complete. A later call
        /// overwrites an earlier one.
        /// </summary>
        private long m_delayedPISelectionId = -1;
        private Type m_delayedPISelectionType;
        /// <summary>
        /// Index into the document's SectionList, used by RestoreVideoPlayerParentContext only for
        /// multi-section documents. Nothing here checks it against the section count.
        /// </summary>
        private int m_currentSectionIndex = 0;
        private bool m_autoScrollToNewSector;
        private bool m_autoSelectNewSector = true;
        private bool m_showSectorsOnly = false;
        private bool m_isEditable = false;
        private bool m_isExpanded = false;
        private bool m_isBusy = false;
        private bool m_isVideoPositionLive = false;
        /// <summary>
        /// Set to true around calls that change sectors in m_filterStatsViewModel. While it is set,
        /// a SectorCount change does not rebuild the filtered list in the middle of an incremental
        /// update; the caller rebuilds it or removes the item itself afterwards.
        /// </summary>
        private bool m_ignoreSectorCountEvent = false;

        public event SectorDeletedEventHandler SectorDeleted;
        public event SectorAddedEventHandler SectorAdded;
        public event SectorPositionChangedEventHandler SectorPositionChanged;
        public event PresenterItemContextChangedEventHandler PresenterItemContextChanged;
        public event GrowDocumentRequestedHandler GrowDocumentRequested;
        public event DocumentGrownHandler DocumentGrown;
        public event DocumentGrowFailedHandler DocumentGrowFailed;

        /// <summary>
        /// The filter stats model is created and subscribed before InitCommandBindings reads its
        /// commands. The bindings need the instance to exist.
        /// </summary>
        public PresenterItemNavigatorViewModel()
        {
            m_presenterItemList = new List<IPresenterItem>();
            m_filteredPresenterItemList = new List<IPresenterItem>();
            m_filterStatsViewModel = new FilterStatsViewModel(null);
            m_filterStatsViewModel.PropertyChanged += FilterStatsViewModel_PropertyChanged;
            InitCommandBindings();
        }

        /// <summary>
        /// The search commands of the filters (their parameter is the text searched).
        /// </summary>
        private void InitCommandBindings()
        {
            // Each handler marks the command handled. The parameter is cast with "as string", so a
            // parameter that is not a string reaches the filter model as null.
            AddLocalCommandBinding(m_filterStatsViewModel.SearchCommand,
                (sender, e) => { m_filterStatsViewModel.Search(e.Parameter as string); e.Handled = true; },
                (sender, e) => e.CanExecute = m_filterStatsViewModel.CanSearch(e.Parameter as string));
            AddLocalCommandBinding(m_filterStatsViewModel.SearchInSegmentCommand,
                (sender, e) => { m_filterStatsViewModel.SearchInSegment(e.Parameter as string); e.Handled = true; },
                (sender, e) => e.CanExecute = m_filterStatsViewModel.CanSearchInSegment(e.Parameter as string));
            AddLocalCommandBinding(m_filterStatsViewModel.ClearAllFilterCommand,
                (sender, e) => { m_filterStatsViewModel.ClearAllFilter(); e.Handled = true; },
                (sender, e) => e.CanExecute = m_filterStatsViewModel.CanClearAllFilter);
            AddLocalCommandBinding(m_filterStatsViewModel.ClearSearchCommand,
                (sender, e) => { m_filterStatsViewModel.ClearSearch(); e.Handled = true; },
                (sender, e) => e.CanExecute = m_filterStatsViewModel.CanClearSearch);
        }


        /// <summary>
        /// The filter model is unsubscribed before it is disposed, so it cannot call back into this
        /// object during disposal. The lists are nulled before the document is cleared, so the
        /// setter skips its list and filter work because of its null checks. ApplyDelayedSelection
        /// then returns early because no document is set.
        /// </summary>
        protected override void DisposeDerived()
        {
            if (m_filterStatsViewModel != null)
            {
                m_filterStatsViewModel.PropertyChanged -= FilterStatsViewModel_PropertyChanged;
                m_filterStatsViewModel.Dispose();
                m_filterStatsViewModel = null;
            }

            m_presenterItemList = null;
            m_filteredPresenterItemList = null;
            // This must run while m_presenterItemDocument is still set, so the document's own
            // IsSelected flag is cleared as well.
            InternalClearPresenterItemSelection();

            // Calling this setter will unregister the view models
            PresenterItemDocument = null;
        }

        /// <summary>
        /// Changing this does not rebuild the list. It only affects later builds, and it makes
        /// AddOrUpdatePresenterItem throw.
        /// </summary>
        public bool ShowSectorsOnly
        {
            get { return m_showSectorsOnly; }
            set { m_showSectorsOnly = value; RaisePropertyChanged("ShowSectorsOnly"); }
        }
        
        public bool IsEditable
        {
            get { return m_isEditable; }
            set { m_isEditable = value; RaisePropertyChanged("IsEditable"); }
        }

        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set { m_isExpanded = value; RaisePropertyChanged("IsExpanded"); }

        }

        public IExpandableSearchViewModel SearchViewModel
        {
            get { return m_filterStatsViewModel; }
        }

        public IFilterStatsViewModel FilterStatsViewModel
        {
            get { return m_filterStatsViewModel; }
        }

        public IFilterStatsAndSearchViewModel FilterStatsAndSearchViewModel
        {
            get { return m_filterStatsViewModel; }
        }


        public IPresenterItemDocument PresenterItemDocument
        {
            get
            {
                return m_presenterItemDocument;
            }
            set
            {
                // The old document is detached first. Both Unregister helpers read
                // m_presenterItemDocument, so they must run before the field is overwritten. The
                // flags are reset on the fields directly and announced together at the end.
                if (m_presenterItemDocument != null)
                {
                    UnRegisterDocumentPropertiesChanged();
                    UnRegisterGlobalCacheChanged();

                    if (m_presenterItemList != null)
                        m_presenterItemList.Clear();

                    if (m_filterStatsViewModel != null)
                        m_filterStatsViewModel.RemoveDocument(m_presenterItemDocument);

                    m_hasStillshots = false;
                    m_hasEvents = false;
                }

                m_presenterItemDocument = value;
                
                if (m_presenterItemDocument != null)
                {
                    RegisterGlobalCacheChanged();

                    // A Complete document is built right away. Otherwise
                    // PresenterItemDocument_PropertyChanged builds it once its State becomes
                    // Complete, and the global cache subscription stays in place in the meantime.
                    if (IsPresenterItemDocumentComplete)
                    {
                        BuildPresenterItemList();
                    }
                    else
                    {
                        RegisterDocumentPropertiesChanged();

                        if (m_presenterItemDocument != null)
                        {
							if (m_presenterItemDocument.PresenterContext != null && m_presenterItemDocument.PresenterContext.IsWeb)
							{
								ICollection tmp = m_presenterItemDocument.KeywordList;
							}
                        }
                    }


                    // The document is added to the filter stats in both cases, after the list is
                    // built for a Complete document.
                    if (m_filterStatsViewModel != null)
                        m_filterStatsViewModel.AddDocument(m_presenterItemDocument);
                }

                // These notifications are raised on every assignment, including assigning the same
                // document again. That reassignment clears the list, then rebuilds it and re-adds
                // the document to the filter stats.
                RaisePropertyChanged("PresenterItemList");
                RaisePropertyChanged("FilteredPresenterItemList");
                RaisePropertyChanged("HasStillshots");
                RaisePropertyChanged("HasEvents");
                // If the document is already Complete, this replays a selection requested while it
                // was still loading.
                ApplyDelayedSelection();
            }
        }

        public List<IPresenterItem> PresenterItemList
        {
            get
            {
                return m_presenterItemList;
            }
        }

        public List<IPresenterItem> FilteredPresenterItemList
        {
            get
            {
                return m_filteredPresenterItemList;
            }
        }

        #region State

        public IPresenterItem SelectedPresenterItem
        {
            get
            {
                return m_selectedPresenterItem;
            }

            // The setter marks the new item's view model as selected but does not clear the
            // previous one. Callers run InternalClearPresenterItemSelection first. The video
            // player context always follows the new selection, and assigning null clears both the
            // parent and the context.
            private set
            {
                m_selectedPresenterItem = value;

                if (m_selectedPresenterItem != null &&
                    m_selectedPresenterItem.Extension is IPresenterItemViewModel)
                {
                    ((IPresenterItemViewModel) m_selectedPresenterItem.Extension).IsSelected = true;
                }

                if (m_selectedPresenterItem != null &&
                    m_selectedPresenterItem.Parent != null)
                {
                    m_selectedPresenterItemParent = m_selectedPresenterItem.Parent;
                }
                else
                {
                    m_selectedPresenterItemParent = null;
                }

                m_videoPlayerPresenterItemContext = m_selectedPresenterItem;

                if (PresenterItemContextChanged != null)
                    PresenterItemContextChanged(this, new PresenterItemContextChangedEventArgs(m_selectedPresenterItem));

                RaisePropertyChanged("SelectedPresenterItem");
            }
        }

        /// <summary>
        /// Returns -1 when nothing is selected or when the selected item is not in the filtered
        /// list, for example a collapsed sector, because IndexOf then returns -1.
        /// </summary>
        public int SelectedPresenterItemIndex
        {
            get
            {
                if (m_filteredPresenterItemList == null ||
                    m_selectedPresenterItem == null)
                {
                    return -1;
                }

                return m_filteredPresenterItemList.IndexOf(m_selectedPresenterItem);
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Before the document is Complete, the id is stored and applied later by
        /// ApplyDelayedSelection. Once it is Complete, the pending request is cleared and the
        /// current selection is removed before the scan. If no sector has this id, nothing remains
        /// selected. The first sector with a matching id wins.
        /// </summary>
        public void SelectSector(long sectorId)
        {
            if (!IsPresenterItemDocumentComplete)
            {
                m_delayedPISelectionId = sectorId;
                m_delayedPISelectionType = typeof (IPresenterItemSector);
                return;
            }

            m_delayedPISelectionId = -1;
            m_delayedPISelectionType = null;

            if (m_presenterItemList != null)
            {
                InternalClearPresenterItemSelection();

                int index = 0;
                foreach (IPresenterItem presenterItem in m_presenterItemList)
                {
                    if (presenterItem is IPresenterItemSector)
                    {
                        IPresenterItemSector sector = presenterItem as IPresenterItemSector;

                        if (sector.Id == sectorId)
                        {
                            SelectedPresenterItem = sector;
                            return;
                        }
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// Does nothing when no document is assigned. The document item is selectable like any
        /// other item.
        /// </summary>
        public void SelectDocument()
        {
            if (m_presenterItemDocument != null)
            {
                InternalClearPresenterItemSelection();
                SelectedPresenterItem = m_presenterItemDocument;
            }
        }

        /// <summary>
        /// Index 0 is the document item unless ShowSectorsOnly was set when the list was built, in
        /// which case it is the first sector.
        /// </summary>
        public void SelectFirstItem()
        {
            if (m_presenterItemList == null || m_presenterItemList.Count == 0)
                return;

            InternalClearPresenterItemSelection();
            IPresenterItem presenterItem = m_presenterItemList[0];
            SelectedPresenterItem = presenterItem;            
        }

        /// <summary>
        /// Works like SelectSector. After BuildPresenterItemList, section items are listed only
        /// when the document has more than one section and ShowSectorsOnly is off. In a
        /// single-section document no section matches, and the call just clears the selection.
        /// </summary>
        public void SelectSection(long sectionId)
        {
            if (!IsPresenterItemDocumentComplete)
            {
                m_delayedPISelectionId = sectionId;
                m_delayedPISelectionType = typeof (IPresenterItemSection);
                return;
            }

            m_delayedPISelectionId = -1;
            m_delayedPISelectionType = null;

            if (m_presenterItemList != null)
            {
                InternalClearPresenterItemSelection();

                int index = 0;
                foreach (IPresenterItem presenterItem in m_presenterItemList)
                {
                    if (presenterItem is IPresenterItemSection)
                    {
                        IPresenterItemSection section = presenterItem as IPresenterItemSection;

                        if (section.Id == sectionId)
                        {
                            SelectedPresenterItem = section;
                            return;
                        }
                    }

                    index++;
                }
            }
        }

        // Pretty hack, to force a refresh on the presenter items list and update the user interface region.
        public void AddSectors(List<IPresenterItemSector> sectors)
        {
            // Reassigning the same document runs the whole setter. The list is cleared and rebuilt
            // from the document's current SectionList, so the sectors argument itself is never
            // read.
            PresenterItemDocument = PresenterItemDocument;
        }

        /// <summary>
        /// With End, the new sections are appended. With Beginning, they are placed in front of the
        /// existing items. With any other position nothing is added, but DocumentGrown is still
        /// raised with an empty list. Nothing is added while the document is not Complete.
        /// </summary>
        public void AddSections(List<IPresenterItemSection> newSections, PlaylistGrowPosition growPosition,
                                bool addSectionItems)
        {
            // Sections may have been added to the presenter item document externally.
            UpdatePresenterItemList(newSections, growPosition, addSectionItems);
        }

        /// <summary>
        /// This is the failure signal matching the GrowDocumentRequested event raised by
        /// TryGrowDocument.
        /// </summary>
        public void NotifyGrowDocumentFailed()
        {
            if (DocumentGrowFailed != null)
                DocumentGrowFailed();
        }

        /// <summary>
        /// Only sectors are handled; other items are ignored. A sector already in the list is
        /// removed from both lists and reinserted, which is how an update moves it. The target
        /// index is the parent section's full-list index (or 0, the document, when the section is
        /// not listed) plus the sector's index in its section plus 1. Example: document at 0,
        /// section at 1 with sectors at 2 and 3; a new third sector lands at 1+2+1=4. With no
        /// parent section or no position found, nothing is inserted and no event is raised.
        /// </summary>
        public void AddOrUpdatePresenterItem(IPresenterItem presenterItem, bool isTaggingSessionRemoteEvent)
        {
            if (ShowSectorsOnly)
            {
                throw new NotImplementedException();
            }

            if (presenterItem is IPresenterItemSector)
            {
                IPresenterItemSector sector = presenterItem as IPresenterItemSector;

                bool isInsert = true;

                int itemIndex = m_presenterItemList.IndexOf(presenterItem);
                int filteredItemIndex = m_filteredPresenterItemList.IndexOf(presenterItem);

                if (itemIndex >= 0)
                {
                    m_presenterItemList.Remove(presenterItem);
                    isInsert = false;
                }

                if (filteredItemIndex >= 0)
                {
                    m_filteredPresenterItemList.Remove(presenterItem);
                }


                IPresenterItemSection parentSection = sector.ParentSection;
                if (parentSection != null)
                {
                    int parentSectionPosition;
                    parentSectionPosition = m_presenterItemList.IndexOf(parentSection);

                    if (parentSectionPosition == -1)
                        parentSectionPosition = 0;
                    
                    // An existing sector keeps its place in SectorList. A sector not yet in that
                    // list gets the index its CueIn would take.
                    int sectorPosition = parentSection.SectorList.IndexOf(sector);

                    if (sectorPosition < 0)
                    {
                        sectorPosition = parentSection.GetSectorInsertionIndexFromPosition(sector.CueIn);
                    }

                    if (sectorPosition >= 0)
                    {
                        m_presenterItemList.Insert(parentSectionPosition + sectorPosition + 1, sector);

                        // Update the color mask for the colortag map:
                        global::Renmevik.ViewModel.Tagger.FilterStatsViewModel.GetColorMaskFromColorTagMap(m_filterStatsViewModel.FullStats.ColorTagMap);
                        // Suppression is needed because the filtered list is rebuilt explicitly
                        // further down, after IsExpanded has been set on a new sector.
                        m_ignoreSectorCountEvent = true;
                        if (isInsert)
                        {
                            m_filterStatsViewModel.AddSector(sector);
                        }
                        else
                        {
                            m_filterStatsViewModel.UpdateSector(sector);
                        }
                        m_ignoreSectorCountEvent = false;
                        
                        // Update the color mask for the document:
                        IPresenterItemViewModel documentViewModel = m_presenterItemDocument.Extension as IPresenterItemViewModel;

                        if (documentViewModel != null)
                        {
                            // The value assigned equals the current value, so any effect comes
                            // only from running the IsSelected setter.
                            documentViewModel.IsSelected = documentViewModel.IsSelected;
                        }

                        // Update the color mask for the sector:
                        global::Renmevik.ViewModel.Tagger.FilterStatsViewModel.GetColorMaskFromColorTagMap(m_filterStatsViewModel.FullStats.ColorTagMap);

                        IPresenterItemViewModel presenterItemViewModel = sector.Extension as IPresenterItemViewModel;

                        if (presenterItemViewModel != null)
                        {
                            // A new sector is expanded only when AutoSelectNewSector is on. The
                            // filtered list shows only expanded sectors, so this decides whether
                            // the new sector appears in it. It must happen before
                            // UpdateFilteredPresenterItemList. An updated sector keeps its current
                            // expansion.
                            if (isInsert && AutoSelectNewSector)
                            {
                                presenterItemViewModel.IsExpanded = true;
                            }
                        }

                        UpdateFilteredPresenterItemList();

                        if (isInsert)
                        {
                            // This is -1 when the new sector was not expanded and so is absent
                            // from the filtered list.
                            int newViewIndex = m_filteredPresenterItemList.IndexOf(sector);

                            if (SectorAdded != null)
                                SectorAdded(this,
                                            new SectorAddedEventArgs(parentSectionPosition + sectorPosition + 1,
                                                                     newViewIndex,
                                                                     isTaggingSessionRemoteEvent));

                            // The document is Complete at this point in normal use, so
                            // SelectSector selects immediately. It first clears the previous
                            // selection.
                            if (AutoSelectNewSector)
                            {
                                SelectSector(sector.Id);
                            }
                        }
                        else
                        {
                            // SectorPositionChanged fires only when the filtered index changed,
                            // and it carries the old and new index pairs. Example: old (5, 3) and
                            // new (7, 5). A move within the full list alone, with the same
                            // filtered index, raises nothing.
                            int newItemIndex = m_presenterItemList.IndexOf(presenterItem);
                            int newFilteredItemIndex = m_filteredPresenterItemList.IndexOf(presenterItem);

                            if (newFilteredItemIndex != filteredItemIndex && SectorPositionChanged != null)
                                SectorPositionChanged(this, new SectorEventArgs(itemIndex, filteredItemIndex),
                                                      new SectorEventArgs(newItemIndex, newFilteredItemIndex));


                        }
                        
                        // This can only turn the flags on. Updating a sector's duration never
                        // clears a flag that was already set.
                        HasEvents = HasEvents || sector.IsDurationNotZero;
                        HasStillshots = HasStillshots || !sector.IsDurationNotZero;
                    }
                }
            }
        }

        #endregion

        #region Internal: Sector Management

        /// <summary>
        /// The flags are copied, passed by ref and assigned once at the end, so each raises one
        /// property notification. With Beginning, the existing items are saved, the list is
        /// cleared, the new sections are added, and the saved items are appended. The new section
        /// items and sectors therefore come before the document item, since no document item is
        /// added here.
        /// </summary>
        private void UpdatePresenterItemList(List<IPresenterItemSection> newSections,
                                             PlaylistGrowPosition growPosition, bool addSectionItems)
        {
            bool hasStillshots = HasStillshots;
            bool hasEvents = HasEvents;
            List<IPresenterItem> addedPresenterItems = new List<IPresenterItem>();
            
            if (growPosition == PlaylistGrowPosition.End)
            {
                AddSectionsToPresenterItemList(newSections, m_presenterItemList, addedPresenterItems,
                                               ref hasStillshots, ref hasEvents, false,
                                               addSectionItems);
            }
            else
            {
                if (growPosition == PlaylistGrowPosition.Beginning)
                {
                    List<IPresenterItem> tmpItems = new List<IPresenterItem>();
                    tmpItems.AddRange(m_presenterItemList);
                    
                    m_presenterItemList.Clear();
                    AddSectionsToPresenterItemList(newSections, m_presenterItemList, addedPresenterItems,
                                                   ref hasStillshots, ref hasEvents, false,
                                                   addSectionItems);
                    m_presenterItemList.AddRange(tmpItems);
                }
            }

            RaisePropertyChanged("IsMultiSection");
            HasStillshots = hasStillshots;
            HasEvents = hasEvents;

            UpdateFilteredPresenterItemList();

            if (DocumentGrown != null)
                DocumentGrown(addedPresenterItems, growPosition);
        }

        private void RegisterPresenterItemViewModels(List<IPresenterItem> presenterItems)
        {
        }

        private void UnregisterPresenterItemViewModels(List<IPresenterItem> presenterItems)
        {
        }

        /// <summary>
        /// Returns false when no sector has the id. For a match, the sector's Extension is cast
        /// directly, so an Extension that is not an IPresenterItemViewModel throws
        /// InvalidCastException.
        /// </summary>
        public bool IsSelectedSector(long sectorId)
        {
            foreach (IPresenterItem presenterItem in m_presenterItemList)
            {
                if (presenterItem is IPresenterItemSector)
                {
                    IPresenterItemSector sector = presenterItem as IPresenterItemSector;

                    if (sector.Id == sectorId)
                    {
                        return ((IPresenterItemViewModel) sector.Extension).IsSelected;
                    }
                }
            }

            return false;
        }

        public void ClearPresenterItemSelection()
        {
            InternalClearPresenterItemSelection();
        }

        /// <summary>
        /// When the current context is a sector, the document becomes the new context. Otherwise a
        /// multi-section document uses the section at CurrentSectionIndex, and a single-section
        /// document uses the document. Example: three sections, CurrentSectionIndex 1, current
        /// context a section; the second section is selected. Listeners get
        /// PresenterItemContextChanged from the SelectedPresenterItem setter and again below, both
        /// times with the same item.
        /// </summary>
        public void RestoreVideoPlayerParentContext()
        {
            InternalClearPresenterItemSelection();
            IPresenterItem presItemContext = null;

            if (m_videoPlayerPresenterItemContext is IPresenterItemSector)
            {
                if (IsMultiSection)
                {
                    presItemContext = m_presenterItemDocument;
                }
                else
                {
                    presItemContext = m_presenterItemDocument;
                }
            }
            else
            {
                if (IsMultiSection)
                {
                    presItemContext = m_presenterItemDocument.SectionList[m_currentSectionIndex];
                }
                else
                {
                    presItemContext = m_presenterItemDocument;
                }
            }

            m_videoPlayerPresenterItemContext = presItemContext;
            SelectedPresenterItem = presItemContext;

            if (PresenterItemContextChanged != null)
                PresenterItemContextChanged(this, new PresenterItemContextChangedEventArgs(m_videoPlayerPresenterItemContext));
        }

        /// <summary>
        /// Step Media By Frame, Play Entity, or Go to position will call
        /// within the implementation of the IPresenterItemNavigator interface
        /// to update the PresenterItemContext object to a specific section
        /// within this object
        /// </summary>
        /// <param name="section"></param>
        public void UpdateSectionContext(IPresenterItemSection section)
        {
            // Unlike RestoreVideoPlayerParentContext, this does not assign SelectedPresenterItem.
            // The selection flags are cleared, but m_selectedPresenterItem still refers to the
            // previous item, while the context becomes the section.
            InternalClearPresenterItemSelection();

            IPresenterItem newSectionPi = section;

            // NOTE: If we need to put down sector-down capabilities, this
            // object below should properly be assigned its sector
            m_videoPlayerPresenterItemContext = newSectionPi;

            if (PresenterItemContextChanged != null)
                PresenterItemContextChanged(this, new PresenterItemContextChangedEventArgs(m_videoPlayerPresenterItemContext));
        }

        #endregion

        /// <summary>
        /// Each assignment raises a notification, even when the value is unchanged.
        /// </summary>
        public bool HasEvents
        {
            get
            {
                return m_hasEvents;
            }

            set
            {
                m_hasEvents = value;
                RaisePropertyChanged("HasEvents");
            }
        }

        public bool HasStillshots
        {
            get
            {
                return m_hasStillshots;
            }

            set
            {
                m_hasStillshots = value;
                RaisePropertyChanged("HasStillshots");
            }
        }

		public bool IsVideoPositionLive
		{
			get { return m_isVideoPositionLive; }
			set { m_isVideoPositionLive = value; RaisePropertyChanged("IsVideoPositionLive"); }
		}

        public bool IsBusy
        {
            get { return m_isBusy; }
            set { m_isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// Returns false for a null document or for a document that is not an ISmartPlaylist.
        /// Otherwise the playlist decides.
        /// </summary>
        public bool CanGrow(PlaylistGrowPosition growPosition)
        {
            var presenterItemDoc = m_presenterItemDocument as ISmartPlaylist;

            if (presenterItemDoc == null)
                return false;

            return presenterItemDoc.CanGrow(growPosition);
        }

        public bool AutoSelectNewSector
        {
            get
            {
                return m_autoSelectNewSector;
            }

            set
            {
                m_autoSelectNewSector = value;
                RaisePropertyChanged("AutoSelectNewSector");
            }
        }

        public bool AutoScrollToNewSector
        {
            get
            {
                return m_autoScrollToNewSector;
            }

            set
            {
                m_autoScrollToNewSector = value;
                RaisePropertyChanged("AutoScrollToNewSector");
            }
        }

        /// <summary>
        /// True only for more than one section. BuildPresenterItemList uses the same rule to decide
        /// whether section items are listed. There is no automatic notification; IsMultiSection is
        /// announced after each list build or growth.
        /// </summary>
        public bool IsMultiSection
        {
            get
            {
                if (m_presenterItemDocument != null && m_presenterItemDocument.SectionList != null && m_presenterItemDocument.SectionList.Count > 1)
                {
                    return true;
                }
                
                return false;
            }
        }

        /// <summary>
        /// No notification and no range check. RestoreVideoPlayerParentContext uses the value
        /// directly as an index into SectionList.
        /// </summary>
        public int CurrentSectionIndex
        {
            get
            {
              return m_currentSectionIndex;
            }

            set
            {
                m_currentSectionIndex = value;
            }
        }

        /// <summary>
        /// Gets the previous sector's CueIn
        /// </summary>
        /// <param name="presenterItem">current sector in question</param>
        /// <returns></returns>
        public long GetPreviousItemCueInInList(IPresenterItem presenterItem)
        {
            int index = m_presenterItemList.IndexOf(presenterItem);
            if (index > 0)
            {
                IPresenterItem item = m_presenterItemList[index - 1];
                if (item != null)
                {
                    if (item is IPresenterItemSection)
                    {
                        return (item as IPresenterItemSection).CueIn;
                    }
                    else if (item is IPresenterItemSector)
                    {
                        return (item as IPresenterItemSector).CueIn;
                    }
                    return 0;
                }
            }
            else
            {
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Returns true once the request has been raised, not once the document has grown. It
        /// returns false when no handler is attached, even if the playlist could grow.
        /// </summary>
        public bool TryGrowDocument(PlaylistGrowPosition growPosition)
        {
            var presenterItemDoc = PresenterItemDocument as ISmartPlaylist;

            if (presenterItemDoc != null && presenterItemDoc.CanGrow(growPosition) == true && GrowDocumentRequested != null)
            {
                GrowDocumentRequested(growPosition);

                return true;
            }

            return false;
        }

        #region Internals

		#region Global Cache

		/// <summary>
		/// Removals reported by the global cache reach
		/// PresenterDataGlobalCache_PresenterItemRemoved from the moment a document is assigned.
		/// The handler ignores them until the document is Complete.
		/// </summary>
		private void RegisterGlobalCacheChanged()
		{
            if (m_presenterItemDocument != null && m_presenterItemDocument.PresenterContext != null)
            {
                m_presenterItemDocument.PresenterContext.GlobalCacheManager.PresenterDataGlobalCache.PresenterItemRemoved += PresenterDataGlobalCache_PresenterItemRemoved;
            }
        }

        /// <summary>
        /// This reads the current m_presenterItemDocument, so it must be called before that field
        /// is replaced.
        /// </summary>
        private void UnRegisterGlobalCacheChanged()
		{
            if (m_presenterItemDocument != null && m_presenterItemDocument.PresenterContext != null)
            {
				m_presenterItemDocument.PresenterContext.GlobalCacheManager.PresenterDataGlobalCache.PresenterItemRemoved -= PresenterDataGlobalCache_PresenterItemRemoved;
            }
        }

        #endregion

        #region Document changes

        /// <summary>
        /// This subscription exists only while the document is waiting to become Complete. The
        /// handler removes it once the state is reached, and the setter removes it when the
        /// document is replaced.
        /// </summary>
        private void RegisterDocumentPropertiesChanged()
        {
            if (m_presenterItemDocument != null)
            {
                m_presenterItemDocument.PropertyChanged += PresenterItemDocument_PropertyChanged;
            }
        }

        private void UnRegisterDocumentPropertiesChanged()
        {
            if (m_presenterItemDocument != null)
            {
            	m_presenterItemDocument.PropertyChanged -= PresenterItemDocument_PropertyChanged;
            }
        }

        #endregion

        /// <summary>
        /// Clears the flag on the view models only; m_selectedPresenterItem is left as it is. Both
        /// the selected item and the document are cleared because the document can itself be the
        /// selection. Direct casts throw if an Extension is not an IPresenterItemViewModel.
        /// </summary>
        private void InternalClearPresenterItemSelection()
        {
            IPresenterItem selectedPresenterItem = SelectedPresenterItem;

            if (selectedPresenterItem != null)
            {
                ((IPresenterItemViewModel) selectedPresenterItem.Extension).IsSelected = false;
            }

            if (m_presenterItemDocument != null)
            {
                ((IPresenterItemViewModel) m_presenterItemDocument.Extension).IsSelected = false;
            }
        }

        /// <summary>
        /// A null document counts as not Complete. Every select, build and delayed-selection path
        /// checks this before touching the list.
        /// </summary>
        private bool IsPresenterItemDocumentComplete
        {
            get
            {
                return m_presenterItemDocument != null &&
                       m_presenterItemDocument.State == PresenterItemStateEnum.Complete;
            }
        }

        private bool IsSectorPartOfCurrentDocument(IPresenterItemSector presenterItemSector)
        {
            if (!(presenterItemSector is IPresenterItemSegment))
            {
                try
                {
                    throw new Exception();
                }
                catch (Exception)
                {
                }
            }

            // A sector belongs to the current document when both ContentReferences have the same
            // MatchId. It returns false for a null sector, a null sector reference, or no
            // document.
            return presenterItemSector != null && presenterItemSector.ContentReference != null
                   && m_presenterItemDocument != null && m_presenterItemDocument.ContentReference.MatchId == presenterItemSector.ContentReference.MatchId;
        }

        #endregion

        #region Event Handlers

        private void PresenterItemDocument_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler unsubscribes first, so later State changes cannot trigger a second
            // build. It then builds, notifies, and replays the pending selection in that order,
            // because SelectSector and SelectSection need the built list.
            if (sender.IsProperty(e, "State") && IsPresenterItemDocumentComplete)
            {
                UnRegisterDocumentPropertiesChanged();
                BuildPresenterItemList();
                RaisePropertyChanged("PresenterItemList");
                RaisePropertyChanged("FilteredPresenterItemList");
                RaisePropertyChanged("HasStillshots");
                RaisePropertyChanged("HasEvents");
                ApplyDelayedSelection();
            }
        }

        private void FilterStatsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignored while m_ignoreSectorCountEvent is set. Otherwise a change made by the filter
            // model itself, for example a search, rebuilds the filtered list and announces it.
            if (sender.IsProperty(e, "SectorCount") && !m_ignoreSectorCountEvent)
            {
                if (m_filterStatsViewModel.SectorCount >= 0)
                {
                    UpdateFilteredPresenterItemList();
                    RaisePropertyChanged("FilteredPresenterItemList");
                }
            }
        }

        private void UpdateFilteredPresenterItemList()
        {
            // The same List instance is cleared and refilled, not replaced. Non-sector items are
            // always kept; a sector is kept only if its view model exists and IsExpanded is true.
            // Example: [document, section, s1 expanded, s2 collapsed] gives [document, section,
            // s1].
            m_filteredPresenterItemList.Clear();
            
            for (int i = 0; i < m_presenterItemList.Count; i++)
            {
                IPresenterItem presenterItem = m_presenterItemList[i];

                bool visible = false;

                if (presenterItem is IPresenterItemSector)
                {
                    IPresenterItemViewModel viewModel = presenterItem.Extension as IPresenterItemViewModel;

                    if (viewModel != null && viewModel.IsExpanded)
                    {
                        visible = true;
                    }
                }
                else
                {
                    visible = true;
                }

                if (visible)
                {
                    m_filteredPresenterItemList.Add(presenterItem);
                }
            }
        }

        /// <summary>
        /// Only sectors of this document are removed, and only after the list has been built.
        /// Removals that arrive while loading are covered by the later full build.
        /// </summary>
        private void PresenterDataGlobalCache_PresenterItemRemoved(IPresenterItem presenterItem, int index)
        {
            if (presenterItem is IPresenterItemSector)
            {
                IPresenterItemSector sector = presenterItem as IPresenterItemSector;

                if (IsSectorPartOfCurrentDocument(sector))
                {
                    if (IsPresenterItemDocumentComplete)
                    {
                        RemovePresenterItem(presenterItem);
                    }
                }
            }
        }

        /// <summary>
        /// Context is restored before removal, so selection moves to the document or current
        /// section and no longer points at the deleted sector. The indexes are captured before
        /// removal, and SectorDeleted fires only if the sector was visible. Example: full index 4,
        /// filtered index 3 gives SectorEventArgs(4, 3). HasEvents and HasStillshots are not
        /// recalculated.
        /// </summary>
        private void RemovePresenterItem(IPresenterItem presenterItem)
        {
            if (presenterItem is IPresenterItemSector)
            {
                IPresenterItemSector sector = presenterItem as IPresenterItemSector;

                RestoreVideoPlayerParentContext();

                List<IPresenterItem> removeList = new List<IPresenterItem>();

                removeList.Add(presenterItem);

                UnregisterPresenterItemViewModels(removeList);

                int itemIndex = m_presenterItemList.IndexOf(presenterItem);

                m_presenterItemList.Remove(presenterItem);

                m_ignoreSectorCountEvent = true;
                m_filterStatsViewModel.RemoveSector(sector);
                m_ignoreSectorCountEvent = false;

                // Update the color mask for the document:
                IPresenterItemViewModel documentViewModel = m_presenterItemDocument.Extension as IPresenterItemViewModel;

                if (documentViewModel != null)
                {
                    documentViewModel.IsSelected = documentViewModel.IsSelected;
                }

                int filteredItemIndex = m_filteredPresenterItemList.IndexOf(presenterItem);
                if (filteredItemIndex >= 0)
                {
                    m_filteredPresenterItemList.RemoveAt(filteredItemIndex);

                    if (SectorDeleted != null)
                        SectorDeleted(this, new SectorEventArgs(itemIndex, filteredItemIndex));
                }
            }
        }

        /// <summary>
        /// The flags start at false and are computed from scratch, unlike the incremental paths.
        /// Example: two sections with two sectors each give seven items (document, section, sector,
        /// sector, section, sector, sector); one section with three sectors gives four items
        /// (document and three sectors). DocumentGrown with null and None signals a full rebuild.
        /// </summary>
        private void BuildPresenterItemList()
        {
            UnregisterPresenterItemViewModels(m_presenterItemList);
            m_presenterItemList.Clear();
            bool hasEvents = false;
            bool hasStillshots = false;

            List<IPresenterItemSection> sections = new List<IPresenterItemSection>();
            sections.AddRange(m_presenterItemDocument.SectionList);

            bool addSectionItems = sections.Count > 1;
            AddSectionsToPresenterItemList(sections, m_presenterItemList, null, ref hasStillshots, ref hasEvents, true,
                                           addSectionItems);

            RaisePropertyChanged("IsMultiSection");
            HasStillshots = hasStillshots;
            HasEvents = hasEvents;

            UpdateFilteredPresenterItemList();

            if (DocumentGrown != null)
                DocumentGrown(null, PlaylistGrowPosition.None);
        }

        /// <summary>
        /// targetList2, when not null, also collects every added item; BuildPresenterItemList
        /// passes null. Nothing is added when the document is not Complete or its SectionList is
        /// null, even though newSections is the list iterated. Every added item is expanded, so all
        /// new sectors start out visible in the filtered list.
        /// </summary>
        private void AddSectionsToPresenterItemList(List<IPresenterItemSection> newSections,
                                                    List<IPresenterItem> targetList,
                                                    List<IPresenterItem> targetList2,
                                                    ref bool hasStillshots, ref bool hasEvents, bool addDocumentItem,
                                                    bool addSectionItems)
        {
            if (!IsPresenterItemDocumentComplete)
                return;

            if (m_presenterItemDocument.SectionList != null)
            {
                List<IPresenterItem> newPresenterItems = new List<IPresenterItem>();

                if (addDocumentItem && !ShowSectorsOnly)
                {
                    targetList.Add(m_presenterItemDocument);
                    newPresenterItems.Add(m_presenterItemDocument);

                    if (targetList2 != null)
                    {
                        targetList2.Add(m_presenterItemDocument);
                    }
                }

                foreach (IPresenterItemSection section in newSections)
                {
                    if (addSectionItems && !ShowSectorsOnly)
                    {
                        targetList.Add(section);

                        newPresenterItems.Add(section);

                        if (targetList2 != null)
                        {
                            targetList2.Add(section);
                        }
                    }

                    foreach (IPresenterItemSector presenterItem in section.SectorList)
                    {
                        targetList.Add(presenterItem);

                        newPresenterItems.Add(presenterItem);

                        if (targetList2 != null)
                        {
                            targetList2.Add(presenterItem);
                        }

                        // A sector with a non-zero duration sets hasEvents, and a sector with zero
                        // duration sets hasStillshots. Neither flag is ever cleared here.
                        hasEvents = hasEvents || presenterItem.IsDurationNotZero;
                        hasStillshots = hasStillshots || !presenterItem.IsDurationNotZero;
                    }
                }

                for (int i = 0; i < newPresenterItems.Count; i++)
                {
                    IPresenterItemViewModel presenterItemViewModel = newPresenterItems[i].Extension as IPresenterItemViewModel;

                    if (presenterItemViewModel != null)
                    {
                        if (!presenterItemViewModel.IsExpanded)
                            presenterItemViewModel.IsExpanded = true;
                    }
                }

                RegisterPresenterItemViewModels(newPresenterItems);
            }
        }

        /// <summary>
        /// The stored type decides which select method runs. Those methods clear the pending id and
        /// type themselves once the document is Complete, so a pending selection is applied once.
        /// </summary>
        private void ApplyDelayedSelection()
        {
            if (!IsPresenterItemDocumentComplete)
                return;

            if (m_delayedPISelectionId == -1 || m_delayedPISelectionType == null)
                return;

            if (m_delayedPISelectionType == typeof (IPresenterItemSector))
            {
                SelectSector(m_delayedPISelectionId);
            }
            else if (m_delayedPISelectionType == typeof (IPresenterItemSection))
            {
                SelectSection(m_delayedPISelectionId);
            }
        }

        #endregion

    }
}
