/*
 * Holds one value of a filter category, with a count shown both as a share of the parent
 * category's count and as a share of the grandparent's sector count. Checking it adds or removes
 * its id as a filter on the grandparent. UpdateIsChecked changes the check state without touching
 * the filters.
 */
using Renmevik.Common;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// This object represents one value within a category
    /// </summary>
    public class FilterStatsValueViewModel : ViewModelBase, IFilterStatsValueViewModel
    {
        string m_valueId, m_name;
        int m_count;
        IFilterStatsCategoryViewModel m_parent;
        bool m_isChecked, m_isVisible;

        public FilterStatsValueViewModel(string valueId, string name, IFilterStatsCategoryViewModel parent)
        {
            m_valueId = valueId;
            m_name = name;
            m_parent = parent;
        }

        public string ValueId { get { return m_valueId; } }
        public string Name { get { return m_name; } }

        public bool IsVisible { get { return m_isVisible; } set { m_isVisible = value; RaisePropertyChanged("IsVisible"); } }

        /// <summary>
        /// Setting Count also raises Ratio and GlobalRatio, since both are derived from it. For
        /// example, a count of 3 in a category of 12 gives a Ratio of 0.25.
        /// </summary>
        public int Count { get { return m_count; } set { m_count = value; RaisePropertyChanged("Count"); RaisePropertyChanged("Ratio"); RaisePropertyChanged("GlobalRatio"); } }

        public double Ratio
        {
            get
            {
                double r = 0;
                double c = m_parent.Count;
                // A parent count of zero or less yields 0 instead of dividing.
                if (c > 0) r = ((double)m_count) / (double)c;
                return r;
            }
        }

        public double GlobalRatio
        {
            get
            {
                double r = 0;
                double c = m_parent.Parent.SectorCount;
                if (c > 0) r = ((double)m_count) / (double)c;
                return r;
            }
        }

        public IFilterStatsCategoryViewModel Parent { get { return m_parent; } }

        /// <summary>
        /// Setting the current value returns early, so a filter is never added or removed twice.
        /// </summary>
        public bool IsChecked { get { return m_isChecked; } set { if (value == m_isChecked) return; m_isChecked = value; if (m_isChecked) m_parent.Parent.AddFilter(ValueId); else m_parent.Parent.RemoveFilter(ValueId); RaisePropertyChanged("IsChecked"); } }

        /// <summary>
        /// Changes the check state without calling AddFilter or RemoveFilter.
        /// </summary>
        internal void UpdateIsChecked(bool isChecked) { if (isChecked == m_isChecked) return; m_isChecked = isChecked; RaisePropertyChanged("IsChecked"); }
    }
}
