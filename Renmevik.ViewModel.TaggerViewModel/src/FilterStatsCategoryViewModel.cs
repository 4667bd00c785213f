/*
 * Holds one category of filter statistics: its id, its name, an item count and a list of value
 * view models that callers fill through Values. Setters raise change notifications through the
 * base class. Count also notifies Ratio, because Ratio is derived from Count and the parent's
 * SectorCount. The file also declares the exception type for filter statistics errors.
 */
using System;
using System.Collections.Generic;

namespace Renmevik.ViewModel.Tagger
{
    public class FilterStatsCategoryViewModel : ViewModelBase, IFilterStatsCategoryViewModel
    {
        private String m_categoryId;
        private String m_name;
        private Int32 m_count;
        private IFilterStatsViewModel m_parent;
        private List<IFilterStatsValueViewModel> m_values;

        private Int32 m_visibleValuesCount;

        private bool m_isVisible;
        private bool m_isExpanded;

        /// <summary>
        /// Categories start visible with an empty value list, and Count and VisibleValuesCount
        /// start at 0. Ratio reads parent on every call, so parent must not be null.
        /// </summary>
        public FilterStatsCategoryViewModel(String categoryId, String name, bool isExpanded, IFilterStatsViewModel parent)
        {
            m_categoryId = categoryId;
            m_name = name;
            m_parent = parent;

            m_isVisible = true;
            m_isExpanded = isExpanded;

            m_values = new List<IFilterStatsValueViewModel>();
        }

        public String CategoryId
        {
            get { return m_categoryId; }
        }

        public String Name 
        {
            get { return m_name; }
        }

        public Boolean IsVisible
        {
            get
            {
                return m_isVisible;
            }
            set
            {
                m_isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set
            {
                m_isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public Int32 Count 
        {
            get { return m_count; }
            // Ratio has no field of its own, so it is re-announced here whenever the count
            // changes.
            set
            {
                m_count = value;

                RaisePropertyChanged("Count");
                RaisePropertyChanged("Ratio");
            } 
        }

        /// <summary>
        /// Count divided by the parent's SectorCount, or 0 when that total is 0 or less: 3 of 12
        /// gives 0.25. Nothing in this class raises Ratio when only SectorCount changes.
        /// </summary>
        public Double Ratio {
            get 
            {
                Double ratio = 0;
                Double total = m_parent.SectorCount;
                
                if (total > 0)
                    ratio = (double)m_count / total;
                
                return ratio;
            } 
        }

        public IFilterStatsViewModel Parent
        {
            get { return m_parent; }
        }

        public List<IFilterStatsValueViewModel> Values 
        {
            get { return m_values; } 
        }

        /// <summary>
        /// Sorts the same list instance in place, so listeners learn of the new order only through
        /// the Values notification raised afterwards.
        /// </summary>
        public void Sort(IComparer<IFilterStatsValueViewModel> comparer)
        {
            m_values.Sort(comparer.Compare);
            RaisePropertyChanged("Values");
        }

        public Int32 VisibleValuesCount
        {
            get { return m_visibleValuesCount; }
            set
            {
                m_visibleValuesCount = value;
                RaisePropertyChanged("VisibleValuesCount");
            }
        }
    }

    public class FilterStatsException : Exception
    {
        public FilterStatsException(String message) : base(message) { }
        public FilterStatsException(String message, Exception innerException) : base(message, innerException) { }
    }
}
