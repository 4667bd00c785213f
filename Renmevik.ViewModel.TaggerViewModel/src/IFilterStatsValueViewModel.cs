/*
 * One value inside a filter statistics category, with its count, a ratio and a global ratio,
 * visibility, its parent category and a checked state.
 */
using System.ComponentModel;

namespace Renmevik.ViewModel.Tagger
{
    public interface IFilterStatsValueViewModel : INotifyPropertyChanged
    {
        string ValueId { get; }
        string Name { get; }
        bool IsVisible { get; set; }
        int Count { get; set; }
        double Ratio { get; }
        double GlobalRatio { get; }
        IFilterStatsCategoryViewModel Parent { get; }
        bool IsChecked { get; set; }
    }
}
