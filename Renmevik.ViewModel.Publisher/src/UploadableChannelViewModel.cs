/*
 * Models one uploadable channel and the pageable, filterable list of collections inside it.
 * UploadableChannelViewModel wraps the channel's short info and owns a collection lister keyed by
 * the channel id, plus a channel manager view model. It relays their CanUploadTo, ChannelLogoUrl
 * and list changes as its own notifications, and when the manager reports a created collection or
 * personal access, it selects the new id and reloads the list. The collection lister needs a
 * session context first: InitPresenterContext builds a data retriever from it, and DisplayContent
 * asks that retriever for a range of items. The retrieved or error callback then fills the list or
 * sets Error, and clears the busy state. Selection is held as an id resolved against the loaded
 * items, and a name filter yields a cached filtered copy; CollectionViewModel is a read-only
 * wrapper over one collection's info.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Session;
using Renmevik.LibraryCore.WebServices;
using Renmevik.ViewModel.Session;
using Renmevik.Windows.Input;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Define an uploadable account 
    /// </summary>
    public class UploadableChannelViewModel :
        DisposableViewModelBase,
        IUploadableChannelViewModel,
        IChannelManagerViewModelProvider,
        INotifyPropertyChanged
    {
        public UploadableChannelViewModel(ContentPoolInfoServiceKind serviceKind, ContentPoolShortInfo poolInfo, IChannelManager channelManager)
        {
            m_channelManager = Guard.ArgumentNull("IChannelManager", channelManager);
            // These two handlers, and the ones attached to the child view models below, are all
            // detached again in DisposeDerived.
            m_channelManager.CollectionCreationCompleted += OnCollectionCreationCompleted;
            m_channelManager.PersonalAccessCreationCompleted += OnPersonalAccessCreationCompleted;

            m_channelUploadInfo = Guard.ArgumentNull("ContentPoolShortInfo", poolInfo);

            // The collection lister lists the collections of this channel, using poolInfo.Id as
            // its channel id.
            m_uploadableCollectionListViewModel = new UploadableCollectionListerViewModel(serviceKind, poolInfo.Id);
            m_uploadableCollectionListViewModel.PropertyChanged += OnUploadableCollectionListViewModelPropertyChanged;

            m_channelManagerViewModel = new ChannelManagerViewModel(poolInfo.Name, channelManager);
            m_channelManagerViewModel.PropertyChanged += this.OnChannelManagerViewModelPropertyChanged;
        }

        #region DisposableViewModelBase
        /// <summary>
        /// Detaches every handler attached in the constructor, then clears the fields. Afterwards
        /// Id returns -1, Name and ChannelLogoUrl return empty strings and CanUploadTo returns
        /// false, because of the null checks in those getters.
        /// </summary>
        protected override void DisposeDerived()
        {
            m_channelManager.CollectionCreationCompleted -= OnCollectionCreationCompleted;
            m_channelManager.PersonalAccessCreationCompleted -= OnPersonalAccessCreationCompleted;

            m_channelManagerViewModel.PropertyChanged -= this.OnChannelManagerViewModelPropertyChanged;

            m_uploadableCollectionListViewModel.PropertyChanged -= this.OnUploadableCollectionListViewModelPropertyChanged;
            // A null context makes the lister drop its data retriever and its session manager
            // handler. This must run before the next line, since the property reads the field
            // being cleared.
            this.UploadableCollectionListViewModel.InitPresenterContext(null);
            m_uploadableCollectionListViewModel = null;

            m_channelManagerViewModel.Dispose();
            m_channelManagerViewModel = null;

            m_channelUploadInfo = null;
            m_channelManager = null;
            base.DisposeDerived();
            
        }
        #endregion

        #region UploadableAccountViewModel

        /// <summary>
        /// Gets the channel manager view model
        /// </summary>
        public IChannelManagerViewModel ChannelManagerViewModel
        {
            get { return m_channelManagerViewModel; }
        }

        /// <summary>
        /// Trigger loading the properties of the channel with possible asynchronous web service invocation
        /// </summary>
        public void LoadPropertiesAsync()
        {
            //load channel list required
            m_uploadableCollectionListViewModel.Activate(true);
            // The null-conditional call skips the refresh once the manager has been cleared by
            // disposal.
            ChannelManagerViewModel?.Refresh();
        }

        /// <summary>
        /// Specifies whether the user account is a trial proxy
        /// </summary>
        public bool IsTrialProxy { get { return false; } }

        /// <summary>
        /// Specifies whether the uploadable channel is valid and can be uploaded to
        /// </summary>
        public bool CanUploadTo
        {
            // Follows the channel manager; false once the manager has been cleared by disposal.
            get { return m_channelManagerViewModel != null ? m_channelManagerViewModel.CanUploadTo : false; }
        }

        /// <summary>
        /// Specifies the brand logo URL of the uploadable channel
        /// </summary>
        public string ChannelLogoUrl
        {
            get { return m_channelManagerViewModel != null ? m_channelManagerViewModel.ChannelLogoUrl : String.Empty; }
        }

        /// <summary>
        /// User account collection
        /// </summary>
        public IUploadableCollectionListerViewModel UploadableCollectionListViewModel
        {
            get { return m_uploadableCollectionListViewModel; }
        }

        /// <summary>
        /// Channel database id
        /// </summary>
        public long Id
        {
            // -1 stands for no channel once the info has been cleared.
            get { return m_channelUploadInfo != null ? m_channelUploadInfo.Id : -1; }
        }

        /// <summary>
        /// Channel name
        /// </summary>
        public string Name
        {
            get { return m_channelUploadInfo != null ? m_channelUploadInfo.Name : String.Empty; }
        }

        #endregion

        /// <summary>
        /// The session goes to the collection lister, whose DisplayContent cannot fetch without the
        /// retriever built from it.
        /// </summary>
        public void InitSessionContext(ISessionContext sessionContext)
        {
            m_uploadableCollectionListViewModel.InitPresenterContext(sessionContext);
        }

        #region Internal UploadableAccounts Members
        /// <summary>
        /// Gets the account collection lister
        /// </summary>
        internal UploadableCollectionListerViewModel UploadableCollectionLister
        {
            // Same object as UploadableCollectionListViewModel, typed as the concrete class for
            // callers inside this assembly.
            get { return m_uploadableCollectionListViewModel; }
        }
        #endregion

        #region private
        private void OnUploadableCollectionListViewModelPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Any change on the lister, whatever the property, is announced again as a change of
            // the whole lister property, so bindings that go through this channel read it again.
            this.RaisePropertyChanged("UploadableCollectionListViewModel");
        }

        #region Channel Manager Management
        /// <summary>
        /// The new collection id is set before the list is emptied and reloaded so the reload can
        /// keep it selected. If the new collection is not in the retrieved items,
        /// UpdateCollectionList finds no match and falls back to the first item; for example,
        /// retrieved ids 3 and 8 with new id 12 end with 3 selected.
        /// </summary>
        private void OnCollectionCreationCompleted(object sender, CreateCollectionResult creationResult)
        {
            //This will trigger a refresh of the collection list
            UploadableCollectionListViewModel.SelectedCollectionId = creationResult.CollectionId;
            UploadableCollectionListViewModel.Reset();
            UploadableCollectionListViewModel.DisplayContent();
        }

        /// <summary>
        /// Same reload as for a created collection, using the collection id reported for the
        /// personal access.
        /// </summary>
        private void OnPersonalAccessCreationCompleted(object sender, CreatePersonalAccessResult creationResult)
        {
            //This will trigger a refresh of the collection list
            UploadableCollectionListViewModel.SelectedCollectionId = creationResult.CollectionId;
            UploadableCollectionListViewModel.Reset();
            UploadableCollectionListViewModel.DisplayContent();
        }

        private void OnChannelManagerViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two manager properties are relayed; other manager changes are not passed
            // on.
            if (BindableObject.IsProperty(sender, e, "CanUploadTo"))
            {
                this.RaisePropertyChanged("CanUploadTo");
            }
            else if (BindableObject.IsProperty(sender, e, "ChannelLogoUrl"))
            {
                this.RaisePropertyChanged("ChannelLogoUrl");
            }
        }
        #endregion
        #endregion

        #region private members
        
        // Upload information specific to a session being uploaded
        private IChannelManager m_channelManager;
        /// <summary>
        /// Short info of the channel, the source of Id and Name.
        /// </summary>
        private ContentPoolShortInfo m_channelUploadInfo;
        private UploadableCollectionListerViewModel m_uploadableCollectionListViewModel;
        private ChannelManagerViewModel m_channelManagerViewModel;
        
        #endregion
    }

    /// <summary>
    /// Manage an uploadable collection set on the database
    /// </summary>
    public class UploadableCollectionListerViewModel :
        ContentListerWithPagingViewModel,
        IUploadableCollectionListerViewModel
    {
        #region constructors

        /// <summary>
        /// Starts with no filter, no error and no selection (-1). Nothing can be fetched until
        /// InitPresenterContext supplies a session.
        /// </summary>
        internal UploadableCollectionListerViewModel(ContentPoolInfoServiceKind serviceKind, Int64 channelId)
        {
            m_channelId = channelId;
            m_filter = null;
            m_error = null;
            m_serviceKind = serviceKind;
            InitCommandBindings();
        }
        #endregion

        #region search commands

        public ICommand SearchCommand
        {
            get { return PresenterCommands.SearchCommand; }
        }

        public ICommand SearchInSegmentCommand
        {
            get { return PresenterCommands.SearchInSegmentCommand; }
        }

        public ICommand ClearAllFilterCommand
        {
            get { return PresenterCommands.ClearAllFilterCommand; }
        }

        public ICommand ClearSearchCommand
        {
            get { return PresenterCommands.ClearSearchCommand; }
        }
        /// <summary>
        /// Null or empty means no filtering; see NameFilterPredicate.
        /// </summary>
        string m_filter;
        /// <summary>
        /// User string entered in the search box. Default value is empty string : no filtering
        /// </summary>
        public string StringToSearch
        {
            get
            {
                return m_filter;
            }
            // A new filter drops the cached filtered list so the next CollectionList read filters
            // again; setting the same value changes nothing. Only items already loaded are
            // filtered, and no new request is made.
            protected set
            {
                if (m_filter == value)
                    return;
                m_filter = value;
                //filtered data will be outdated 
                ResetCache();
                this.RaisePropertyChanged("StringToSearch");
                this.RaisePropertyChanged("CollectionList");
            }
        }

        public bool CanClearAllFilter
        {
            get { return true; }
        }

        public bool CanClearSearch
        {
            get { return true; }
        }

        /// <summary>
        /// The text is not inspected; searching is refused only while a retrieval is running.
        /// </summary>
        public bool CanSearch(string stringToSearch)
        {
            return !IsRetrievingData;
        }

        public void Search(string stringToSearch)
        {
            StringToSearch = stringToSearch;
        }

        public void Search(string stringToSearch, FilterMask filterMask)
        {
            //not need for publishing
            throw new NotImplementedException("UploadableChannelListerViewModel.Search");
        }

        /// <summary>
        /// Searching in a segment is always disabled here.
        /// </summary>
        public bool CanSearchInSegment(string stringToSearch)
        {
            //not need for publishing
            return false;
        }

        public void SearchInSegment(string stringToSearch)
        {
            //not need for publishing
            throw new NotImplementedException();
        }

        /// <summary>
        /// The name search is the only filter, so clearing all filters clears the search.
        /// </summary>
        public void ClearAllFilter()
        {
            ClearSearch();
        }

        public void ClearSearch()
        {
            // Null restores the unfiltered list because the predicate treats null like empty.
            StringToSearch = null;
        }
        #endregion

        #region public properties
        /// <summary>
        /// Specify the selected collection in the collection list
        /// </summary>
        public IUploadableCollectionViewModel SelectedCollection
        {
            get
            {
                // Resolves the id against the full loaded list, not the filtered one, so a
                // selection stays valid while the search text hides it. Returns null when nothing
                // is loaded or no item has the id, for example -1.
                if (m_collectionViewModel != null)
                {
                    foreach (IUploadableCollectionViewModel collectionViewModel in m_collectionViewModel)
                    {
                        if (collectionViewModel.Id == this.SelectedCollectionId)
                        {
                            return collectionViewModel;
                        }
                    }
                }
                return null;
            }

            set
            {
                // A null value stores -1, the no-selection marker.
                if (value == null)
                {
                    SelectedCollectionId = -1;
                }
                else
                {
                    SelectedCollectionId = value.Id;
                }

                this.RaisePropertyChanged("SelectedCollection");
            }
        }

        /// <summary>
        /// Specify the selected collection in the collection list
        /// </summary>
        public Int64 SelectedCollectionId
        {
            get { return m_selectedCollectionId; }
            // There is no equality check, so every assignment raises both notifications, even for
            // an unchanged id. An id that is not loaded yet can be stored, and SelectedCollection
            // stays null until an item with that id arrives.
            set
            {
                m_selectedCollectionId = value;
                this.RaisePropertyChanged("SelectedCollectionId");
                this.RaisePropertyChanged("SelectedCollection");
            }
        }

        #region Upload Account Collection Commands
        public ICommand SelectCollectionCommand
        {
            get { return PublisherCommands.SelectCollectionCommand; }
        }

        /// <summary>
        /// Creation of a new collection
        /// </summary>
        public ICommand CreateCollectionCommand
        {
            get { return PublisherCommands.CreateCollectionCommand; }
        }

        #region SelectCollectionCommand commands

        void SelectCollection_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is IUploadableCollectionViewModel)
            {
                // Selecting by object stores only the object's id.
                this.SelectedCollection = e.Parameter as IUploadableCollectionViewModel;
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        void SelectCollection_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is IUploadableCollectionViewModel)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        #endregion
        #endregion

        #endregion


        #region IUploadableCollectionListerViewModel

        public System.Collections.Generic.List<IUploadableCollectionViewModel> CollectionList
        {
            get
            {
                // The filtered list is built once and reused until ResetCache clears it, which
                // happens on every change to the items or the filter.
                if (m_filteredCollectionViewModel == null)
                {
                    // Creating the empty backing list here makes HasContentData report true from
                    // then on, even before any retrieval.
                    if (m_collectionViewModel == null)
                    {
                        //First time no result, returns a non-null value
                        m_collectionViewModel = new System.Collections.Generic.List<IUploadableCollectionViewModel>();
                    }
                    // FindAll returns a new list, so callers get the filtered copy and not the
                    // backing list. For example, filter "ab" over names Abc and Xyz yields only
                    // Abc.
                    m_filteredCollectionViewModel = m_collectionViewModel.FindAll(NameFilterPredicate);
                }
                return m_filteredCollectionViewModel;
            }
        }
        #endregion

        #region IModelContext

        /// <summary>
        /// Old handlers are detached before the new context is stored, so a previous retriever or
        /// session manager can no longer call back into this lister. A retriever is created only
        /// when both the context and its factory are present; a null context leaves the lister
        /// without one.
        /// </summary>
        public void InitPresenterContext(
            ISessionContext sessionContext)
        {
            //remove the pldr
            if (m_collectionListDataRetriever != null)
            {
                m_collectionListDataRetriever.CollectionListRetrieved -= this.OnCollectionListRetrieved;
                m_collectionListDataRetriever.CollectionListError -= this.OnCollectionListError;
                m_collectionListDataRetriever = null;
            }
            if (m_sessionContext != null)
                m_sessionContext.SessionManager.PropertyChanged -= OnSessionManagerPropertyChanged;

            //init local context
            m_sessionContext = sessionContext;
            if (m_sessionContext != null)
                m_sessionContext.SessionManager.PropertyChanged += OnSessionManagerPropertyChanged;
            // Filtered results are dropped because they came from the previous context.
            ResetCache();
            //create a new pldr
            if (m_sessionContext != null &&
                m_sessionContext.LibraryDataRetrieverFactory != null)
            {
                m_collectionListDataRetriever = m_sessionContext.LibraryDataRetrieverFactory.CreateCollectionListDataRetriever();
                m_collectionListDataRetriever.CollectionListRetrieved += this.OnCollectionListRetrieved;
                m_collectionListDataRetriever.CollectionListError += this.OnCollectionListError;
            }
        }

        #endregion

        #region IErrorNotifyer
        /// <summary>
        /// Reference comparison; setting the same exception again raises nothing.
        /// </summary>
        public Exception Error
        {
            get { return m_error; }
            private set
            {
                if (m_error == value)
                    return;
                m_error = value;
                RaisePropertyChanged("Error");
            }
        }
        #endregion

        #region IContentListerViewModel
        /// <summary>
        /// True once the backing list exists, even when it is empty; Reset makes it false again.
        /// </summary>
        public override bool HasContentData
        {
            get { return m_collectionViewModel != null; }
        }

        public override int ContentCount
        {
            // Counts the filtered list, so a search text lowers the count.
            get { return HasContentData ? CollectionList.Count : 0; }
        }
        
        public override void DisplayContent()
        {
            try
            {
                //control security
                if (m_sessionContext != null && string.IsNullOrEmpty(m_sessionContext.SessionManager.SecurityToken))
                    return;

                // The check above returns silently, without setting Error, when a session exists
                // but has no security token. The two checks below throw inside the try, so the
                // catch logs them again, clears the busy state and stores them in Error. For
                // example, after InitPresenterContext(null) the missing retriever ends here.
                if (m_collectionListDataRetriever == null)
                {
                    Exception e = new InvalidOperationException("UploadableCollectionListerViewModel.DisplayContent: DataRetriever is null");
                    LogHelper.LogException(SystemUIHandler, "UploadableChannelListerViewModel.DisplayContent", e);
                    throw e;
                }

                if (m_sessionContext == null)
                {
                    Exception e = new InvalidOperationException("UploadableCollectionListerViewModel.DisplayContent: PresenterContext is null");
                    LogHelper.LogException(SystemUIHandler, "UploadableChannelListerViewModel.DisplayContent", e);
                    throw e;
                }

                //control activation 
                if (IsActivated)
                {
                    // Set the data retrieving freeze busy
                    this.SetRetrievingData(true, FreezeContext.UploadDestinationPanel);
                    // The upper bound is the paging's LastItemIndex once a backing list exists,
                    // and MaxLastItemIndex before that.
                    Int64 firstItemIndex = PagingViewModel.FirstItemIndex;
                    Int64 lastItemIndex = HasContentData ? PagingViewModel.LastItemIndex : PagingViewModel.MaxLastItemIndex;

                    LogHelper.LogInfo(SystemUIHandler, "UploadableCollectionListerViewModel.DisplayContent. Retrieving content");
                    // This only starts retrieval; results come back through
                    // OnCollectionListRetrieved or OnCollectionListError, which clear the busy
                    // state set above. When the lister is not activated, nothing is requested.
                    m_collectionListDataRetriever.RetrieveCollection(m_serviceKind,
                                                                     m_sessionContext.SessionManager,
                                                                     m_channelId,
                                                                     firstItemIndex,
                                                                     lastItemIndex);
                }
            }
            catch (Exception e)
            {
                // Clear the freeze busy in case of failure, mostly invalid security token
                this.SetRetrievingData(false, FreezeContext.UploadDestinationPanel);
                // This also receives the exceptions thrown by the checks above, which were already
                // logged there.
                LogHelper.LogException(SystemUIHandler, "UploadableCollectionListerViewModel.DisplayContent", e);
                Error = e;
            }
        }
        
        /// <summary>
        /// Unlike ClearContent, this drops the backing list as well, so HasContentData becomes
        /// false and the next DisplayContent asks up to MaxLastItemIndex. It also resets the page
        /// index and the total count.
        /// </summary>
        public override void Reset()
        {
            //reset the lister : like it was creared
            this.ClearContent();
            m_collectionViewModel = null;
            PagingViewModel.ResetPageIndexAndTotalItemCount();
        }
        
        /// <summary>
        /// Keeps the list instance, so HasContentData stays true, and drops the filtered cache.
        /// </summary>
        public override void ClearContent()
        {
            //critical : reset the lister to clear count techincal variables
            if(null != m_collectionViewModel)
                m_collectionViewModel.Clear();
            ResetCache();
        }
        #endregion

        #region private

        /// <summary>
        /// Adds one item without any retrieval. If there is no valid selection, the first item of
        /// the list is selected; for example, a stored id 12 with items 3 and 8 becomes 3.
        /// </summary>
        internal void AddUploadableCollection(IUploadableCollectionViewModel collection)
        {
            if (m_collectionViewModel == null)
            {
                m_collectionViewModel = new System.Collections.Generic.List<IUploadableCollectionViewModel>();
            }
            m_collectionViewModel.Add(collection);

            if (this.SelectedCollectionId == -1 || this.SelectedCollection == null)
            {
                if (m_collectionViewModel.Count > 0)
                {
                    this.SelectedCollection = m_collectionViewModel[0];
                }
            }

            ResetCache();
            RaisePropertyChanged("CollectionList");
        }

        private void OnCollectionListError(System.Exception exception)
        {
            LogHelper.LogException(SystemUIHandler, "CollectionListerViewModel failed to retrieved uploadable collections", exception);
            // The original exception is wrapped in UploadCollectionListException before being
            // exposed through Error.
            this.Error = new UploadCollectionListException(exception);
            // Clear the freeze busy in case of failure, mostly invalid security token
            this.SetRetrievingData(false, FreezeContext.UploadDestinationPanel);
        }

        private void OnCollectionListRetrieved(System.Collections.Generic.IEnumerable<PoolCollectionInfo> collectionUploadInfoList)
        {
            LogHelper.LogInfo(SystemUIHandler, "CollectionListerViewModel. Collection list successfully retrieved");
            // The paging view model decides whether these items are appended or replace the list.
            UpdateCollectionList(collectionUploadInfoList, PagingViewModel.ShouldAddItems());
            // current data retrieval has completed
            this.SetRetrievingData(false, FreezeContext.UploadDestinationPanel);
        }

        #region Ui MangADass
        /// <summary>
        /// With addTo false the loaded items are replaced, and with addTo true the new items are
        /// appended to them. Each info becomes a new CollectionViewModel, so earlier item instances
        /// are not reused.
        /// </summary>
        private void UpdateCollectionList(System.Collections.Generic.IEnumerable<PoolCollectionInfo> collectionUploadInfoList, bool addTo)
        {
            ResetCache();
            if (m_collectionViewModel != null && !addTo)
            {
                m_collectionViewModel.Clear();
            }
            if (m_collectionViewModel == null)
            {
                m_collectionViewModel = new System.Collections.Generic.List<IUploadableCollectionViewModel>();
            }
            foreach (PoolCollectionInfo collectionInfo in collectionUploadInfoList)
            {
                IUploadableCollectionViewModel collectionViewModel = new CollectionViewModel(collectionInfo);
                m_collectionViewModel.Add(collectionViewModel);
            }

            // A stored id that matches no loaded item counts as no selection, and the first item
            // is taken instead.
            if (this.SelectedCollectionId == -1 || this.SelectedCollection == null)
            {
                if (m_collectionViewModel.Count > 0)
                {
                    //Select first after each 
                    this.SelectedCollection = m_collectionViewModel[0];
                }
            }

            this.RaisePropertyChanged("CollectionList");
            this.RaisePropertyChanged("SelectedCollection");
        }

        private void InitCommandBindings()
        {
            //Channel commands
            AddLocalCommandBinding(SelectCollectionCommand,
                SelectCollection_Execute,
                SelectCollection_CanExecute);
        }

        //Clear filter results
        private void ResetCache()
        {
            // Only the filtered cache is cleared; the backing list stays.
            m_filteredCollectionViewModel = null;
        }

        /// <summary>
        /// Specify the the filter behavior
        /// </summary>
        /// <param name="collectionViewModel"></param>
        private bool NameFilterPredicate(IUploadableCollectionViewModel collectionViewModel)
        {
            // Null or empty search text lets every item through. Otherwise matching is a
            // case-insensitive substring test on the name; for example, "ab" matches Abc and Cab
            // but not Xyz.
            if (string.IsNullOrEmpty(StringToSearch))
                return true;

            if (collectionViewModel.Name.ToLower().Contains(m_filter.ToLower()))
                return true; //final result

            return false; //not included
        }
        #endregion Ui MangADass
        #region Binding
        private void OnSessionManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            BindableObject.IsProperty(sender, e, "SecurityToken");
        }
        #endregion Binding
        #endregion private

        #region private members
        // A context that can retrieve library data
        private ISessionContext m_sessionContext;
        private ICollectionListDataRetriever m_collectionListDataRetriever;
        private ContentPoolInfoServiceKind m_serviceKind;
        /// <summary>
        /// Backing list of every loaded collection; null until the first add or retrieval, and
        /// again after Reset.
        /// </summary>
        private System.Collections.Generic.List<IUploadableCollectionViewModel> m_collectionViewModel;

        // Define the link between this account and the uploadable channel
        private Int64 m_selectedCollectionId = -1;
        // Define the uploadable account collection (downloadable channel)
        private Int64 m_channelId;

        /// <summary>
        /// Filtered copy served by CollectionList; null means it must be rebuilt.
        /// </summary>
        private System.Collections.Generic.List<IUploadableCollectionViewModel> m_filteredCollectionViewModel;

        // error state
        private Exception m_error;

        #endregion private members
    }

    /// <summary>
    /// An uploadable collection view model
    /// </summary>
    public class CollectionViewModel :
        ViewModelBase,
        IUploadableCollectionViewModel
    {
        #region constructors
        /// <summary>
        /// Wraps one collection info; the getters below only read from it.
        /// </summary>
        public CollectionViewModel(PoolCollectionInfo collectionInfo)
        {
            m_collectionInfo = Guard.ArgumentNull("collectionInfo", collectionInfo);
        }
        #endregion constructors

        #region IUploadableCollectionViewModel

        public Int64 Id
        {
            // -1 is returned only when no info is held.
            get { return m_collectionInfo != null ? m_collectionInfo.CollectionId : -1; }
        }

        public string Name
        {
            get { return m_collectionInfo != null ? m_collectionInfo.CollectionName : String.Empty; }
        }

        /// <summary>
        /// PoolId is the id of the channel the collection belongs to. Selecting a collection on the
        /// destination view model uses it to select that channel too.
        /// </summary>
        public Int64 ParentChannelId
        {
            get { return m_collectionInfo != null ? m_collectionInfo.PoolId : -1; }
        }
        #endregion IUploadableCollectionViewModel 

        #region private members

        private PoolCollectionInfo m_collectionInfo;

        #endregion private members
    }
}
