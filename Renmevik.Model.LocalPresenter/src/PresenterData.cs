/*
 * Builds and holds the local presenter's services and hands them out through IPresenterContext.
 * The constructor passes the library session to a media manager and to TxManager, resolves the UI
 * culture, and then creates the global cache manager, whose caches feed the location manager, the
 * retriever factory and the updater factory. Init must run after construction: it sets up
 * location, search and navigation, loads the root item, and then loads the start match. Keyword
 * renames reported by the keyword manager holder are applied to cached presenter items by walking
 * the cache tree.
 */
using Renmevik.Library.Base;
using Renmevik.Common;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;
using Renmevik.Model.LocalSession;
using System;
using System.Globalization;
using System.Linq;

namespace Renmevik.Model.LocalPresenter
{
    /// <summary>
    /// PresenterData provides access to session related services.
    /// </summary>
    public class PresenterData :
        BindableObject,
        IPresenterContext
    {
        #region Fields
        /// <summary>
        /// Resolved UI culture, written only by InitUICulture, which falls back to "en" and never
        /// leaves it null once construction finishes.
        /// </summary>
        private CultureInfo m_uiCulture;
        /// <summary>
        /// Read back from the calling thread's CurrentCulture after the UI culture is set, not
        /// taken from InitParams.Culture.
        /// </summary>
        private CultureInfo m_culture;

        /// <summary>
        /// Kept after construction because SetUICulture and Init read Culture, SupportedUICultures
        /// and NavigationTreeDefinitionList from it.
        /// </summary>
        private InitParams m_initParams;

        private SessionManager m_sessionManager;
        private IPlaylistManager m_playlistManager;
        private IErrorManager m_errorManager;
        private IFilterManager m_filterManager;
        private Presenter.ILocationManager m_locationManager;
        /// <summary>
        /// Null until Init runs, so NavigationManager returns null before then.
        /// </summary>
        private INavigationManager m_navigationManager;
        private IFreezeManager m_freezeManager;

        /// <summary>
        /// Null until Init runs; Init needs it to exist before the navigation manager is built.
        /// </summary>
        private SearchContext m_searchContext;
        /// <summary>
        /// False until ResetDocumentIsTarget is called; it selects the flags
        /// DocumentFilterSourceFlag returns.
        /// </summary>
        private bool m_documentIsTarget;

        private IKeywordManagerHolder m_keywordManagerHolder;
        private ICommonGlobalCacheManager m_globalCacheManager;
        private ILibraryDataRetrieverFactory m_libraryDataRetrieverFactory;
        private IPresenterItemRetrieverFactory m_presenterItemRetrieverFactory;
        private IDataUpdaterFactory m_dataUpdaterFactory;
        /// <summary>
        /// Start reference that Init checks and loads; LoadInitHostedMatch reuses it.
        /// </summary>
        private DCPReference m_initContentReference;

        private IPIHelperInternal m_piHelperInternal;
        private IMediaManager m_mediaManager;

        private ILibrarySession m_librarySession;
        #endregion Fields
        #region Constructors

        /// <summary>
        /// Builds InitParams from the culture arguments and passes no extension factory and an
        /// empty DCPReference as the start reference.
        /// </summary>
        public PresenterData(string uiCulture, string[] supportedUICultures, ILibrarySession librarySession)
            : this(null, new InitParams { UICulture = uiCulture, SupportedUICultures = supportedUICultures }, new DCPReference(), null, librarySession)
        {
        }

        /// <summary>
        /// Same as the overload above, but with an extension factory that is passed on to the
        /// global cache manager.
        /// </summary>
        public PresenterData(IPresenterItemExtensionFactory presenterItemExtensionFactory, string uiCulture, string[] supportedUICultures, ILibrarySession librarySession)
            : this(presenterItemExtensionFactory, new InitParams { UICulture = uiCulture, SupportedUICultures = supportedUICultures }, new DCPReference(), null, librarySession)
        {
        }

        public PresenterData(IPresenterItemExtensionFactory presenterItemExtensionFactory, InitParams initParams, DCPReference initContentReference, ApplicationMode defaultPresenterMode, ILibrarySession librarySession)
        {
            m_initParams = initParams;

            m_piHelperInternal = new LocalPIHelper();

            m_librarySession = librarySession;
            m_mediaManager = new MediaManager(librarySession);

            // Each construction overwrites the session and media manager held by
            // TxManager.Instance, so the most recently built PresenterData decides what TxManager
            // uses.
            TxManager.Instance.SetLibrarySession(librarySession);
            TxManager.Instance.MediaManager = m_mediaManager;

            // The culture is resolved before any manager is created, so objects built below
            // already see UICulture and Culture.
            InitUICulture(initParams.UICulture, initParams.Culture, initParams.SupportedUICultures);

            m_initContentReference = new DCPReference(initContentReference);

            m_freezeManager = new FreezeManager();

            m_sessionManager = new SessionManager();

            // Receives this while construction is still under way; the keyword holder, playlist,
            // error and filter managers are still null at this point, because they are assigned
            // further down.
            m_globalCacheManager = new GlobalCacheManager(this, presenterItemExtensionFactory);

            // Depends on the cache manager above, which is why it is created after it.
            m_locationManager = new LocationManager(m_globalCacheManager.PresenterDataGlobalCache);

            m_libraryDataRetrieverFactory = new LibraryDataRetrieverFactory();
            m_presenterItemRetrieverFactory = new PresenterItemRetrieverFactory(m_globalCacheManager.CommonPresenterDataGlobalCache);
            m_dataUpdaterFactory = new DataUpdaterFactory(m_globalCacheManager.CommonPresenterDataGlobalCache);

            m_keywordManagerHolder = new KeywordManagerHolder(this);

            m_playlistManager = new PlaylistManager();
            m_errorManager = new ErrorManager();
            m_filterManager = new FilterManager();

            // Without this subscription, keyword renames would not reach the presenter items
            // already in the cache.
            m_keywordManagerHolder.KeywordUpdated += m_keywordManagerHolder_KeywordUpdated;
        }
        #endregion Constructors

        #region IPresenterContext Members

        public CultureInfo UICulture
        {
            get { return m_uiCulture; }
        }

        public CultureInfo Culture
        {
            get { return m_culture; }
        }

        public bool IsWeb
        {
            get { return false; }
        }

        public bool IsEmbedded
        {
            get { return false; }
        }

        public bool IsOutOfBrowser
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the same object as LocationManager, exposed through the Session interface.
        /// </summary>
        public Session.ILocationManager SessionLocationManager
        {
            get { return LocationManager; }
        }

        public Presenter.ILocationManager LocationManager
        {
            get { return m_locationManager; }
        }

        public SearchContext SearchContext
        {
            get { return m_searchContext; }
        }

        public bool DocumentIsTarget
        {
            get { return m_documentIsTarget; }
        }

        public void ResetDocumentIsTarget(bool documentIsTarget)
        {
            m_documentIsTarget = documentIsTarget;
        }

        /// <summary>
        /// Example: after ResetDocumentIsTarget(true), this returns Attributes | Tagging; while the
        /// flag is false, it returns None.
        /// </summary>
        public IFilter.FilterSourceFlags DocumentFilterSourceFlag
        {
            get
            {
                if (DocumentIsTarget)
                {
                    return Library.Base.IFilter.FilterSourceFlags.Attributes | Library.Base.IFilter.FilterSourceFlags.Tagging;
                }
                else
                {
                    return Library.Base.IFilter.FilterSourceFlags.None;
                }
            }
        }

        /// <summary>
        /// Forwards to EditionContextFactory, so both properties return the same value.
        /// </summary>
        public Session.IEditionContextFactory SessionEditionContextFactory
        {
            get { return EditionContextFactory; }
        }
        public Presenter.IEditionContextFactory EditionContextFactory
        {
            get { return null; }
        }

        public ISessionManager SessionManager
        {
            get { return m_sessionManager; }
        }

        public IAccountManager AccountManager
        {
            get { return null; }
        }

        public IUserSubscriptions UserSubscriptions
        {
            get { return null; }
        }

        public IGlobalCacheManager GlobalCacheManager
        {
            get { return m_globalCacheManager; }
        }

        public IPlaylistManager PlaylistManager
        {
            get { return m_playlistManager; }
        }

        public IErrorManager ErrorManager
        {
            get { return m_errorManager; }
        }

        public INavigationManager NavigationManager
        {
            get { return m_navigationManager; }
        }

        public IFilterManager FilterManager
        {
            get { return m_filterManager; }
        }

        public IKeywordManagerHolder KeywordManagerHolder
        {
            get { return m_keywordManagerHolder; }
        }

        public ILibraryDataRetrieverFactory LibraryDataRetrieverFactory
        {
            get { return m_libraryDataRetrieverFactory; }
        }

        public IPresenterItemRetrieverFactory PresenterItemRetrieverFactory
        {
            get { return m_presenterItemRetrieverFactory; }
        }

        public IDataUpdaterFactory DataUpdaterFactory
        {
            get { return m_dataUpdaterFactory; }
        }

        public IServiceHost ServiceHost
        {
            get { throw new NotImplementedException("ServiceHost not implemented"); }
        }

        public Renmevik.Component.Media.IMediaPropertiesRetriever MediaPropertiesRetriever
        {
            get { throw new NotSupportedException("MediaPropertiesRetriever moved to MediaComponent"); }
            set { throw new NotSupportedException("MediaPropertiesRetriever moved to MediaComponent"); }
        }

        public IWebUrlBuilder WebUrlBuilder
        {
            get { throw new NotImplementedException("WebUrlBuilder not implemented"); }
        }

        public IFreezeManager FreezeManager
        {
            get { return m_freezeManager; }
        }

        public IPIHelperInternal PIHelperInternal
        {
            get { return m_piHelperInternal; }
        }

        public IMediaManager MediaManager
        {
            get { return m_mediaManager; }
        }

        /// <summary>
        /// DCP Client Library session
        /// </summary>
        public ILibrarySession LibrarySession
        {
            get { return m_librarySession; }
        }

        #endregion IPresenntContext Members

        #region IInitManager Members

        /// <summary>
        /// Returns true only when every step finishes without an exception and the start reference
        /// is a match, scene or segment. The order of steps matters, because the navigation manager
        /// reads the search context and the match load relies on the location defaults.
        /// </summary>
        public bool Init()
        {
            bool success = false;

            try
            {
                LocationContext locationContext;

                if (m_initContentReference == null)
                {
                    locationContext = new LocationContext(-1L);
                }
                else
                {
                    locationContext = new LocationContext(m_initContentReference.PoolId);
                }

                //Make sure LocationManager is initialized first
                //it must have all default contents;
                LocationManager.Init(locationContext);

                //Initialize SearchContect
                m_searchContext = new SearchContext(new SortingContextFactory().DefaultMatchSorting);

                //Initialize NavigationManager
                NavigationSettings navigationSettings = new NavigationSettings(this, m_initParams.NavigationTreeDefinitionList);

                // Uses SearchContext.NavigationContext, so this line needs the search context
                // assigned just above.
                m_navigationManager = new NavigationManager(SearchContext.NavigationContext, navigationSettings);

                DCPReference initContentReference = m_initContentReference;

                //At least match must be specified
                if (initContentReference == null)
                {
                    // Reports the missing start reference through ErrorManager before returning
                    // false; the type check further down returns false without raising an error.
                    ErrorManager.RaiseError(this, new PresenterDataErrorException(PresenterDataErrorExceptionDetail.PresenterItemNotFound));

                    return false;
                }

                // The root item is placed in the global cache before any match is loaded.
                DCPReference root = new DCPReference(-1L, -1L);

                //Load root pool and associated playlist
                m_globalCacheManager.CommonPresenterDataGlobalCache.FindOrCreatePresenterItem(root);

                //Only a match, a scene or a segment can be loaded.
                success = initContentReference.IsMatch || initContentReference.IsScene || initContentReference.IsSegment;

                // Example: if the reference is a segment, the match that holds it is loaded and
                // the segment itself is passed along as the target. If the reference is none of
                // the three kinds, nothing is loaded and Init returns false.
                if (success)
                {
                    m_globalCacheManager.LoadMatch(initContentReference.MatchOf(), initContentReference);
                }
            }
            catch (Exception e)
            {
                // Any exception thrown by the steps above, including one from the location manager
                // or from the match load, ends here and turns the result into false.
                ReportException(e, "Startup");

                success = false;
            }

            return success;
        }

        /// <summary>
        /// Loads the stored start reference without the match, scene or segment check that Init
        /// performs.
        /// </summary>
        public void LoadInitHostedMatch()
        {
            m_globalCacheManager.LoadMatch(m_initContentReference.MatchOf(), m_initContentReference);
        }

        public void LoadInitEmbeddedMatchOrPlaylistContext()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// ReportException does absolutely nothing...
        /// </summary>
        private void ReportException(Exception ex, string s)
        {
        }

        /// <summary>
        /// references IPresenterFrame.SetUICulture
        /// </summary>
        /// <param name="uiCulture"></param>
        public void SetUICulture(string uiCulture)
        {
            // Keeps the Culture and SupportedUICultures given at construction and changes only the
            // preferred UI culture; the process-wide default thread culture is replaced as well.
            InitUICulture(uiCulture, m_initParams.Culture, m_initParams.SupportedUICultures);
        }

        /// <summary>
        /// Tries the requested culture first, then the application culture, then "en". Names are
        /// matched against the supported list by exact, case-sensitive string comparison. Example:
        /// with supported {"en","de"}, requesting "fr" with application culture "de" gives "de",
        /// and requesting "fr" with "it" gives "en".
        /// </summary>
        private void InitUICulture(string uiCulture, string culture, string[] supportedUICultures)
        {
            try
            {
                //By default, we use presenter language, we only switch to application
                //language if not supported
                string realUICulture = uiCulture;

                // An empty or null request goes straight to "en", without consulting the supported
                // list or the application culture.
                if (string.IsNullOrEmpty(realUICulture))
                {
                    //If owner does not specify UI culture, fall back to "en";
                    realUICulture = "en";
                }
                else if (!supportedUICultures.Contains(realUICulture))
                {
                    //If owner's UI culture is not supported by Presenter, use application's culture
                    realUICulture = culture;

                    if (string.IsNullOrEmpty(realUICulture))
                    {
                        //If culture passed from application is null, fall back to "en";
                        realUICulture = "en";
                    }
                    else if (!supportedUICultures.Contains(realUICulture))
                    {
                        //If application's culture is not supported by presenter, fall back to "en"
                        realUICulture = "en";
                    }
                }

                // An unknown culture name makes the CultureInfo constructor throw, which leads to
                // the "en" fallback in the catch block. A null supportedUICultures with a
                // non-empty request also makes Contains throw and lands there.
                m_uiCulture = new CultureInfo(realUICulture);

                //Make sure exceptions occur on current thread
                CultureInfo.DefaultThreadCurrentCulture = m_uiCulture;

                // The value comes from the calling thread's CurrentCulture, so it matches the
                // resolved UI culture only when that thread has no culture of its own set.
                m_culture = CultureInfo.CurrentCulture;
            }
            catch (Exception e)
            {
                ReportException(e, "Startup culture");

                // The catch block always settles on "en", whatever culture names were requested.
                m_uiCulture = new CultureInfo("en");

                //Make sure exceptions occur on current thread
                CultureInfo.DefaultThreadCurrentCulture = m_uiCulture;

                m_culture = CultureInfo.CurrentCulture;
            }
        }

        /// <summary>
        /// A Keyword has been changed
        /// </summary>
        private void m_keywordManagerHolder_KeywordUpdated(KeywordManagerType keywordManagerType, Keyword oldPrefix, Keyword newPrefix)
        {
            // A GlobalLibrary keyword change rewrites the keyword prefix on Match items; every
            // other keyword manager type rewrites it on Segment items. In both cases the whole
            // cache tree is visited.
            IPresenterItemVisitor visitor;

            if (keywordManagerType == KeywordManagerType.GlobalLibrary)
            {
                visitor = new UpdatePresenterItemKeywordVisitor(PresenterItemTypeEnum.Match, oldPrefix, newPrefix);

                m_globalCacheManager.CommonPresenterDataGlobalCache.VisitTree(visitor);
            }
            else
            {
                visitor = new UpdatePresenterItemKeywordVisitor(PresenterItemTypeEnum.Segment, oldPrefix, newPrefix);

                m_globalCacheManager.CommonPresenterDataGlobalCache.VisitTree(visitor);
            }
        }
        #endregion IInitManager Members
    }
}
