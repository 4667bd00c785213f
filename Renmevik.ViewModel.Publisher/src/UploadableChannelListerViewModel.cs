/*
 * Lists the channels a user can upload to, each wrapping its own collection lister, and adds the
 * personal channel as a trial entry while it can still be created. InitSessionContext must run
 * first: it swaps the session, personal-channel and retriever event handlers, then resets.
 * DisplayContent requests a page of channels; OnChannelInfoListRetrieved rebuilds or extends the
 * dictionary keyed by channel id and may chain a collection request, whose result is routed to
 * each channel by pool id. Every access to that dictionary locks on the dictionary itself, and
 * each failure ends in Error and clears the retrieving flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.DCPSecurity.Base;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.Session;
using Renmevik.ViewModel.Session;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// A lister which lists what channels and what collection in these channels a user is able to upload to.
    /// If the personal channel can be created, it is listed into the lister as a "trial channel".
    /// </summary>
    public class UploadableChannelListerViewModel : ContentListerWithPagingViewModel, IUploadableChannelListerViewModel
    {
        #region data members
        /// <summary>
        /// Both retrievers stay null until InitSessionContext creates them from the session's
        /// factory; while null, DisplayContent only records an error.
        /// </summary>
        IChannelListDataRetriever       m_channelListDataRetriever;
        ICollectionListDataRetriever    m_collectionListDataRetriever;
        /// <summary>
        /// Keyed by channel id and used as the lock object everywhere. It may also hold
        /// m_trialChannel under the trial channel's own Id.
        /// </summary>
        Dictionary<long, IUploadableChannelViewModel>  m_uploadableChannelList = new Dictionary<long, IUploadableChannelViewModel>();
        /// <summary>
        /// -1 means no selection. The id can refer to a channel that is not in the dictionary yet,
        /// because TrySelect accepts any id before content is loaded.
        /// </summary>
        long                            m_selectedChannelId = -1;
        /// <summary>
        /// Backing value for HasContentData. It is changed only through InternalHasContentData so
        /// that the change notification is raised.
        /// </summary>
        bool                            m_hasContentData;
        /// <summary>
        /// Created per session context and disposed when the context is replaced. ClearContent and
        /// UpdatePoolList skip disposing it, so the same instance is reused across reloads.
        /// </summary>
        IUploadableChannelViewModel     m_trialChannel;
        /// <summary>
        /// Current search text, forwarded to every channel's collection lister rather than used to
        /// filter the channel list.
        /// </summary>
        string                          m_filter;


        // Error specific parts
        System.Exception    m_error;

        ISessionContext                m_sessionContext;
        /// <summary>
        /// Passed unchanged to every channel and collection retrieval and to each
        /// UploadableChannelViewModel built here.
        /// </summary>
        ContentPoolInfoServiceKind      m_serviceKind;
        #endregion

        /// <summary>
        /// The constructor leaves the lister inert: no retrievers, no chaining and no error. It
        /// only registers the select command, so InitSessionContext is required before any data can
        /// load.
        /// </summary>
        public UploadableChannelListerViewModel(ContentPoolInfoServiceKind serviceKind)
        {
            // We create an inactive data retriever. It will not be used
            // until InitSessionContext is called.
            m_channelListDataRetriever      = null;
            m_collectionListDataRetriever   = null;

            ChainCollectionRetrieval        = false;

            m_error = null;

            m_serviceKind = serviceKind;

            ListTrialChannel = true;

            InitCommandBindings();
        }

        /// <summary>
        /// Only half of the trial condition; ShouldListTrialChannel also requires
        /// PersonalChannel.CanCreate.
        /// </summary>
        public bool ListTrialChannel
        {
            get;
            set;
        }

        #region Selected Channel
        public IUploadableChannelViewModel SelectedChannel
        {
            // Resolves the selection by id on each read. It returns null when the id is -1 or is
            // not currently in the dictionary, for example after ClearContent.
            get 
            
            {
                lock (m_uploadableChannelList)
                {
                    if (m_uploadableChannelList.ContainsKey(SelectedChannelId))
                        return m_uploadableChannelList[SelectedChannelId];
                }

                return null;
            }

            set
            {
                // A non-null value is routed through SelectedChannelId, so it is subject to
                // TrySelect's check. A null value when nothing is selected returns early without
                // raising any notification.
                if (value != null)
                    SelectedChannelId = value.Id;
                else
                {
                    if (m_selectedChannelId == -1)
                        return;

                    SelectedChannelId = -1;
                }

                RaisePropertyChanged("SelectedChannel");
            }
        }

        public long SelectedChannelId
        {
            get { return m_selectedChannelId; }
            set
            {
                // TrySelect can reject the id, yet both notifications below are still raised, so
                // bindings re-read and show the unchanged selection.
                TrySelect(value);

                RaisePropertyChanged("SelectedChannelId");
                RaisePropertyChanged("SelectedChannel");
            }
        }

        #endregion

        #region SelectChannelCommand

        public ICommand SelectChannelCommand
        {
            get
            {
                return PublisherCommands.SelectChannelCommand;
            }
        }

        /// <summary>
        /// Selects only when the command parameter is an upload channel view model. Otherwise
        /// Handled stays false so the routed command keeps travelling.
        /// </summary>
        void SelectChannel_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is IUploadableChannelViewModel)
            {
                SelectedChannel = e.Parameter as IUploadableChannelViewModel;
                e.Handled       = true;
                return;
            }

            e.Handled = false;
        }

        void SelectChannel_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is IUploadableChannelViewModel)
            {
                e.CanExecute = true;
                return;
            }

            e.CanExecute = false;
        }
        #endregion

        public List<IUploadableChannelViewModel> UploadableChannelList
        {
            // Builds a new list on every read. Entries flagged IsTrialProxy are skipped and
            // m_trialChannel is appended at the end when it should be shown, so the trial channel
            // always comes last.
            get 
            {
                lock (m_uploadableChannelList)
                {
                    List<IUploadableChannelViewModel> list = new List<IUploadableChannelViewModel>();

                    foreach (var kv in m_uploadableChannelList)
                    {
                        IUploadableChannelViewModel sessionChannel = kv.Value;
                        if (kv.Value.IsTrialProxy)
                            continue;

                        list.Add(sessionChannel);
                    }

                    if (ShouldListTrialChannel)
                        list.Add(m_trialChannel);
                       
                    return list;
                }
            }
        }

        /// <summary>
        /// Detaches everything tied to the previous context before replacing it, so old managers
        /// and retrievers stop calling back into this instance. Passing null detaches all handlers
        /// and leaves the retrievers null. The final Reset drops channels built from the previous
        /// context.
        /// </summary>
        public void InitSessionContext(ISessionContext sessionContext)
        {
            if (m_sessionContext != null && m_sessionContext.SessionManager != null)
                m_sessionContext.SessionManager.PropertyChanged -= OnSessionManagerPropertyChanged;

            // The previous trial channel wraps the old context's personal channel, so it is
            // disposed before a new one is created.
            if (m_trialChannel != null)
                m_trialChannel.Dispose();

            if (m_sessionContext != null &&
                m_sessionContext.AccountManager != null &&
                m_sessionContext.AccountManager.PersonalChannel != null)
            {
                m_sessionContext.AccountManager.PersonalChannel.PropertyChanged -= OnPersonalChannelPropertyChanged;
                m_sessionContext.AccountManager.PersonalChannel.PersonalChannelCreationCompleted -= OnPersonalChannelCreationCompleted;
                m_sessionContext.AccountManager.PersonalChannel.ChannelInfoRetrievalFailed      -= OnPersonalChannelInfoRetrieveFailed;
            }

            if (m_channelListDataRetriever != null)
            {
                m_channelListDataRetriever.ChannelListRetrieved -= OnChannelInfoListRetrieved;
                m_channelListDataRetriever.ChannelListError     -= OnChannelListError;
                m_channelListDataRetriever = null;
            }

            if (m_collectionListDataRetriever != null)
            {
                m_collectionListDataRetriever.CollectionListRetrieved -= OnCollectionListRetrieved;
                m_collectionListDataRetriever.CollectionListError     -= OnCollectionListError;
                m_collectionListDataRetriever = null;
            }


            
            // The field is swapped only after every unsubscription, because those steps read the
            // old context through it.
            m_sessionContext = sessionContext;

            if (m_sessionContext != null && m_sessionContext.SessionManager != null)
                m_sessionContext.SessionManager.PropertyChanged += OnSessionManagerPropertyChanged;

            if (m_sessionContext != null &&
                m_sessionContext.AccountManager != null &&
                m_sessionContext.AccountManager.PersonalChannel != null)
            {

                m_trialChannel = new TrialUploadableChannelViewModel(m_sessionContext.AccountManager.PersonalChannel);

                m_sessionContext.AccountManager.PersonalChannel.PropertyChanged += OnPersonalChannelPropertyChanged;
                m_sessionContext.AccountManager.PersonalChannel.PersonalChannelCreationCompleted += OnPersonalChannelCreationCompleted;
                m_sessionContext.AccountManager.PersonalChannel.ChannelInfoRetrievalFailed      += OnPersonalChannelInfoRetrieveFailed;
            }

            if (m_sessionContext != null && m_sessionContext.LibraryDataRetrieverFactory != null)
            {
                // Each context gets fresh retrievers. The old ones were detached above, so late
                // results from them cannot reach this lister.
                m_channelListDataRetriever = m_sessionContext.LibraryDataRetrieverFactory.CreateChannelListDataRetriever();
                m_channelListDataRetriever.ChannelListRetrieved += OnChannelInfoListRetrieved;
                m_channelListDataRetriever.ChannelListError     += OnChannelListError;
            }

            if (m_sessionContext != null && m_sessionContext.LibraryDataRetrieverFactory != null)
            {
                m_collectionListDataRetriever = m_sessionContext.LibraryDataRetrieverFactory.CreateCollectionListDataRetriever();
                m_collectionListDataRetriever.CollectionListRetrieved += OnCollectionListRetrieved;
                m_collectionListDataRetriever.CollectionListError     += OnCollectionListError;
            }

            // Clears channels and paging so the next DisplayContent starts at the first page of
            // the new session.
            Reset();
        }

        /// <summary>
        /// When true, a successful channel load immediately requests collections for all listed
        /// channel ids. The retrieving flag and HasContentData then stay unchanged until that
        /// second request finishes.
        /// </summary>
        public bool ChainCollectionRetrieval
        {
            get;
            set;
        }

        /// <summary>
        /// The setter raises Error only when the reference changes. DisplayContent sets it to null
        /// before each attempt.
        /// </summary>
        public System.Exception Error
        {
            get
            {
                return m_error;
            }

            private set
            {
                if (m_error == value)
                    return;

                m_error = value;
                RaisePropertyChanged("Error");
            }
        }

        #region Filtering support and commands
        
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
        /// Setting the text pushes it into each channel's collection lister, skipping channels
        /// without one. The setter then raises UploadableChannelList so views rebuild. A null
        /// value, as ClearSearch sets, clears the search in each lister.
        /// </summary>
        public string StringToSearch
        {
            get { return m_filter; }
            protected set
            {
                if (m_filter == value)
                    return;

                m_filter = value;

                lock (m_uploadableChannelList)
                {
                    foreach (var kv in m_uploadableChannelList)
                        kv.Value.UploadableCollectionListViewModel?.Search(value);
                }

                RaisePropertyChanged("StringToSearch");
                RaisePropertyChanged("UploadableChannelList");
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
        /// The search text is ignored; searching is refused only while a retrieval is in progress.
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
            throw new NotImplementedException("UploadableChannelListerViewModel.Search");
        }

        public bool CanSearchInSegment(string stringToSearch)
        {
            return false;
        }

        public void SearchInSegment(string stringToSearch)
        {
            throw new NotImplementedException("UploadableChannelListerViewModel.SearchInSegment");
        }

        /// <summary>
        /// Search text is the only filter this lister keeps, so clearing all filters is the same as
        /// clearing the search.
        /// </summary>
        public void ClearAllFilter()
        {
            ClearSearch();
        }

        public void ClearSearch()
        {
            StringToSearch = null;
        }
        #endregion

        #region ContentListerViewModel overridden members

        public override bool HasContentData
        {
            get
            {
                return m_hasContentData;
            }
        }

        /// <summary>
        /// Counts dictionary entries, which includes the trial channel whenever
        /// UpdateTrialChannelProxy has added it.
        /// </summary>
        public override int ContentCount
        {
            get
            {
                lock (m_uploadableChannelList)
                {
                    return m_uploadableChannelList.Count;
                }
            }
        }

        /// <summary>
        /// The null checks throw inside the try block, so a missing retriever or context ends in
        /// Error rather than escaping to the caller. The request itself is asynchronous, and its
        /// result arrives through OnChannelInfoListRetrieved or OnChannelListError.
        /// </summary>
        public override void DisplayContent()
        {
            try
            {
                // Reset any prior error
                Error = null;

                if (m_channelListDataRetriever == null)
                {
                    System.Exception ex = new System.InvalidOperationException("UploadableChannelListerViewModel.DisplayContent: DataRetriever is null");
                    LogHelper.LogException(SystemUIHandler, "UploadableChannelListerViewModel.DisplayContent", ex);
                    throw ex;
                }

                if (m_sessionContext == null)
                {
                    System.Exception ex = new System.InvalidOperationException("UploadableChannelListerViewModel.DisplayContent: PresenterContext is null");
                    LogHelper.LogException(SystemUIHandler, "UploadableChannelListerViewModel.DisplayContent", ex);
                    throw ex;
                }

                // Without a security token this returns quietly, with no error and no retrieving
                // flag set. OnSessionManagerPropertyChanged resets the list when the token
                // changes.
                if (string.IsNullOrEmpty(m_sessionContext.SessionManager.SecurityToken))
                    return;

                if (IsActivated)
                {
                    // Must be set before the request so that CanSearch reports false until a
                    // result or error handler clears it.
                    SetRetrievingData(true, FreezeContext.Channel);

                    // Could have changed the personal channel status (canCreate or destriction) since last
                    // call to DisplayContent
                    //
                    UpdateTrialChannelProxy();

                    long firstItemIndex = PagingViewModel.FirstItemIndex;
                    // Before any content has loaded, the request runs up to MaxLastItemIndex
                    // instead of the current page's end. RetrieveCollectionUploadInfo uses the
                    // same rule.
                    long lastItemIndex  = HasContentData ? PagingViewModel.LastItemIndex : PagingViewModel.MaxLastItemIndex;

                    LogHelper.LogInfo(SystemUIHandler, "UploadableChannelListerViewModel.DisplayContent. Retrieving content");
                    m_channelListDataRetriever.RetrieveChannelList(m_serviceKind, m_sessionContext.SessionManager, firstItemIndex, lastItemIndex);
                }
            }
            catch (System.Exception ex)
            {
                // Any failure clears the retrieving flag so the view is not left frozen on the
                // channel context.
                SetRetrievingData(false, FreezeContext.Channel);

                LogHelper.LogException(SystemUIHandler, "UploadableChannelListerViewModel.DisplayContent", ex);

                Error = new UploadChannelListException(ex);
            }

        }

        /// <summary>
        /// Clears the channels but keeps m_selectedChannelId, so a channel with the same id is
        /// selected again once it reappears in a later load.
        /// </summary>
        public override void Reset()
        {
            ClearContent();
            PagingViewModel.ResetPageIndexAndTotalItemCount();
        }

        public override void ClearContent()
        {
            lock (m_uploadableChannelList)
            {
                // Every channel except the trial one is disposed because this lister creates them
                // in UpdatePoolList. The trial one is owned per session context.
                foreach (var kv in m_uploadableChannelList)
                {
                    // We don't want to clear the trail channel, we will
                    // keep it
                    //
                    if (kv.Value != m_trialChannel)
                        kv.Value.Dispose();
                }
                m_uploadableChannelList.Clear();
            }

            // Resetting this to false re-opens TrySelect to any id until the next successful load.
            InternalHasContentData = false;

            RaisePropertyChanged("UploadableChannelList");
            RaisePropertyChanged("SelectedChannel");
        }
        #endregion



        /// <summary>
        /// This is a private/internal version of HasContentData that we use to control HasContentData since
        /// we actually raise property changed.
        /// </summary>
        protected bool InternalHasContentData
        {
            set
            {
                if (m_hasContentData == value)
                    return;

                m_hasContentData = value;

                RaisePropertyChanged("HasContentData");
            }
        }

        /// <summary>
        /// Both the context and its AccountManager must be present. The trial entry appears only
        /// when ListTrialChannel is on and the personal channel reports CanCreate.
        /// </summary>
        bool ShouldListTrialChannel
        {
            get
            {
                if (m_sessionContext == null ||
                    m_sessionContext.AccountManager == null)
                    return false;

                IAccountManager accountManager = m_sessionContext.AccountManager;
                return ListTrialChannel && accountManager.PersonalChannel.CanCreate;
            }
        }

        /// <summary>
        /// The paging model decides between appending the page (incremental loading) and replacing
        /// the list.
        /// </summary>
        void OnChannelInfoListRetrieved(IEnumerable<ContentPoolShortInfo> channelInfoList)
        {
            LogHelper.LogInfo(SystemUIHandler, "UploadableChannelListerViewModel. Channel list successfully retrieved");

            UpdatePoolList(channelInfoList, PagingViewModel.ShouldAddItems());
            if (ChainCollectionRetrieval)
            {
                RetrieveCollectionUploadInfo();
                return;
            }
            // This is reached only without chaining; a chained load finishes in the collection
            // handlers instead.
            SetRetrievingData(false, FreezeContext.Channel);
            InternalHasContentData = true;
        }

        /// <summary>
        /// Adds or removes m_trialChannel as a dictionary entry so it counts in ContentCount and
        /// can pass TrySelect. UploadableChannelList appends it separately. Notifications are
        /// raised only when removal actually changed the dictionary, but always when the trial
        /// channel is shown.
        /// </summary>
        void UpdateTrialChannelProxy()
        {
            if (ShouldListTrialChannel)
            {
                lock (m_uploadableChannelList)
                {
                    if (!m_uploadableChannelList.ContainsKey(m_trialChannel.Id) )
                        m_uploadableChannelList.Add(m_trialChannel.Id, m_trialChannel);
                }

                RaisePropertyChanged("UploadableChannelList");
                RaisePropertyChanged("SelectedChannel");
            }
            else
            {
                lock (m_uploadableChannelList)
                {
                    if (m_uploadableChannelList.ContainsKey(m_trialChannel.Id) )
                    {
                        m_uploadableChannelList.Remove(m_trialChannel.Id);
                        RaisePropertyChanged("UploadableChannelList");
                        RaisePropertyChanged("SelectedChannel");
                    }
                }
            }
        }

        /// <summary>
        /// With addTo false, the existing channels are disposed and dropped, as in ClearContent,
        /// but HasContentData is left as it is. Each incoming channel replaces any entry with the
        /// same id. The lock is released while the view model is built and taken again to insert
        /// it.
        /// </summary>
        void UpdatePoolList(IEnumerable<ContentPoolShortInfo> channelInfoList, bool addTo)
        {
            if (!addTo)
            {
                lock (m_uploadableChannelList)
                {
                    foreach (var kv in m_uploadableChannelList)
                    {
                        // We don't want to clear the trail channel, we will
                        // keep it
                        //
                        if (kv.Value != m_trialChannel)
                            kv.Value.Dispose();
                    }
                    m_uploadableChannelList.Clear();
                }
            }

            foreach (ContentPoolShortInfo channelInfo in channelInfoList)
            {
                lock (m_uploadableChannelList)
                {
                    if (m_uploadableChannelList.ContainsKey(channelInfo.Id))
                        m_uploadableChannelList.Remove(channelInfo.Id);
                }

                // The channel manager is null when the context has no AccountManager.
                IChannelManager channelManger = m_sessionContext.AccountManager != null ? m_sessionContext.AccountManager.GetChannelManager(channelInfo.Id) : null;
                UploadableChannelViewModel sessionChannel = new UploadableChannelViewModel(m_serviceKind, channelInfo, channelManger);
                sessionChannel.InitSessionContext(m_sessionContext);
                // Each channel's collection lister gets its own paging model, with the same page
                // size as this channel lister.
                sessionChannel.UploadableCollectionListViewModel.PagingViewModel = new PagingViewModel(sessionChannel.UploadableCollectionListViewModel, PagingViewModel.ItemPerPage);
                sessionChannel.UploadableCollectionListViewModel.InitPresenterContext(m_sessionContext);

                lock (m_uploadableChannelList)
                {
                    m_uploadableChannelList.Add(sessionChannel.Id, sessionChannel);
                }
            }

            // Re-evaluated after the rebuild because a replacing load removed the trial entry
            // along with everything else.
            UpdateTrialChannelProxy();

            // If nothing was selected yet, or if the channel we have selected has been removed...
            if (SelectedChannelId == -1 || SelectedChannel == null)
            {
                lock (m_uploadableChannelList)
                {
                    // Picks the first non-trial channel in enumeration order, or the trial channel
                    // only if it is the sole entry. For example, a dictionary holding just the
                    // trial proxy has Count 1, so the trial proxy is selected; an empty dictionary
                    // selects nothing.
                    foreach (var kv in m_uploadableChannelList)
                    {
                        // We select the first non-trial channel (if any found)
                        // Or the trial channel as last resort.
                        //
                        if (!kv.Value.IsTrialProxy || m_uploadableChannelList.Count == 1)
                        { 
                            // Runs while the lock is held. TrySelect takes the same lock, which is
                            // allowed because Monitor locks are re-entrant on the same thread.
                            SelectedChannelId = kv.Key;
                            break;
                        }
                    }
                }
            }


            // Otherwise, if we are not chaining with a colleciton list retrieval,
            // we might as well tell the UI that the channel list has been updated
            if (!ChainCollectionRetrieval)
            {
                RaisePropertyChanged("UploadableChannelList");
                RaisePropertyChanged("SelectedChannel");
            }
        }

        /// <summary>
        /// Wraps the failure for the view and ends the channel retrieval. HasContentData is not set
        /// here, so TrySelect keeps accepting any id.
        /// </summary>
        void OnChannelListError(System.Exception exception)
        {
            LogHelper.LogException(SystemUIHandler, "UploadableChannelListerViewModel failed to retrieved channels list", exception);

            Error = new UploadChannelListException(exception);

            SetRetrievingData(false, FreezeContext.Channel);
        }

        /// <summary>
        /// Requests collections for every channel id in the dictionary, including the trial entry's
        /// id when it is present. On the first load HasContentData is still false at this point, so
        /// the range extends to MaxLastItemIndex.
        /// </summary>
        void RetrieveCollectionUploadInfo()
        {
            try 
            {
                long firstItemIndex = PagingViewModel.FirstItemIndex;
                long lastItemIndex  = HasContentData ? PagingViewModel.LastItemIndex : PagingViewModel.MaxLastItemIndex;

                ICollection<long> channelIds;

                lock (m_uploadableChannelList)
                {
                    channelIds = m_uploadableChannelList.Keys;
                }

                // The ids are copied into an array because the retriever takes a long array.
                long [] channels = new long[channelIds.Count];
                channelIds.CopyTo(channels, 0);

                LogHelper.LogInfo(SystemUIHandler, "ChannelListerViewModel: Retrieving uploadable collections");
                m_collectionListDataRetriever.RetrieveCollection(m_serviceKind, m_sessionContext.SessionManager, channels, firstItemIndex, lastItemIndex);
            } 
            catch (System.Exception ex)
            {
                LogHelper.LogException(SystemUIHandler, "ChannelListerViewModel failed to retrieved collections list", ex);

                // On failure, the channels are still marked as loaded so they stay usable without
                // their collections.
                Error = new UploadCollectionListException(ex);

                SetRetrievingData(false, FreezeContext.Channel);
                InternalHasContentData = true;
            }
        }

        void OnCollectionListRetrieved(IEnumerable<PoolCollectionInfo> collectionInfoList)
        {
            LogHelper.LogInfo(SystemUIHandler, "ChannelListerViewModel: Uploadable collections successfully retrieved");

            // Appending depends on the paging mode being Incremental. The channel list instead
            // uses PagingViewModel.ShouldAddItems.
            UpdateCollectionList(collectionInfoList, PagingViewModel.PagingMode == PagingMode.Incremental);

            SetRetrievingData(false, FreezeContext.Channel);
            InternalHasContentData = true;

        }

        /// <summary>
        /// When replacing, every channel's collection lister is emptied first. Each collection is
        /// then added to the channel keyed by its PoolId, so every PoolId must be a key of the
        /// dictionary that holds an UploadableChannelViewModel.
        /// </summary>
        void UpdateCollectionList(IEnumerable<PoolCollectionInfo> collectionInfoList, bool addTo)
        {
            lock (m_uploadableChannelList)
            {
                if (!addTo)
                {
                    foreach (var kv in m_uploadableChannelList)
                        kv.Value.UploadableCollectionListViewModel.ClearContent();
                }

                foreach (PoolCollectionInfo collectionInfo in collectionInfoList)
                {
                    (m_uploadableChannelList[collectionInfo.PoolId] as UploadableChannelViewModel).UploadableCollectionLister.AddUploadableCollection(new CollectionViewModel(collectionInfo));
                }
            }

            // These notifications cover the channel-level notifications that UpdatePoolList
            // skipped while chaining.
            RaisePropertyChanged("UploadableChannelList");
            RaisePropertyChanged("SelectedChannel");
        }
        
        void OnCollectionListError(System.Exception exception)
        {
            LogHelper.LogException(SystemUIHandler, "ChannelListerViewModel failed to retrieved collections list", exception);

            // Unlike the other error paths, this stores the exception without wrapping it. As on
            // success, the channels are marked as loaded.
            Error = exception;
            SetRetrievingData(false, FreezeContext.Channel);
            InternalHasContentData = true;
        }
 

        void OnSessionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new or removed token invalidates the listed channels, so the list and paging go
            // back to the start.
            if (Common.BindableObject.IsProperty(sender, e, "SecurityToken"))
            {
                Reset();
                PagingViewModel.GoToFirstPage();
            }
        }

        void OnPersonalChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // CanCreate alone decides whether the trial entry is shown, so only that property
            // triggers an update.
            if (Common.BindableObject.IsProperty(sender, e, "CanCreate"))
            {
                UpdateTrialChannelProxy();
            }
        }

        /// <summary>
        /// Reset sets HasContentData to false first, so TrySelect accepts the new channel id even
        /// though that channel has not been reloaded yet. When the list arrives and contains the
        /// id, UpdatePoolList keeps this selection instead of falling back.
        /// </summary>
        void OnPersonalChannelCreationCompleted(object sender, CreateChannelResult creationResult)
        {
            LogHelper.LogInfo(SystemUIHandler, "UploadableChannelListerViewModel: Personal channel successfully created, refreshing list");

            Reset();
            PagingViewModel.GoToFirstPage();

            SelectedChannelId = creationResult.ChannelId;
        }

        void OnPersonalChannelInfoRetrieveFailed(object sender, System.Exception exception)
        {
            LogHelper.LogException(SystemUIHandler, "UploadableChannelListerViewModel: Failed to retrieve personal channel info", exception);

            // An error that is already shown takes precedence over this failure.
            if (Error == null)
                Error = new PersonalChannelInfoException(exception);
        }

        #region Command bidings
        /// <summary>
        /// Called once from the constructor. It binds the selection command to this instance's
        /// execute and can-execute handlers.
        /// </summary>
        void InitCommandBindings()
        {
            // Selection
            AddLocalCommandBinding(SelectChannelCommand, SelectChannel_Execute, SelectChannel_CanExecute);
        }
        #endregion


        /// <summary>
        /// Before content is loaded any id is accepted; afterwards only ids present in the
        /// dictionary are. For example, with channels 5 and 7 loaded, selecting 9 keeps the
        /// previous id.
        /// </summary>
        void TrySelect(long channelId)
        {
            lock (m_uploadableChannelList)
            {
                if (!HasContentData || m_uploadableChannelList.ContainsKey(channelId))
                    m_selectedChannelId = channelId;
            }
        }
    }
}
