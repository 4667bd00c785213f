using System.Globalization;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Model.Presenter
{
    /// <summary>
    /// The presenter's services over one library session.
    /// </summary>
    public interface IPresenterContext : ISessionContext
    {
        CultureInfo UICulture { get; }
        CultureInfo Culture { get; }
        bool IsWeb { get; }
        bool IsEmbedded { get; }
        bool IsOutOfBrowser { get; }
        ILocationManager LocationManager { get; }
        SearchContext SearchContext { get; }
        bool DocumentIsTarget { get; }
        IFilter.FilterSourceFlags DocumentFilterSourceFlag { get; }
        IEditionContextFactory EditionContextFactory { get; }
        IUserSubscriptions UserSubscriptions { get; }
        IGlobalCacheManager GlobalCacheManager { get; }
        IPlaylistManager PlaylistManager { get; }
        IErrorManager ErrorManager { get; }
        INavigationManager NavigationManager { get; }
        IFilterManager FilterManager { get; }
        IKeywordManagerHolder KeywordManagerHolder { get; }
        IPresenterItemRetrieverFactory PresenterItemRetrieverFactory { get; }
        IDataUpdaterFactory DataUpdaterFactory { get; }
        IFreezeManager FreezeManager { get; }
        IPIHelperInternal PIHelperInternal { get; }
    }

    /// <summary>
    /// What the program gives the presenter when it starts.
    /// </summary>
    public class InitParams
    {
        public string UICulture { get; set; }
        public string Culture { get; set; }
        public string[] SupportedUICultures { get; set; }
        public NavigationTreeDefinitionList NavigationTreeDefinitionList { get; set; }
    }

    /// <summary>
    /// The current place of the presenter in the library.
    /// </summary>
    public interface ILocationManager : Session.ILocationManager
    {
        void Init(LocationContext locationContext);
    }

    public interface IEditionContextFactory : Session.IEditionContextFactory
    {
    }

    /// <summary>
    /// Who edits, for the updaters that need it.
    /// </summary>
    public class EditionContext
    {
    }

    public interface IUserSubscriptions
    {
    }

    public interface IServiceHost
    {
    }

    public interface IWebUrlBuilder
    {
    }
}
