namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// Base of the listers that retrieve their content page by page while they are activated;
    /// IsRetrievingData tells the view which part (FreezeContext) to keep busy meanwhile.
    /// </summary>
    public abstract class ContentListerWithPagingViewModel : ViewModelBase, IContentListerWithPagingViewModel, IRefreshableViewModel, IServiceViewModel
    {
        private PagingViewModel m_pagingViewModel;
        private bool m_isActivated;
        private bool m_isRetrievingData;

        public PagingViewModel PagingViewModel
        {
            get { return m_pagingViewModel; }
            set
            {
                m_pagingViewModel = value;
                RaisePropertyChanged("PagingViewModel");
            }
        }

        public bool IsActivated
        {
            get { return m_isActivated; }
        }

        public bool IsRetrievingData
        {
            get { return m_isRetrievingData; }
        }

        public FreezeContext FreezeContext { get; private set; }

        public abstract bool HasContentData { get; }

        public abstract int ContentCount { get; }

        public abstract void DisplayContent();

        public abstract void Reset();

        public abstract void ClearContent();

        /// <summary>
        /// An activated lister displays its content.
        /// </summary>
        public void Activate(bool activate)
        {
            m_isActivated = activate;
            RaisePropertyChanged("IsActivated");
            if (activate)
            {
                DisplayContent();
            }
        }

        protected void SetRetrievingData(bool isRetrievingData, FreezeContext freezeContext)
        {
            m_isRetrievingData = isRetrievingData;
            FreezeContext = freezeContext;
            RaisePropertyChanged("FreezeContext");
            RaisePropertyChanged("IsRetrievingData");
        }
    }
}
