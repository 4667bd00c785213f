using System;
using System.Collections.Generic;

namespace Renmevik.Model.Session
{
    public delegate void DataAccessorErrorHandler(Exception exception);
    public delegate void FilterListRetrievedHandler(IEnumerator<FilteringKeywordTyped> filterList);
    public delegate void PlaylistContextLoadedHandler();

    /// <summary>
    /// Creates the objects that read a library's meta data (its structure and keywords).
    /// </summary>
    public interface ILibraryDataRetrieverFactory
    {
        INavigationGroupListDataRetriever CreateNavigationGroupListDataRetriever();
        IFilterListDataRetriever CreateFilterListDataRetriever();
        IChannelListDataRetriever CreateChannelListDataRetriever();
        ICollectionListDataRetriever CreateCollectionListDataRetriever();
        IShareUrlDataRetriever CreateShareUrlDataRetriever();
        IChannelKeywordTemplateDataRetriever CreateChannelKeywordTemplateDataRetriever();
    }

    public interface INavigationGroupListDataRetriever
    {
    }

    public interface IFilterListDataRetriever
    {
        void RetrieveFilterList(ISessionManager sessionManager, LocationContext locationContext, NavigationPath navigationPath, bool documentIsTarget);
        event FilterListRetrievedHandler FilterListRetrieved;
        event DataAccessorErrorHandler FilterListRetrieveError;
    }

    public interface IChannelListDataRetriever
    {
    }

    public interface ICollectionListDataRetriever
    {
    }

    public interface IShareUrlDataRetriever
    {
    }

    public interface IChannelKeywordTemplateDataRetriever
    {
    }

    /// <summary>
    /// A path in the navigation tree of a library.
    /// </summary>
    public class NavigationPath
    {
    }

    /// <summary>
    /// A keyword offered as a filter, with its kind.
    /// </summary>
    public class FilteringKeywordTyped
    {
    }

    /// <summary>
    /// The playlists of a library.
    /// </summary>
    public interface IPlaylistManager
    {
        bool HasPlaylists { get; }
        PlaylistList PlaylistList { get; }
        void LoadPlaylistContext();
        event PlaylistContextLoadedHandler PlaylistContextLoaded;
    }

    public class PlaylistList
    {
    }
}
