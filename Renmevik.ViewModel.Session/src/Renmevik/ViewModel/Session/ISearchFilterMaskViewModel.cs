using System.ComponentModel;

namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// A search over items that can also filter them by colour.
    /// </summary>
    public interface ISearchFilterMaskViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// True when the items show at least two colours to filter by.
        /// </summary>
        bool HasColorFiltering { get; }
    }
}
