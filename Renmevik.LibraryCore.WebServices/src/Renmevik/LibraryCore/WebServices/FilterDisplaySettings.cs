using System;
using System.Collections.Generic;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// How a library shows the keyword filters of its matches: the order of categories and of
    /// values, the categories put first, and whether the categories start collapsed.
    /// </summary>
    public class FilterDisplaySettings
    {
        public enum FilterSortingEnum
        {
            Alphabetical,
            ByNumberUsageDescending
        }

        [Flags]
        public enum FilterDisplayOptionsFlag
        {
            None = 0,
            CollapseAllCategories = 1
        }

        public FilterSortingEnum CategorySorting { get; set; }

        public FilterSortingEnum ValueSorting { get; set; }

        /// <summary>
        /// Category names shown first, in this order.
        /// </summary>
        public List<string> FilterOrderInfoList { get; set; }

        public FilterDisplayOptionsFlag FilterDisplayOptions { get; set; }
    }
}
