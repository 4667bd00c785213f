/*
 * Keeps keyword statistics for the documents shown in a presenter and turns them into filter
 * categories, values and per-sector visibility. Documents enter through AddDocument. Matches whose
 * segment keywords are still loading wait in a pending list until their PropertyChanged reports
 * them complete, and a smart playlist is rebuilt whenever it grows. Every change to documents,
 * sectors, keyword filters, the search string or the color/flag mask goes through
 * UpdateFilterStats, which layers those filters over the full stats into m_filteredStats, and
 * usually through UpdateSectorsVisibility, which pushes the result onto sector and section view
 * models. UpdateCategoryViewModels must run before UpdateFilterStats whenever the full stats
 * change, because the latter only updates view models the former has built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.ViewModel.Session;
using Renmevik.ViewModel.Presenter;

namespace Renmevik.ViewModel.Tagger
{
  /// <summary>
  /// Holds all filter state for one presenter. Callers must keep the tracked documents in step with
  /// the presenter, since adding a tracked document or removing an untracked one throws
  /// FilterStatsException.
  /// </summary>
  public class FilterStatsViewModel : DisposableViewModelBase, IFilterStatsAndSearchViewModel
  {
    /// <summary>
    /// Starts with no documents, no filters, an empty search string and the full mask, so
    /// FilteredStats falls back to the empty m_fullStats until something is added.
    /// </summary>
    public FilterStatsViewModel(ISessionManager sessionManager)
    {
      m_sessionManager = sessionManager;

      m_documents = new List<IPresenterItemDocument>();
      m_pendingDocuments = new List<IPresenterItemDocument>();
      m_filters = new List<string>();
      m_categories = new List<IFilterStatsCategoryViewModel>();
      m_valueMap = new Dictionary<string, IFilterStatsValueViewModel>();
      m_fullStats = new KeywordStats();
      m_filteredStats = null;
      m_sectorSectionMap = new Dictionary<IPresenterItemSector, IPresenterItemSection>();
      m_stringToSearch = string.Empty;
      m_isSearchExpanded = false;
      m_filterMask = FilterMask.All;

      InitDefaultFilterDisplay();
    }

    /// <summary>
    /// Restores the UI's default ordering (category names ascending, values by count descending),
    /// drops any custom category order and expands all categories. Used at construction and when
    /// SetFilterDisplaySettings receives null.
    /// </summary>
    private void InitDefaultFilterDisplay()
    {
      m_categoryOrder = CategoryOrder.NameAscending;
      m_valueOrder = ValueOrder.CountDescending;
      m_categoryOrderList = null;
      m_areAllCategoriesExpanded = true;
    }

    /// <summary>
    /// Unsubscribes from every tracked document, including smart playlist growth, so those
    /// documents no longer call back into this object after disposal.
    /// </summary>
    protected override void DisposeDerived()
    {
      foreach (IPresenterItemDocument document in m_documents)
      {
        document.PropertyChanged -= document_PropertyChanged;

        ISmartPlaylist smartPlaylist = document as ISmartPlaylist;
        if (smartPlaylist != null)
        {
          smartPlaylist.Grown -= SmartPlaylist_Grown;
        }
      }
      m_documents.Clear();

      base.DisposeDerived();
    }

    public event FilterValueAddedHandler FilterValueAdded;
    public event FilterValueRemovedHandler FilterValueRemoved;
    public event FilterValuesClearedHandler FilterValuesCleared;

    /// <summary>
    /// Tracks a new document and refreshes categories, filter layers and sector visibility. Adding
    /// a document that is already tracked throws FilterStatsException.
    /// </summary>
    public void AddDocument(IPresenterItemDocument document)
    {
      if (m_documents.Contains(document))
      {
        throw new FilterStatsException("AddDocument: m_documents.Contains(document)");
      }

      m_documents.Add(document);

      // A match whose segment keywords are not all retrieved is kept out of m_fullStats and parked
      // in m_pendingDocuments; document_PropertyChanged counts it once the keywords arrive. Any
      // other document is counted straight away.
      bool addDocumentToStats = true;
      if (document is IPresenterItemMatch)
      {
        addDocumentToStats = ((IPresenterItemMatch)document).AreAllSegmentKeywordsRetrieved;
      }
      if (addDocumentToStats)
      {
        m_fullStats.AddDocument(document);
      }
      else
      {
        m_pendingDocuments.Add(document);
      }

      // The PropertyChanged subscription drives that pending path and is made for every document,
      // ready or not.
      document.PropertyChanged += document_PropertyChanged;

      ISmartPlaylist smartPlaylist = document as ISmartPlaylist;
      if (smartPlaylist != null)
      {
        smartPlaylist.Grown += SmartPlaylist_Grown;
      }

      // Categories are rebuilt first because UpdateFilterStats only updates the view models that
      // already exist.
      UpdateCategoryViewModels();
      UpdateFilterStats();
      UpdateSectorsVisibility();

      // IsReady can change with the document list, so bindings are told to re-read it.
      RaisePropertyChanged("IsReady");
    }

    /// <summary>
    /// Removes a tracked document and unhooks its events; an untracked document throws.
    /// </summary>
    public void RemoveDocument(IPresenterItemDocument document)
    {
      if (!m_documents.Contains(document))
      {
        throw new FilterStatsException("RemoveDocument: !m_documents.Contains(document)");
      }

      m_documents.Remove(document);

      // A pending document never reached m_fullStats, so dropping it from the pending list is
      // enough.
      if (m_pendingDocuments.Contains(document))
      {
        m_pendingDocuments.Remove(document);
      }
      else
      {
        if (m_documents.Count > 0)
        {
          // shouldn't happen since we only allow one document at a time to be in the presenter;
          // if we do ever need to support multiple documents, then the current approach doesn't work
          // and KeywordStats must directly support removing documents like it supports adding documents
          throw new FilterStatsException("RemoveDocument: only supported if there's one document in the list");
        }
        else
        {
          // KeywordStats cannot subtract a document, so the only supported removal of a counted
          // document is the last one. After that removal the stats start over empty.
          m_fullStats = new KeywordStats();
        }
      }

      document.PropertyChanged -= document_PropertyChanged;

      ISmartPlaylist smartPlaylist = document as ISmartPlaylist;
      if (smartPlaylist != null)
      {
        smartPlaylist.Grown -= SmartPlaylist_Grown;
      }

      UpdateCategoryViewModels();
      UpdateFilterStats();
      UpdateSectorsVisibility();
    }

    /// <summary>
    /// Counts the sector into the full stats and remembers its parent section, because RemoveSector
    /// reads the parent from m_sectorSectionMap rather than from the sector.
    /// </summary>
    public void AddSector(IPresenterItemSector sector)
    {
      m_fullStats.AddSector(sector);
      m_sectorSectionMap[sector] = sector.ParentSection;
      UpdateCategoryViewModels();
      // With no active filter layer, FilteredStats is m_fullStats itself, which already holds the
      // new sector. The layers therefore only need recomputing when some filter is active.
      if (m_filteredStats != null)
      {
        UpdateFilterStats();
      }

      IPresenterItemViewModel sectorViewModel = sector.Extension as IPresenterItemViewModel;
      if (sectorViewModel != null)
      {
        // A sector is shown when no layer exists or when the filtered stats contain it. Each shown
        // sector raises its section's ExpandedChildrenCount by one.
        bool isExpandedInFilteredView = (m_filteredStats == null || m_filteredStats.FlatSectorMap.ContainsKey(sector));
        sectorViewModel.IsExpanded = isExpandedInFilteredView;
        if (isExpandedInFilteredView)
        {
          IPresenterItemViewModel sectionViewModel = (sector.ParentSection != null) ? sector.ParentSection.Extension as IPresenterItemViewModel : null;
          if (sectionViewModel != null)
          {
            sectionViewModel.ExpandedChildrenCount++;
          }
        }
      }

      RaisePropertyChanged("SectorCount");
    }

    /// <summary>
    /// Recounts a changed sector. Unlike AddSector, it adjusts the section's ExpandedChildrenCount
    /// only when the sector's visibility flips: +1 when it becomes shown and −1 when it becomes
    /// hidden. This keeps the count equal to the number of shown sectors.
    /// </summary>
    public void UpdateSector(IPresenterItemSector sector)
    {
      m_fullStats.UpdateSector(sector);
      UpdateCategoryViewModels();
      if (m_filteredStats != null)
      {
        UpdateFilterStats();
      }

      IPresenterItemViewModel sectorViewModel = sector.Extension as IPresenterItemViewModel;
      if (sectorViewModel != null)
      {
        bool isExpandedInFilteredView = (m_filteredStats == null || m_filteredStats.FlatSectorMap.ContainsKey(sector));
        bool isExpandedInViewModel = sectorViewModel.IsExpanded;
        if (isExpandedInFilteredView != isExpandedInViewModel)
        {
          sectorViewModel.IsExpanded = isExpandedInFilteredView;
          IPresenterItemViewModel sectionViewModel = (sector.ParentSection != null) ? sector.ParentSection.Extension as IPresenterItemViewModel : null;
          if (sectionViewModel != null)
          {
            if (isExpandedInFilteredView)
            {
              sectionViewModel.ExpandedChildrenCount++;
            }
            else
            {
              sectionViewModel.ExpandedChildrenCount--;
            }
          }
        }
      }

      RaisePropertyChanged("SectorCount");
    }

    /// <summary>
    /// Removes the sector from the full stats and its section map entry, then refreshes categories
    /// and any active filter layers.
    /// </summary>
    public void RemoveSector(IPresenterItemSector sector)
    {
      m_fullStats.RemoveSector(sector);

      IPresenterItemSection parentSection;
      if (m_sectorSectionMap.TryGetValue(sector, out parentSection))
      {
        m_sectorSectionMap.Remove(sector);
      }

      UpdateCategoryViewModels();
      if (m_filteredStats != null)
      {
        UpdateFilterStats();
      }

      IPresenterItemViewModel sectorViewModel = sector.Extension as IPresenterItemViewModel;
      if (sectorViewModel != null)
      {
        // Only a sector that was shown counted toward its section, so only then is
        // ExpandedChildrenCount lowered. A sector that never went through AddSector has no map
        // entry and changes no section.
        if (sectorViewModel.IsExpanded && parentSection != null)
        {
          IPresenterItemViewModel parentSectionViewModel = parentSection.Extension as IPresenterItemViewModel;
          if (parentSectionViewModel != null)
          {
            parentSectionViewModel.ExpandedChildrenCount--;
          }
        }
      }

      RaisePropertyChanged("SectorCount");
    }

    /// <summary>
    /// Maps stored display settings onto the orders this view model supports. Only
    /// ByNumberUsageDescending gives count order for categories, and only Alphabetical gives name
    /// order for values.
    /// </summary>
    public void SetFilterDisplaySettings(FilterDisplaySettings filterDisplaySettings)
    {
      if (filterDisplaySettings != null)
      {
        if (filterDisplaySettings.CategorySorting == FilterDisplaySettings.FilterSortingEnum.ByNumberUsageDescending)
        {
          m_categoryOrder = Renmevik.ViewModel.Tagger.CategoryOrder.CountDescending;
        }
        else
        {
          // NOTE: there is no "By Number Usage" option in UI, the DB defaults are different, so we map it to the UI's default
          m_categoryOrder = Renmevik.ViewModel.Tagger.CategoryOrder.NameAscending;
        }

        if (filterDisplaySettings.ValueSorting == FilterDisplaySettings.FilterSortingEnum.Alphabetical)
        {
          m_valueOrder = Renmevik.ViewModel.Tagger.ValueOrder.NameAscending;
        }
        else
        {
          // NOTE: there is no "By Label" option in UI, the DB defaults are different, so we map it to the UI's default
          m_valueOrder = Renmevik.ViewModel.Tagger.ValueOrder.CountDescending;
        }

        m_categoryOrderList = filterDisplaySettings.FilterOrderInfoList;
        // Categories start expanded unless the CollapseAllCategories bit is set in
        // FilterDisplayOptions.
        m_areAllCategoriesExpanded = ((filterDisplaySettings.FilterDisplayOptions & FilterDisplaySettings.FilterDisplayOptionsFlag.CollapseAllCategories) != FilterDisplaySettings.FilterDisplayOptionsFlag.CollapseAllCategories);
      }
      else
      {
        InitDefaultFilterDisplay();
      }

      // Rebuilds the category view models with the new ordering and expansion, then reapplies
      // filtered counts and visibility.
      UpdateCategoryViewModels();
      UpdateFilterStats();
    }

    public bool CanEditFilterDisplaySettings
    {
      get
      {
        return m_canEditFilterDisplaySettings;
      }
      set
      {
        if (m_canEditFilterDisplaySettings != value)
        {
          m_canEditFilterDisplaySettings = value;
          RaisePropertyChanged("CanEditFilterDisplaySettings");
        }
      }
    }

    /// <summary>
    /// Adds one keyword value id as a filter and recomputes stats and sector visibility; an id
    /// already present throws. FilterValueAdded is raised only when the id has a value view model
    /// in m_valueMap, so a filter for a value missing from the categories is applied without
    /// notification.
    /// </summary>
    public void AddFilter(string keywordValueStatsEntryId)
    {
      if (m_filters.Contains(keywordValueStatsEntryId))
      {
        throw new FilterStatsException("AddFilter: m_filters.Contains(keywordValueStatsEntryId)");
      }

      m_filters.Add(keywordValueStatsEntryId);
      UpdateFilterStats();
      UpdateSectorsVisibility();

      if (FilterValueAdded != null)
      {
        IFilterStatsValueViewModel valueViewModel = null;
        if (m_valueMap.TryGetValue(keywordValueStatsEntryId, out valueViewModel))
        {
          FilterValueAdded(this, valueViewModel);
        }
      }

      RaisePropertyChanged("CanClearAllFilter");
      RaisePropertyChanged("VisibleCategoriesCount");
    }

    /// <summary>
    /// Mirror of AddFilter, and an unknown id throws. When FilterValueRemoved has subscribers, an
    /// id with no value view model also throws, after the filter has already been removed and the
    /// stats recomputed.
    /// </summary>
    public void RemoveFilter(string keywordValueStatsEntryId)
    {
      if (!m_filters.Contains(keywordValueStatsEntryId))
      {
        throw new FilterStatsException("RemoveFilter: !m_filters.Contains(keywordValueStatsEntryId)");
      }

      m_filters.Remove(keywordValueStatsEntryId);
      UpdateFilterStats();
      UpdateSectorsVisibility();

      if (FilterValueRemoved != null)
      {
        IFilterStatsValueViewModel valueViewModel = null;
        if (!m_valueMap.TryGetValue(keywordValueStatsEntryId, out valueViewModel))
        {
          throw new FilterStatsException("AddFilter: !m_valueMap.Contains(keywordValueStatsEntryId)");
        }
        FilterValueRemoved(this, valueViewModel);
      }

      RaisePropertyChanged("CanClearAllFilter");
      RaisePropertyChanged("VisibleCategoriesCount");
    }

    /// <summary>
    /// Replaces the keyword filters with the given keywords. They are applied at once only when
    /// documents exist and none is pending. Otherwise they are stashed in m_pendingKeywords, which
    /// only document_PropertyChanged consumes, once the last pending match gets its keywords. A
    /// later call replaces an earlier stash.
    /// </summary>
    public void SetFilters(KeywordList keywords)
    {
      RemoveAllFiltersPrivate();

      if (m_documents.Count > 0 && m_pendingDocuments.Count == 0)
      {
        SetFiltersPrivate(keywords);
      }
      else
      {
        // wait for pending documents to finish loading keywords, then set keywords
        m_pendingKeywords = keywords;
      }
    }

    /// <summary>
    /// Clears keyword filters only; the search string and filter mask stay as they are.
    /// Recomputation and FilterValuesCleared happen even when there was no filter to remove.
    /// </summary>
    public void RemoveAllFilters()
    {
      RemoveAllFiltersPrivate();
      UpdateFilterStats();
      UpdateSectorsVisibility();

      if (FilterValuesCleared != null)
      {
        FilterValuesCleared(this);
      }

      RaisePropertyChanged("CanClearAllFilter");
      RaisePropertyChanged("VisibleCategoriesCount");
    }

    public List<IFilterStatsCategoryViewModel> Categories
    {
      get
      {
        return m_categories;
      }
    }

    public int VisibleCategoriesCount
    {
      get
      {
        return m_visibleCategoriesCount;
      }
    }

    public Dictionary<string, IFilterStatsValueViewModel> ValueMap
    {
      get
      {
        return m_valueMap;
      }
    }

    /// <summary>
    /// Number of sectors to display, chosen by loading state, with a sentinel while visibility is
    /// being rewritten.
    /// </summary>
    public int SectorCount
    {
      get
      {
        // -1 marks the count as unavailable while UpdateSectorsVisibility rewrites view models;
        // that method raises SectorCount again when it finishes.
        if (m_isUpdatingSectorsVisibility)
        {
          // don't update the sectors count while updatign sectors' visibility (i.e. matching sectors to filter sections)
          return -1;
        }
        else if (!IsReady)
        {
          // estimate the sector count while the document is loading
          int sectorCount = 0;
          // While loading, the count is the sum of SegmentCount over the tracked matches, so a
          // non-match document adds nothing.
          for (int i = 0; i < m_documents.Count; i++)
          {
            IPresenterItemMatch match = m_documents[i] as IPresenterItemMatch;
            if (match != null)
            {
              sectorCount += match.SegmentCount;
            }
          }

          return sectorCount;
        }
        else
        {
          // A smart playlist with no filter layer reports its own TotalItemsCount. HasFilters is
          // true for any layer, including a search string or mask alone.
          if (m_documents.Count > 0)
          {
            ISmartPlaylist smartPlaylist = m_documents[0] as ISmartPlaylist;
            if (smartPlaylist != null && !HasFilters)
            {
              return smartPlaylist.TotalItemsCount;
            }
          }

          return FilteredStats.SectorCount;
        }
      }
    }

    public List<string> Filters
    {
      get
      {
        return m_filters;
      }
    }

    /// <summary>
    /// Turns each filter id back into a Keyword through KeywordStats.GetKeyword, in the order the
    /// filters were added, so the result can be handed back to SetFilters.
    /// </summary>
    public KeywordList GetFilters()
    {
      KeywordList keywords = new KeywordList();

      for (int i = 0; i < m_filters.Count; i++)
      {
        Keyword keyword = KeywordStats.GetKeyword(m_filters[i]);
        keywords.Add(keyword);
      }

      return keywords;
    }

    public KeywordStats FullStats
    {
      get
      {
        return m_fullStats;
      }
    }

    /// <summary>
    /// Falls back to m_fullStats when the last UpdateFilterStats applied no layer, so callers
    /// always get a stats object.
    /// </summary>
    public KeywordStats FilteredStats
    {
      get
      {
        return (m_filteredStats != null) ? m_filteredStats : m_fullStats;
      }
    }

    /// <summary>
    /// True whenever keyword filters, a mask other than All, or a non-empty normalized search
    /// string produced a layer in the last UpdateFilterStats.
    /// </summary>
    public bool HasFilters
    {
      get
      {
        return (m_filteredStats != null);
      }
    }

    public List<string> CategoryOrderList
    {
      get
      {
        return m_categoryOrderList;
      }
      set
      {
        m_categoryOrderList = value;
      }
    }

    public CategoryOrder CategoryOrder
    {
      get
      {
        return m_categoryOrder;
      }
      set
      {
        throw new NotImplementedException("TODO: Implement category reordering and notifications");
      }
    }

    public ValueOrder ValueOrder
    {
      get
      {
        return m_valueOrder;
      }
      set
      {
        throw new NotImplementedException("TODO: Implement value reordering and notifications");
      }
    }

    /// <summary>
    /// An empty list is never ready, and a smart playlist first in the list always is. Otherwise
    /// every tracked match must have its keywords and at least one match must exist. For example,
    /// one ready match plus one non-match document gives 1 == 1 and matchCount &gt; 0, so true; two
    /// documents that are not matches give false.
    /// </summary>
    public bool IsReady
    {
      get
      {
        if (m_documents.Count == 0)
        {
          // This case can happen if the playlist is cleared.
          return false;
        }

        if (m_documents[0] is ISmartPlaylist)
        {
          // NOTE: although the current playlist has all its keywords, it can grow with new items
          // that don't have keywords so we need to always pessimistically request the filters from the DB
          return true;
        }

        int readyCount = 0;
        int matchCount = 0;

        for (int i = 0; i < m_documents.Count; i++)
        {
          IPresenterItemMatch match = m_documents[i] as IPresenterItemMatch;
          if (match != null)
          {
            matchCount++;
            if (match.AreAllSegmentKeywordsRetrieved)
            {
              readyCount++;
            }
          }
        }

        return (readyCount == matchCount && matchCount > 0);
      }
    }

    public bool IsSearchExpanded
    {
      get
      {
        return m_isSearchExpanded;
      }
      set
      {
        if (value == m_isSearchExpanded)
        {
          return;
        }
        
        m_isSearchExpanded = value;
        RaisePropertyChanged("IsSearchExpanded");
      }
    }

    /// <summary>
    /// Needs at least two distinct colors in the full stats for color filtering to matter.
    /// Undefined is left out of the count unless UseUndefinedColorForFiltering is set. For example,
    /// colors {Red, Undefined} with that flag off count as 1, so false.
    /// </summary>
    public bool HasColorFiltering
    {
      get
      {
        int colorTagsCount = m_fullStats.ColorTagMap.Keys.Count;
        if (!UseUndefinedColorForFiltering && m_fullStats.ColorTagMap.ContainsKey(ColorTag.Undefined))
        {
          colorTagsCount--;
        }

        if (colorTagsCount < 2)
        {
          return false;
        }

        return true;
      }
    }
    
    public bool KeepColorFilterMaskWhenSearchingString
    {
      get
      {
        return m_keepColorFilterMaskWhenSearchingString;
      }
      set
      {
        m_keepColorFilterMaskWhenSearchingString = value;
        RaisePropertyChanged("KeepColorFilterMaskWhenSearchingString");
      }
    }

    public bool KeepSearchStringWhenColorFiltering
    {
      get
      {
        return m_keepSearchStringWhenColorFiltering;
      }
      set
      {
        m_keepSearchStringWhenColorFiltering = value;
        RaisePropertyChanged("KeepSearchStringWhenColorFiltering");
      }
    }

    public bool KeepKeywordFiltersWhenSearchingString
    {
      get
      {
        return m_keepKeywordFiltersWhenSearchingString;
      }
      set
      {
        m_keepKeywordFiltersWhenSearchingString = value;
        RaisePropertyChanged("KeepKeywordFiltersWhenSearchingString");
      }
    }

    public bool KeepKeywordFiltersWhenColorFiltering
    {
      get
      {
        return m_keepKeywordFiltersWhenColorFiltering;
      }
      set
      {
        m_keepKeywordFiltersWhenColorFiltering = value;
        RaisePropertyChanged("KeepKeywordFiltersWhenColorFiltering");
      }
    }

    public bool UseUndefinedColorForFiltering
    {
      get
      {
        return m_useUndefinedColorForFiltering;
      }

      set
      {
        m_useUndefinedColorForFiltering = value;
        RaisePropertyChanged("UseUndefinedColorForFiltering");
      }
    }

    public FilterMask FilterMask
    {
      get
      {
        return m_filterMask;
      }
    }

    /// <summary>
    /// Applies a new mask and keeps the current search string only if
    /// KeepSearchStringWhenColorFiltering is set. Passing null instead ends up as an empty string,
    /// which clears the search. Keyword filters survive only if
    /// KeepKeywordFiltersWhenColorFiltering is set.
    /// </summary>
    public void SetFilterMask(FilterMask filterMask)
    {
      if (KeepSearchStringWhenColorFiltering)
      {
        SetSearchStringAndFilterMaskPrivate(StringToSearch, filterMask, KeepKeywordFiltersWhenColorFiltering);
      }
      else
      {
        SetSearchStringAndFilterMaskPrivate(null, filterMask, KeepKeywordFiltersWhenColorFiltering);
      }
    }

    public void SetSearchStringAndFilterMask(string stringToSearch, FilterMask filterMask)
    {
      // This call changes string and mask together, so both keep flags must be set for keyword
      // filters to survive.
      bool keepKeywordFilters = (KeepKeywordFiltersWhenSearchingString && KeepKeywordFiltersWhenColorFiltering);
      SetSearchStringAndFilterMaskPrivate(stringToSearch, filterMask, keepKeywordFilters);
    }

    public ICommand SearchCommand
    {
      get
      {
        return PresenterCommands.SearchCommand;
      }
    }

    public ICommand SearchInSegmentCommand
    {
      get
      {
        return PresenterCommands.SearchInSegmentCommand;
      }
    }

    public ICommand ClearAllFilterCommand
    {
      get
      {
        return PresenterCommands.ClearAllFilterCommand;
      }
    }

    public ICommand ClearSearchCommand
    {
      get
      {
        return PresenterCommands.ClearSearchCommand;
      }
    }

    public string StringToSearch
    {
      get
      {
        return m_stringToSearch;
      }
    }

    public bool CanClearAllFilter
    {
      get
      {
        // True when keyword filters, a non-empty search string or a mask other than All is active.
        return (m_filters.Count > 0) || !string.IsNullOrEmpty(m_stringToSearch) || (m_filterMask != FilterMask.All);
      }
    }

    public bool CanClearSearch
    {
      get
      {
        return true;
      }
    }

    public bool AreAllCategoriesExpanded
    {
      get
      {
        return m_areAllCategoriesExpanded;
      }
      // Pushes the value onto every current category view model. Categories rebuilt later by
      // UpdateCategoryViewModels also take it as their initial expansion.
      set
      {
        // This only works when applied when the filter control gets a command, not after it has any state, unfortunately.
        m_areAllCategoriesExpanded = value;

        for (int i = 0; i < m_categories.Count; i++)
        {
          m_categories[i].IsExpanded = m_areAllCategoriesExpanded;
        }

        RaisePropertyChanged("AreAllCategoriesExpanded");
      }
    }

    public bool CanSearch(string stringToSearch)
    {
      return true;
    }

    /// <summary>
    /// Applies a search string. With KeepColorFilterMaskWhenSearchingString set, the current color
    /// choices are carried over; otherwise the mask resets to All. Keyword filters survive only
    /// when KeepKeywordFiltersWhenSearchingString is set.
    /// </summary>
    public void Search(string stringToSearch)
    {
      if (KeepColorFilterMaskWhenSearchingString)
      {
        // Starred is dropped first, then every flag of FilterMask.All outside segmentFilterAll is
        // set. The color, NotSet and Untagged bits of the current mask are kept, while the other
        // criteria reset to what All contains. For example, Red | Starred becomes Red plus all of
        // All's non-color flags.
        FilterMask filterMask = m_filterMask & ~FilterMask.Starred;
        const FilterMask segmentFilterAll = FilterMask.Untagged | FilterMask.NotSet | FilterMask.Green | FilterMask.Blue | FilterMask.Orange | FilterMask.Pink | FilterMask.Purple | FilterMask.Red | FilterMask.Yellow;

        FilterMask filterMaskToAdd = ~segmentFilterAll & FilterMask.All;
        filterMask |=  filterMaskToAdd;

        SetSearchStringAndFilterMaskPrivate(stringToSearch, filterMask, KeepKeywordFiltersWhenSearchingString);
      }
      else
      {
        SetSearchStringAndFilterMaskPrivate(stringToSearch, FilterMask.All, KeepKeywordFiltersWhenSearchingString);
      }
    }

    public bool CanSearchInSegment(string stringToSearch)
    {
      return false;
    }

    public void SearchInSegment(string stringToSearch)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Same steps as RemoveAllFilters: only keyword filters are removed, and FilterValuesCleared is
    /// raised even if none existed.
    /// </summary>
    public void ClearAllFilter()
    {
      RemoveAllFiltersPrivate();
      UpdateFilterStats();
      UpdateSectorsVisibility();

      if (FilterValuesCleared != null)
      {
        FilterValuesCleared(this);
      }

      RaisePropertyChanged("CanClearAllFilter");
      RaisePropertyChanged("VisibleCategoriesCount");
    }

    /// <summary>
    /// Resets the string to empty and the mask to All, and drops keyword filters. When all three
    /// are already clear, nothing is recomputed or raised.
    /// </summary>
    public void ClearSearch()
    {
      SetSearchStringAndFilterMaskPrivate(string.Empty, FilterMask.All, keepKeywordFilters: false);
    }

    /// <summary>
    /// Walks every sector of every section of every document. It sets each sector view model's
    /// IsExpanded to whether FilteredStats contains the sector, or to true when no filter layer
    /// exists. SectorCount is raised before and after, so bindings first see -1 and then the final
    /// count.
    /// </summary>
    private void UpdateSectorsVisibility()
    {
      m_isUpdatingSectorsVisibility = true;
      RaisePropertyChanged("SectorCount");

      Dictionary<IPresenterItemSector, int> matchingSectorMap = FilteredStats.FlatSectorMap;
      for (int documentIndex = 0; documentIndex < m_documents.Count; documentIndex++)
      {
        IPresenterItemDocument document = m_documents[documentIndex];
        for (int sectionIndex = 0; sectionIndex < document.SectionList.Count; sectionIndex++)
        {
          int visibleSectorsCount = 0;
          IPresenterItemSection section = document.SectionList[sectionIndex];
          for (int sectorIndex = 0, sectorsCount = section.SectorList.Count; sectorIndex < sectorsCount; sectorIndex++)
          {
            IPresenterItemSector sector = section.SectorList[sectorIndex];
            IPresenterItemViewModel sectorViewModel = sector.Extension as IPresenterItemViewModel;
            if (sectorViewModel != null)
            {
              bool isExpandedInFilteredView = (m_filteredStats == null || matchingSectorMap.ContainsKey(sector));
              bool isExpandedInViewModel = sectorViewModel.IsExpanded;
              if (isExpandedInFilteredView != isExpandedInViewModel)
              {
                sectorViewModel.IsExpanded = isExpandedInFilteredView;
              }

              if (isExpandedInFilteredView)
              {
                visibleSectorsCount++;
              }
            }
          }

          IPresenterItemViewModel sectionViewModel = section.Extension as IPresenterItemViewModel;
          if (sectionViewModel != null)
          {
            // The count is assigned outright here, while AddSector, UpdateSector and RemoveSector
            // adjust it step by step. Only sectors that have a view model are counted.
            sectionViewModel.ExpandedChildrenCount = visibleSectorsCount;
          }
        }
      }

      m_isUpdatingSectorsVisibility = false;
      RaisePropertyChanged("SectorCount");
    }

    /// <summary>
    /// Rebuilds m_filteredStats as up to three layers over m_fullStats, each narrowing the previous
    /// one: keyword filters, then the filter mask, then the search string. It then writes counts,
    /// visibility and value order onto the existing category and value view models and recomputes
    /// m_visibleCategoriesCount.
    /// </summary>
    private void UpdateFilterStats()
    {
      m_visibleCategoriesCount = 0;

      KeywordStats filteredStatsBeforeSearchFilters = m_fullStats;
      // m_filteredStats stays null unless a layer below replaces it.
      // filteredStatsBeforeSearchFilters carries each layer's output as the next layer's input.
      m_filteredStats = null;

      // Always true here, so temporary sectors pass both the mask layer and the string layer
      // whatever they contain.
      bool includeTemporarySectors = true;

      // Apply keyword filters
      if (m_filters.Count > 0)
      {
        // Filters are grouped by category id; the values within one category are merged into a
        // single stats object. For example, Genre/Rock, Genre/Jazz and Mood/Calm give two groups:
        // Genre holding Rock merged with Jazz, and Mood holding Calm.
        Dictionary<string, KeywordStats> mergeFiltersMap = new Dictionary<string, KeywordStats>();
        for (int filterIndex = 0; filterIndex < m_filters.Count; filterIndex++)
        {
          string filter = m_filters[filterIndex];

          string idOfContainingCategory;
          string valueOfFilter;
          KeywordStats.CreateCategoryIdAndValue(filter, out idOfContainingCategory, out valueOfFilter);
          KeywordStats containingCategory;
          if (!mergeFiltersMap.TryGetValue(idOfContainingCategory, out containingCategory))
          {
            containingCategory = new KeywordStats();
            mergeFiltersMap.Add(idOfContainingCategory, containingCategory);
          }

          // Each filter value yields, from the full stats, the sectors carrying that value.
          KeywordStats oneFilteredKeywordStats = m_fullStats.CreateKeywordStats(filter);
          containingCategory.MergeKeywordStats(oneFilteredKeywordStats);
        }

        if (mergeFiltersMap.Keys.Count > 0)
        {
          filteredStatsBeforeSearchFilters = null;
          foreach (KeyValuePair<string, KeywordStats> keyValuePair in mergeFiltersMap)
          {
            KeywordStats filteredCategoryOfMergedKeywordStats = keyValuePair.Value;

            if (filteredStatsBeforeSearchFilters == null)
            {
              filteredStatsBeforeSearchFilters = filteredCategoryOfMergedKeywordStats;
            }
            else
            {
              // The groups are then combined pairwise, in dictionary order, with
              // CreateCommonSectorsKeywordStats. m_filteredStats follows the running result.
              filteredStatsBeforeSearchFilters = KeywordStats.CreateCommonSectorsKeywordStats(filteredStatsBeforeSearchFilters, filteredCategoryOfMergedKeywordStats);
            }

            m_filteredStats = filteredStatsBeforeSearchFilters;
          }
        }
      }

      // Apply search filters
      // NOTE: we implemennt this as an extra layer of KeywordStats because otherwise the categories UI would scroll around as the search changes
      if (m_filterMask != FilterMask.All)
      {
        KeywordStats filteredStatsByFilterMask = new KeywordStats();
        // The mask layer tests each sector of the previous layer and copies the matches into a
        // fresh KeywordStats.
        foreach (KeyValuePair<IPresenterItemSector, int> sectorInfo in filteredStatsBeforeSearchFilters.FlatSectorMap)
        {
          IPresenterItemSector sector = sectorInfo.Key;
          bool isMatchingSector = false;

          // The WithoutKeywords and WithKeywords bits both test IsDurationNotZero. If neither bit
          // is set, only temporary sectors can pass.
          if ((m_filterMask & FilterMask.WithoutKeywords) != 0)
          {
            if (!sector.IsDurationNotZero)
            {
              isMatchingSector = true;
            }
          }

          if ((m_filterMask & FilterMask.WithKeywords) != 0)
          {
            if (sector.IsDurationNotZero)
            {
              isMatchingSector = true;
            }
          }

          if (isMatchingSector && (m_filterMask & FilterMask.Starred) != 0)
          {
            // Starred further requires the sector's KeywordList to contain m_favoriteKeyword.
            isMatchingSector = sector.KeywordList.Contains(m_favoriteKeyword);
          }

          if (isMatchingSector && (m_filterMask & FilterMask.WithAnnotations) != 0)
          {
            // Under WithAnnotations, sectors that do not implement IAnnotatableItem keep their
            // earlier result.
            IAnnotatableItem annotatableItem = sector as IAnnotatableItem;
            if (annotatableItem != null)
            {
              isMatchingSector = (annotatableItem.AnnotationCount > 0);
            }
          }

          // Segments must also match a color. With UseUndefinedColorForFiltering off, an Undefined
          // segment always passes and the last entry of the parallel color arrays is skipped.
          // Otherwise the flag at the segment color's index must be set in the mask; a Red
          // segment, for example, passes when the mask has FilterMask.Red, found at index 5.
          if (isMatchingSector && sector is IPresenterItemSegment)
          {
            bool isMatchingColor = false;
            ColorTag sectorColor = ((IPresenterItemSegment)sector).Color;
            if (sectorColor == ColorTag.Undefined && !UseUndefinedColorForFiltering)
            {
              isMatchingColor = true;
            }
            else
            {
              int colorArraySize = UseUndefinedColorForFiltering ? g_colorTags.Length : g_colorTags.Length - 1;
              for (int colorArrayIterator = 0; colorArrayIterator < colorArraySize; colorArrayIterator++)
              {
                FilterMask colorFilterMask = g_colorFlags[colorArrayIterator];
                if ((m_filterMask & colorFilterMask) != 0 && sectorColor == g_colorTags[colorArrayIterator])
                {
                  isMatchingColor = true;
                  break;
                }
              }
            }

            isMatchingSector = isMatchingColor;
          }

          if (includeTemporarySectors && ((IPresenterItem)sector).IsTemporary)
          {
            isMatchingSector = true;
          }

          if (isMatchingSector)
          {
            filteredStatsByFilterMask.AddSector(sector);
          }
        }

        filteredStatsBeforeSearchFilters = filteredStatsByFilterMask;
        m_filteredStats = filteredStatsBeforeSearchFilters;
      }

      // Apply string filter
      {
        // The search text and the sector texts both go through StringNormalizer.Normalize with the
        // same flag, so matching is a substring test between normalized forms. An empty normalized
        // string leaves the earlier layers as they are.
        string normalizedString = StringNormalizer.Normalize(m_stringToSearch, true);
        if (!string.IsNullOrEmpty(normalizedString))
        {
          KeywordStats stringFilteredStats = new KeywordStats();

          if (IsReady)
          {
            // Once ready, the string narrows the output of the keyword and mask layers.
            foreach (KeyValuePair<IPresenterItemSector, int> sectorInfo in filteredStatsBeforeSearchFilters.FlatSectorMap)
            {
              IPresenterItemSector sector = sectorInfo.Key;
              if ((includeTemporarySectors && ((IPresenterItem)sector).IsTemporary) || IsSectorMatchingSearchString(sector, normalizedString))
              {
                stringFilteredStats.AddSector(sector);
              }
            }
          }
          else
          {
            // more efficient way to compute the stats during loading
            for (int documentIndex = 0; documentIndex < m_documents.Count; documentIndex++)
            {
              // While loading, every sector of every document is tested directly, so the result
              // here does not depend on the keyword or mask layers computed above.
              IPresenterItemDocument document = m_documents[documentIndex];
              for (int sectionIndex = 0; sectionIndex < document.SectionList.Count; sectionIndex++)
              {
                IPresenterItemSection section = document.SectionList[sectionIndex];
                for (int sectorIndex = 0; sectorIndex < section.SectorList.Count; sectorIndex++)
                {
                  IPresenterItemSector sector = section.SectorList[sectorIndex];
                  if ((includeTemporarySectors && ((IPresenterItem)sector).IsTemporary) || IsSectorMatchingSearchString(sector, normalizedString))
                  {
                    stringFilteredStats.AddSector(sector);
                  }
                }
              }
            }
          }

          filteredStatsBeforeSearchFilters = stringFilteredStats;
          m_filteredStats = filteredStatsBeforeSearchFilters;
        }

        // Update categories and values
        int matchingSectorCount = filteredStatsBeforeSearchFilters.FlatSectorMap.Keys.Count;
        for (int categoryIndex = 0; categoryIndex < m_categories.Count; categoryIndex++)
        {
          // Counts and visibility come from the final layer. Categories or values absent from it
          // get count 0 and are hidden.
          IFilterStatsCategoryViewModel category = m_categories[categoryIndex];

          // count
          string categoryId = category.CategoryId;
          KeywordCategoryStatsEntry stats;
          if (filteredStatsBeforeSearchFilters.CategoryMap.TryGetValue(categoryId, out stats))
          {
            category.Count = stats.SectorCount;
            category.IsVisible = (category.Count > 0);            
          }
          else
          {
            category.Count = 0;
            category.IsVisible = false;
          }

          // values
          bool hasCheckedValues = false;
          bool hasMatchingValues = false;
          bool areAllValuesEqualToSectorCountAndNoneChecked = true;
          int visibleValuesCount = 0;
          for (int valueIndex = 0; valueIndex < category.Values.Count; valueIndex++)
          {
            IFilterStatsValueViewModel value = category.Values[valueIndex];

            string valueId = value.ValueId;
            KeywordValueStatsEntry stat;
            if (filteredStatsBeforeSearchFilters.FlatValueMap.TryGetValue(valueId, out stat))
            {
              value.Count = stat.SectorCount;
              // A checked value is hidden from its list and marks the category as having checked
              // values. Only unchecked values count toward VisibleValuesCount, and toward
              // hasMatchingValues when their count is positive.
              if (value.IsChecked)
              {
                value.IsVisible = false;
                hasCheckedValues = true;
              }
              else
              {
                value.IsVisible = true;
                visibleValuesCount++;
                if (stat.SectorCount > 0)
                {
                  hasMatchingValues = true;
                }
              }

              if (value.Count != matchingSectorCount)
              {
                areAllValuesEqualToSectorCountAndNoneChecked = false;
              }
            }
            else
            {
              value.Count = 0;
              value.IsVisible = false;
            }
          }

          // sort
          if (m_valueOrder == Renmevik.ViewModel.Tagger.ValueOrder.CountDescending)
          {
            // Values are re-sorted only for count order, since counts change with every filter;
            // the name order set in UpdateCategoryViewModels stays valid.
            IComparer<IFilterStatsValueViewModel> comparer = new CountDescendingValueComparer();
            category.Sort(comparer);
          }

          // update visibility
          if (hasCheckedValues && !hasMatchingValues)
          {
            // this is the case where some keywords applied to the file don't match with those of the 
            category.IsVisible = false;
          }

          // A category counts toward VisibleCategoriesCount only if it survived both the count
          // test and the checked-values test.
          if (category.IsVisible)
          {
            m_visibleCategoriesCount++;
          }

          category.VisibleValuesCount = visibleValuesCount;
        }
      }
    }

    /// <summary>
    /// Returns true at the first normalized name, description or keyword component that contains
    /// the already-normalized search string. A sector with no keyword list is matched on name and
    /// description only.
    /// </summary>
    private static bool IsSectorMatchingSearchString(IPresenterItemSector sector, string stringToSearch)
    {
      if (StringNormalizer.Normalize(sector.Name, true).Contains(stringToSearch))
      {
        return true;
      }

      if (StringNormalizer.Normalize(sector.Description, true).Contains(stringToSearch))
      {
        return true;
      }

      KeywordList keywordList = sector.KeywordList;
      if (keywordList != null)
      {
        foreach (Keyword keyword in keywordList)
        {
          foreach (string keywordComponent in keyword)
          {
            if (StringNormalizer.Normalize(keywordComponent, true).Contains(stringToSearch))
            {
              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Discards and recreates every category and value view model from m_fullStats. Each one goes
    /// into its sorted position using the comparers chosen from m_categoryOrder, m_valueOrder and
    /// m_categoryOrderList. New view models start unchecked and carry unfiltered counts until
    /// UpdateFilterStats runs.
    /// </summary>
    private void UpdateCategoryViewModels()
    {
      m_categories.Clear();
      m_valueMap.Clear();

      IComparer<IFilterStatsCategoryViewModel> categoryComparer = null;
      if (m_categoryOrder == CategoryOrder.NameAscending)
      {
        categoryComparer = new NameAscendingCategoryComparer();
      }
      else if (m_categoryOrder == CategoryOrder.CountDescending)
      {
        categoryComparer = new CountDescendingCategoryComparer();
      }

      if (m_categoryOrderList != null && m_categoryOrderList.Count > 0)
      {
        // A non-empty custom name list wraps the chosen comparer, which then only orders the
        // categories not named in the list.
        categoryComparer = new CustomOrderCategoryComparer(m_categoryOrderList, categoryComparer);
      }
  
      IComparer<IFilterStatsValueViewModel> valueComparer = null;
      if (m_valueOrder == Renmevik.ViewModel.Tagger.ValueOrder.NameAscending)
      {
        valueComparer = new NameAscendingValueComparer();
      }
      else if (m_valueOrder == Renmevik.ViewModel.Tagger.ValueOrder.CountDescending)
      {
        valueComparer = new CountDescendingValueComparer();
      }

      // Built from m_fullStats rather than the filtered stats, so every category and value of the
      // documents gets a view model. m_valueMap.Add throws if two values share an id.
      foreach (KeyValuePair<string, KeywordCategoryStatsEntry> categoryIterator in m_fullStats.CategoryMap)
      {
        KeywordCategoryStatsEntry category = categoryIterator.Value;
        FilterStatsCategoryViewModel categoryViewModel = new FilterStatsCategoryViewModel(category.Id, category.Name, m_areAllCategoriesExpanded, parent: this);
        categoryViewModel.Count = category.SectorCount;
        categoryViewModel.IsVisible = (category.SectorCount > 0);

        foreach (KeyValuePair<string, KeywordValueStatsEntry> valueIterator in category.ValueMap)
        {
          KeywordValueStatsEntry value = valueIterator.Value;
          FilterStatsValueViewModel valueViewModel = new FilterStatsValueViewModel(value.Id, value.Name, parent: categoryViewModel);
          valueViewModel.Count = value.SectorCount;
          valueViewModel.IsVisible = (value.SectorCount > 0);

          // insert in the same place as if we did a Sort because the insertion cost for
          // a smaller number of lists is way cheaper than the sorting cost for bigger number of lists
          int insertionIndex = FindInsertionIndex(categoryViewModel.Values, valueViewModel, valueComparer);
          categoryViewModel.Values.Insert(insertionIndex, valueViewModel);

          m_valueMap.Add(value.Id, valueViewModel);
        }

        // insert in the same place as if we did a Sort because the insertion cost for
        // a smaller number of lists is way cheaper than the sorting cost for bigger number of lists
        int categoryInsertionIndex = FindInsertionIndex(m_categories, categoryViewModel, categoryComparer);
        m_categories.Insert(categoryInsertionIndex, categoryViewModel);
      }

      RaisePropertyChanged("Categories");
    }

    /// <summary>
    /// Clears the keyword filters, then applies each keyword as a filter; null leaves no filters.
    /// </summary>
    private void SetFiltersPrivate(KeywordList keywords)
    {
      RemoveAllFiltersPrivate();

      if (keywords == null)
      {
        return;
      }

      for (int keywordIndex = 0; keywordIndex < keywords.Count; keywordIndex++)
      {
        string filter, idOfContainingCategory, nameOfContainingCategory, valueOfFilter;
        // Splits the keyword into its filter id, category id, category name and value, and only
        // the ids are used below.
        KeywordStats.GetKeywordComponents(keywords[keywordIndex], out filter, out idOfContainingCategory, out nameOfContainingCategory, out valueOfFilter);

        IFilterStatsCategoryViewModel categoryViewModel = null;
        for (int categoryIndex = 0; categoryIndex < m_categories.Count; categoryIndex++)
        {
          IFilterStatsCategoryViewModel category = m_categories[categoryIndex];
          if (category.CategoryId == idOfContainingCategory)
          {
            categoryViewModel = category;
            break;
          }
        }

        if (categoryViewModel != null)
        {
          IFilterStatsValueViewModel valueViewModel = null;
          for (int valueIndex = 0; valueIndex < categoryViewModel.Values.Count; valueIndex++)
          {
            IFilterStatsValueViewModel value = categoryViewModel.Values[valueIndex];
            if (value.ValueId == filter)
            {
              valueViewModel = value;
              break;
            }
          }

          // The matching value view model, if one exists, is marked checked through
          // UpdateIsChecked before AddFilter runs. AddFilter's recomputation therefore already
          // sees it as checked and hides it.
          if (valueViewModel != null)
          {
            FilterStatsValueViewModel valueViewModel2 = valueViewModel as FilterStatsValueViewModel;
            if (valueViewModel2 != null)
            {
              valueViewModel2.UpdateIsChecked(isChecked: true);
            }
          }
        }

        // AddFilter runs even when no view model was found, and throws if the keywords list the
        // same filter twice.
        AddFilter(filter);
      }
    }

    /// <summary>
    /// Unchecks every value view model and empties the filter list, returning whether there was
    /// anything to clear. It nulls m_filteredStats without recomputing, so callers follow it with
    /// UpdateFilterStats or rely on a later recomputation.
    /// </summary>
    private bool RemoveAllFiltersPrivate()
    {
      if (m_filters.Count == 0)
      {
        return false;
      }

      m_filters.Clear();
      m_filteredStats = null;

      for (int categoryIndex = 0; categoryIndex < m_categories.Count; categoryIndex++)
      {
        IFilterStatsCategoryViewModel category = m_categories[categoryIndex];
        for (int valueIndex = 0; valueIndex < category.Values.Count; valueIndex++)
        {
          FilterStatsValueViewModel valueViewModel = category.Values[valueIndex] as FilterStatsValueViewModel;
          if (valueViewModel != null)
          {
            valueViewModel.UpdateIsChecked(isChecked: false);
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Shared path for every search and mask change. It optionally clears keyword filters, turns a
    /// null string into empty and records which parts actually changed. Nothing is recomputed or
    /// raised unless something changed; for example, the current string and mask with
    /// keepKeywordFilters true do nothing.
    /// </summary>
    private void SetSearchStringAndFilterMaskPrivate(string stringToSearch, FilterMask filterMask, bool keepKeywordFilters)
    {
      bool stringChanged = false;
      bool filterMaskChanged = false;
      bool atLeastOneFilterChanged = false;

      if (!keepKeywordFilters)
      {
        atLeastOneFilterChanged = RemoveAllFiltersPrivate();
      }

      if (stringToSearch == null)
      {
        stringToSearch = string.Empty;
      }

      if (stringToSearch != m_stringToSearch)
      {
        m_stringToSearch = stringToSearch;
        stringChanged = true;
        atLeastOneFilterChanged = true;
      }

      if (filterMask != m_filterMask)
      {
        m_filterMask = filterMask;
        filterMaskChanged = true;
        atLeastOneFilterChanged = true;
      }

      if (atLeastOneFilterChanged)
      {
        UpdateFilterStats();
        UpdateSectorsVisibility();

        // FilterValuesCleared is raised on any change here, even when keyword filters were kept.
        if (FilterValuesCleared != null)
        {
          FilterValuesCleared(this);
        }

        if (stringChanged)
        {
          RaisePropertyChanged("StringToSearch");
        }
        if (filterMaskChanged)
        {
          RaisePropertyChanged("FilterMask");
        }
        RaisePropertyChanged("CanClearAllFilter");
        RaisePropertyChanged("VisibleCategoriesCount");
      }
    }

    /// <summary>
    /// List.BinarySearch returns the index of an equal item, or the bitwise complement of the next
    /// larger item's index; either way, inserting there keeps the list sorted. The list must
    /// already be sorted by the same comparer. For example, count 5 into [9,7,3] under
    /// count-descending order: the search returns ~2 = -3, and the complement gives 2, yielding
    /// [9,7,5,3].
    /// </summary>
    private int FindInsertionIndex<T>(System.Collections.Generic.List<T> list, T item, System.Collections.Generic.IComparer<T> comparer)
    {
      int index = list.BinarySearch(item, comparer);
      if (index >= 0)
      {
        return index;
      }

      index = ~index;
      return index;
    }

    private static class StringComparer
    {
      /// <summary>
      /// Uses string.Compare(a, b), which compares under the current culture and is case-sensitive.
      /// The name comparers pass in names already run through StringNormalizer.
      /// </summary>
      internal static int CompareStrings(string a, string b)
      {
        // following the old code in FilterStatsControl.xaml.cs, we don't normalize here and we don't use case but we need to measure how slow it is to compare strings
        // since this matters a lot to the overall speed.
        return string.Compare(a, b);
      }
    }

    private class NameAscendingCategoryComparer : IComparer<IFilterStatsCategoryViewModel>
    {
      public int Compare(IFilterStatsCategoryViewModel x, IFilterStatsCategoryViewModel y)
      {
        {
          string sx = StringNormalizer.Normalize(x.Name, true);
          string sy = StringNormalizer.Normalize(y.Name, true);
          return StringComparer.CompareStrings(sx, sy);
        }
      }
    }

    private class CountDescendingCategoryComparer : IComparer<IFilterStatsCategoryViewModel>
    {
      public int Compare(IFilterStatsCategoryViewModel x, IFilterStatsCategoryViewModel y)
      {
        {
          // Larger counts sort first. Equal counts compare as 0, so their relative order is left
          // to the sort or insertion.
          int cx = x.Count;
          int cy = y.Count;
          if (cx > cy)
          {
            return -1;
          }
          else if (cx < cy)
          {
            return 1;
          }
          else
          {
            return 0;
          }
        }
      }
    }

    private class NameAscendingValueComparer : IComparer<IFilterStatsValueViewModel>
    {
      public int Compare(IFilterStatsValueViewModel x, IFilterStatsValueViewModel y)
      {
        {
          string sx = StringNormalizer.Normalize(x.Name, true);
          string sy = StringNormalizer.Normalize(y.Name, true);
          return StringComparer.CompareStrings(sx, sy);
        }
      }
    }

    private class CountDescendingValueComparer : IComparer<IFilterStatsValueViewModel>
    {
      public int Compare(IFilterStatsValueViewModel x, IFilterStatsValueViewModel y)
      {
        {
          // Same rule as the category count order: larger counts first, ties compare as 0.
          int cx = x.Count;
          int cy = y.Count;
          if (cx > cy)
          {
            return -1;
          }
          else if (cx < cy)
          {
            return 1;
          }
          else
          {
            return 0;
          }
        }
      }
    }

    /// <summary>
    /// Categories named in the list come first, in list order. An unnamed category ranks as
    /// int.MaxValue after every named one, and two unnamed categories fall through to the secondary
    /// comparer. For example, with list [B, A], categories A, B and C order as B (0), A (1), C.
    /// </summary>
    private class CustomOrderCategoryComparer : IComparer<IFilterStatsCategoryViewModel>
    {
      #region Constructors (1) 

      public CustomOrderCategoryComparer(
          List<string> categoryOrderList,
          IComparer<IFilterStatsCategoryViewModel> secondaryComparer)
      {
        m_categoryOrderList = categoryOrderList;
        m_secondaryComparer = secondaryComparer;
      }

      #endregion Constructors 

      #region Methods (1) 

      // Public Methods (1) 

      public int Compare(IFilterStatsCategoryViewModel x, IFilterStatsCategoryViewModel y)
      {
        if (m_categoryOrderList != null)
        {
          int indexX = m_categoryOrderList.IndexOf(x.Name);
          int indexY = m_categoryOrderList.IndexOf(y.Name);

          if (indexX >= 0 || indexY >= 0)
          {
            if (indexX < 0)
            {
              indexX = int.MaxValue;
            }

            if (indexY < 0)
            {
              indexY = int.MaxValue;
            }

            if (indexX < indexY)
            {
              return -1;
            }
            else if (indexX > indexY)
            {
              return 1;
            }
            else
            {
              return 0;
            }
          }
        }

        return m_secondaryComparer.Compare(x, y);
      }

      #endregion Methods 

      private List<string> m_categoryOrderList;
      private IComparer<IFilterStatsCategoryViewModel> m_secondaryComparer;
    }

    /// <summary>
    /// Reacts only to matches reporting AreAllSegmentKeywordsRetrieved. A match that is complete,
    /// still pending and still tracked is counted into m_fullStats, and categories, filters and
    /// sector visibility are refreshed. IsReady is raised on every such notification.
    /// </summary>
    private void document_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      IPresenterItemMatch match = sender as IPresenterItemMatch;
      if (match == null)
      {
        return;
      }

      if (BindableObject.IsProperty(sender, e, "AreAllSegmentKeywordsRetrieved"))
      {
        if (match.AreAllSegmentKeywordsRetrieved 
          && m_pendingDocuments.Contains(match)
          && m_documents.Contains(match))  // the document may have been removed before its keywords were retrieved
        {
          m_fullStats.AddDocument(match);
          m_pendingDocuments.Remove(match);
          UpdateCategoryViewModels();

          // When the last pending match completes, keywords stashed by SetFilters are applied, and
          // a null stash just clears filters. Categories were rebuilt just before, so
          // SetFiltersPrivate can find the value view models to check.
          if (m_pendingDocuments.Count == 0)
          {
            SetFiltersPrivate(m_pendingKeywords);
            m_pendingKeywords = null;
          }

          UpdateFilterStats();
          UpdateSectorsVisibility();

          RaisePropertyChanged("CanClearAllFilter");
          RaisePropertyChanged("VisibleCategoriesCount");
        }

        RaisePropertyChanged("IsReady");
      }
    }

    /// <summary>
    /// Recomputes a grown playlist through RemoveDocument then AddDocument. RemoveDocument accepts
    /// this only when the playlist is the sole counted document, resetting m_fullStats before
    /// AddDocument counts it again.
    /// </summary>
    private void SmartPlaylist_Grown(ISmartPlaylist playlist, List<IPlaylistSection> newSections, PlaylistGrowPosition position)
    {
      // remove and re-add the playlist to recompute its stats
      this.RemoveDocument(playlist);

      // NOTE: the fact that we remove and add again still doesn't guarantee that stats will be correctly updated 
      // since it's possible that we don't have KeywordInfo for all files in the playlist at this point.
      this.AddDocument(playlist);
    }

    /// <summary>
    /// Parallel to g_colorFlags: the flag at index i is the mask bit for the tag at index i.
    /// ColorTag.NotSet pairs with FilterMask.Untagged. ColorTag.Undefined, kept last so the color
    /// loop can leave it out, pairs with FilterMask.NotSet.
    /// </summary>
    public static ColorTag[] g_colorTags = new ColorTag[]
    {
      ColorTag.Orange,
      ColorTag.Purple,
      ColorTag.Yellow,
      ColorTag.Pink,
      ColorTag.Blue,
      ColorTag.Red,
      ColorTag.Green,
      ColorTag.NotSet,
      ColorTag.Undefined
    };

    public static FilterMask[] g_colorFlags = new FilterMask[]
    {
      FilterMask.Orange,
      FilterMask.Purple,
      FilterMask.Yellow,
      FilterMask.Pink,
      FilterMask.Blue,
      FilterMask.Red,
      FilterMask.Green,
      FilterMask.Untagged,
      FilterMask.NotSet
    };

    /// <summary>
    /// Linear lookup through the parallel arrays. A tag missing from g_colorTags yields
    /// FilterMask.NotSet, the same flag Undefined maps to.
    /// </summary>
    public static FilterMask GetColorFlagFromColorTag(ColorTag colorTag)
    {
      for (int colorIterator = 0; colorIterator < g_colorTags.Length; colorIterator++)
      {
        if (colorTag == g_colorTags[colorIterator])
        {
          return g_colorFlags[colorIterator];
        }
      }

      return FilterMask.NotSet;
    }

    /// <summary>
    /// ORs together the flag of every tag present as a key. The counts in the map are ignored, and
    /// an empty map gives FilterMask.None.
    /// </summary>
    public static FilterMask GetColorMaskFromColorTagMap(Dictionary<ColorTag, int> colorTagMap)
    {
      FilterMask selectedMask = FilterMask.None;
      foreach(KeyValuePair<ColorTag, int> colorTagIterator in colorTagMap)
      {
        FilterMask flag = GetColorFlagFromColorTag(colorTagIterator.Key);

        selectedMask = selectedMask | flag;
      }
      
      return selectedMask;
    }

    private ISessionManager m_sessionManager;

    private List<IPresenterItemDocument> m_documents;                         // documents in the presenter
    private List<IPresenterItemDocument> m_pendingDocuments;                  // documents while waiting for keywords (subset of m_documents)
    private List<string> m_filters;                                           // the current filters (each filter is a KeywordValueStatsEntry.Id; also used to restore control state after adding and then removing another document)
    private List<IFilterStatsCategoryViewModel> m_categories;                 // the filter's current categories
    private Dictionary<string, IFilterStatsValueViewModel> m_valueMap;        // map of value ids to its viewmodel

    private KeywordStats m_fullStats;                                         // full filter stats, without filters
    private KeywordStats m_filteredStats;                                     // current filter stats, with filters

    private Dictionary<IPresenterItemSector, IPresenterItemSection> m_sectorSectionMap;   // map of matching sectors to its section since sector.ParentSection gets nulled out prematurely when the item belongs to an open Match

    private KeywordList m_pendingKeywords;                                    // keywords to be set after all documents are ready

    private CategoryOrder m_categoryOrder;
    private ValueOrder m_valueOrder;

    /// <summary>
    /// Category names that sort first, in this order. Null or empty leaves ordering to the plain
    /// comparer.
    /// </summary>
    private List<string> m_categoryOrderList;

    private string m_stringToSearch;
    /// <summary>
    /// Bitmask of colors and sector criteria; FilterMask.All means the mask layer is skipped.
    /// </summary>
    private FilterMask m_filterMask;

    private bool m_isSearchExpanded;

    private bool m_useUndefinedColorForFiltering;

    /// <summary>
    /// These flags decide which of the other filter kinds survive a search or mask change in
    /// Search, SetFilterMask and SetSearchStringAndFilterMask.
    /// </summary>
    private bool m_keepColorFilterMaskWhenSearchingString;
    private bool m_keepSearchStringWhenColorFiltering;

    private bool m_keepKeywordFiltersWhenSearchingString;
    private bool m_keepKeywordFiltersWhenColorFiltering;

    private int m_visibleCategoriesCount;  // used to use as scrollviewer's min height when more than 50% of category expanders are collapsed

    private bool m_canEditFilterDisplaySettings;

    /// <summary>
    /// True only while UpdateSectorsVisibility runs, so SectorCount reports -1 in the meantime.
    /// </summary>
    private bool m_isUpdatingSectorsVisibility;

    private bool m_areAllCategoriesExpanded = true;

    /// <summary>
    /// Keyword the Starred mask bit looks for in a sector's KeywordList. The static constructor
    /// fills in its two components.
    /// </summary>
    private static Keyword m_favoriteKeyword = new Keyword();

    static FilterStatsViewModel()
    {
      m_favoriteKeyword.Add("Rating");
      m_favoriteKeyword.Add("5");
    }
  }
}
