namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// The page of a lister's items to retrieve: items FirstItemIndex to LastItemIndex, a full
    /// page (to MaxLastItemIndex) while the lister has none.
    /// </summary>
    public class PagingViewModel : ViewModelBase
    {
        private readonly IContentListerViewModel m_lister;
        private int m_pageIndex;

        public PagingViewModel(IContentListerViewModel lister, int itemPerPage)
        {
            m_lister = lister;
            ItemPerPage = itemPerPage;
        }

        public int ItemPerPage { get; private set; }

        public PagingMode PagingMode { get; set; }

        public long FirstItemIndex
        {
            get { return (long)m_pageIndex * ItemPerPage; }
        }

        public long MaxLastItemIndex
        {
            get { return FirstItemIndex + ItemPerPage - 1; }
        }

        /// <summary>
        /// The last item that the lister holds on the page.
        /// </summary>
        public long LastItemIndex
        {
            get { return m_lister.HasContentData && m_lister.ContentCount > 0 ? System.Math.Min(MaxLastItemIndex, FirstItemIndex + m_lister.ContentCount - 1) : MaxLastItemIndex; }
        }

        /// <summary>
        /// True when the items retrieved add to those listed.
        /// </summary>
        public bool ShouldAddItems()
        {
            return PagingMode == PagingMode.Incremental && m_pageIndex > 0;
        }

        public void ResetPageIndexAndTotalItemCount()
        {
            m_pageIndex = 0;
            RaisePropertyChanged("FirstItemIndex");
        }

        /// <summary>
        /// Lists the first page again.
        /// </summary>
        public void GoToFirstPage()
        {
            ResetPageIndexAndTotalItemCount();
            m_lister.DisplayContent();
        }
    }
}
