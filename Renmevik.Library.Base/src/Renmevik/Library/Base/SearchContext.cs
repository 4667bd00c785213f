namespace Renmevik.Library.Base
{
    /// <summary>
    /// How a search of the library sorts its results, and where it navigates.
    /// </summary>
    public class SearchContext
    {
        public SearchContext(SortingContext sortingContext)
        {
            SortingContext = sortingContext;
            NavigationContext = new NavigationContext();
        }

        public SortingContext SortingContext { get; private set; }
        public NavigationContext NavigationContext { get; private set; }
    }

    /// <summary>
    /// The navigation state of a search (the path the user chose in the navigation tree).
    /// </summary>
    public class NavigationContext
    {
    }

    /// <summary>
    /// The order of the results of a search.
    /// </summary>
    public class SortingContext
    {
        public enum SortOrderEnum
        {
            ByName,
            ByAddDateTime,
            ByModifiedDateTime
        }

        public SortingContext(SortOrderEnum sortOrder)
        {
            SortOrder = sortOrder;
        }

        public SortOrderEnum SortOrder { get; private set; }
    }

    public class SortingContextFactory
    {
        public SortingContext CreateSortingContext(SortingContext.SortOrderEnum sortOrder)
        {
            return new SortingContext(sortOrder);
        }

        /// <summary>
        /// Matches sorted by date, the newest first.
        /// </summary>
        public SortingContext DefaultMatchSorting
        {
            get { return CreateSortingContext(SortingContext.SortOrderEnum.ByModifiedDateTime); }
        }
    }
}
