/*
 * One category in the filter statistics, holding its id, name, visibility, expansion, count and
 * ratio. It links to its parent statistics view model and holds its value entries, which Sort
 * reorders in place using the given comparer.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Renmevik.ViewModel.Tagger
{
    public interface IFilterStatsCategoryViewModel : INotifyPropertyChanged
    {
        string CategoryId { get; }
        string Name { get; }
        bool IsVisible { get; set; }
        bool IsExpanded { get; set; }
        int Count { get; set; }
        double Ratio { get; }
        IFilterStatsViewModel Parent { get; }
        List<IFilterStatsValueViewModel> Values { get; }
        void Sort(IComparer<IFilterStatsValueViewModel> comparer);

        /// <summary>
        /// How many elements in Values are currently visible (i.e. IsVisible == true)?
        /// </summary>
        int VisibleValuesCount { get; set; }
    }
}
