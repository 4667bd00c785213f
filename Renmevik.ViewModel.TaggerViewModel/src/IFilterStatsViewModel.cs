/*
 * Declares the filter statistics view model. It receives documents and sectors as they are added,
 * updated or removed, and holds filters either as keyword value stats entry ids or as a
 * KeywordList. Its results are exposed as full and filtered KeywordStats, a value map and category
 * view models. Added, removed and cleared filter values are announced through events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
	#region Delegates

	public delegate void FilterValueAddedHandler(IFilterStatsViewModel sender, IFilterStatsValueViewModel valueViewModel);
	public delegate void FilterValueRemovedHandler(IFilterStatsViewModel sender, IFilterStatsValueViewModel valueViewModel);
	public delegate void FilterValuesClearedHandler(IFilterStatsViewModel sender);

	#endregion Delegates

	/// <summary>
	/// Category sort choices: by name ascending or by count descending.
	/// </summary>
	public enum CategoryOrder
    {
        NameAscending,
        CountDescending,
    }

    public interface IFilterStatsViewModel : IDisposable, INotifyPropertyChanged, IViewModelBase
    {
		#region Events

		event FilterValueAddedHandler FilterValueAdded;
		event FilterValueRemovedHandler FilterValueRemoved;
		event FilterValuesClearedHandler FilterValuesCleared;

		#endregion Events

		void AddDocument(IPresenterItemDocument document);
        void RemoveDocument(IPresenterItemDocument document);
        void AddSector(IPresenterItemSector sector);
        void UpdateSector(IPresenterItemSector sector);
        void RemoveSector(IPresenterItemSector sector);
        void SetFilterDisplaySettings(FilterDisplaySettings filterDisplaySettings);

        bool CanEditFilterDisplaySettings { get; set; }

        /// <summary>
        /// Single filters are added or removed by keyword value stats entry id, while SetFilters
        /// and GetFilters work on a whole KeywordList.
        /// </summary>
        void AddFilter(string keywordValueStatsEntryId);
		void RemoveFilter(string keywordValueStatsEntryId);
        void SetFilters(KeywordList keywords);
        void RemoveAllFilters();
        List<string> Filters { get; }
        KeywordList GetFilters();

        /// <summary>
        /// Value view models keyed by string, next to the categories that list them.
        /// </summary>
        Dictionary<string, IFilterStatsValueViewModel> ValueMap { get; }
        List<IFilterStatsCategoryViewModel> Categories { get; }
        int VisibleCategoriesCount { get; }
        int SectorCount { get; }
        KeywordStats FullStats { get; }
        KeywordStats FilteredStats { get; }
        bool HasFilters { get; }

        List<string> CategoryOrderList { get; set; }
        CategoryOrder CategoryOrder { get; set; }
        ValueOrder ValueOrder { get; set; }

        bool AreAllCategoriesExpanded { get; set; }

        /// <summary>
        /// Read-only readiness flag, with no setter in this contract.
        /// </summary>
        bool IsReady { get; }
    }
}
