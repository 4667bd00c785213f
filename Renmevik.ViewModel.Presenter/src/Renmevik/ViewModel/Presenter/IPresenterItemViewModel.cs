using System.ComponentModel;

namespace Renmevik.ViewModel.Presenter
{
    /// <summary>
    /// How a presenter item shows in the navigator: selected, expanded (kept by the filters), and
    /// how many of its children are.
    /// </summary>
    public interface IPresenterItemViewModel : INotifyPropertyChanged
    {
        bool IsSelected { get; set; }

        bool IsExpanded { get; set; }

        int ExpandedChildrenCount { get; set; }
    }

    /// <summary>
    /// The view model of a sector: an event when it has a duration, a still shot otherwise.
    /// </summary>
    public interface IPresenterItemSectorViewModel : IPresenterItemViewModel
    {
        bool IsDurationNotZero { get; }
    }
}
