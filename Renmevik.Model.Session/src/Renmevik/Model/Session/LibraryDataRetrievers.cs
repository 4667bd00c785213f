using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Model.Session
{
    public delegate void DataAccessorErrorHandler(Exception exception);
    public delegate void FilterListRetrievedHandler(IEnumerator<FilteringKeywordTyped> filterList);
    public delegate void PlaylistContextLoadedHandler();
    public delegate void ChannelListRetrievedHandler(IEnumerable<ContentPoolShortInfo> channelList);
    public delegate void CollectionListRetrievedHandler(IEnumerable<PoolCollectionInfo> collectionList);
    public delegate void ShareUrlRetrievedHandler(DCPReference contentReference, GetSharedUrlResult result);
    public delegate void ShareUrlRetrievalErrorHandler(Exception exception, DCPReference contentReference);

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

    /// <summary>
    /// Lists the channels that the user may upload a kind of content to, items first to last.
    /// </summary>
    public interface IChannelListDataRetriever
    {
        void RetrieveChannelList(ContentPoolInfoServiceKind serviceKind, ISessionManager sessionManager, long firstItemIndex, long lastItemIndex);
        event ChannelListRetrievedHandler ChannelListRetrieved;
        event DataAccessorErrorHandler ChannelListError;
    }

    /// <summary>
    /// Lists the collections of one or several channels, items first to last.
    /// </summary>
    public interface ICollectionListDataRetriever
    {
        void RetrieveCollection(ContentPoolInfoServiceKind serviceKind, ISessionManager sessionManager, long channelId, long firstItemIndex, long lastItemIndex);
        void RetrieveCollection(ContentPoolInfoServiceKind serviceKind, ISessionManager sessionManager, long[] channelIds, long firstItemIndex, long lastItemIndex);
        event CollectionListRetrievedHandler CollectionListRetrieved;
        event DataAccessorErrorHandler CollectionListError;
    }

    /// <summary>
    /// Asks the address under which an item of the cloud library is shared.
    /// </summary>
    public interface IShareUrlDataRetriever
    {
        void RetrieveShareUrl(ISessionManager sessionManager, DCPReference contentReference);
        event ShareUrlRetrievedHandler ShareUrlRetrieved;
        event ShareUrlRetrievalErrorHandler ShareUrlRetrievalError;
    }

    /// <summary>
    /// Reads the keywords that a channel asks of what is published to it.
    /// </summary>
    public interface IChannelKeywordTemplateDataRetriever
    {
        Task<KeywordTemplatesUploaderInfo> RetrieveKeywordTemplateAsync(long channelId, ISessionManager sessionManager);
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
