using System;
using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// The cloud library's retrievers of the user's channels, their collections, shared addresses
    /// and keyword templates. The cloud library's own navigation and filters are not browsed here.
    /// </summary>
    public class LibraryDataRetrieverFactory : ILibraryDataRetrieverFactory
    {
        public INavigationGroupListDataRetriever CreateNavigationGroupListDataRetriever()
        {
            throw new NotSupportedException("The cloud library's navigation is not browsed here.");
        }

        public IFilterListDataRetriever CreateFilterListDataRetriever()
        {
            throw new NotSupportedException("The cloud library's filters are not browsed here.");
        }

        public IChannelListDataRetriever CreateChannelListDataRetriever()
        {
            return new ChannelListDataRetriever();
        }

        public ICollectionListDataRetriever CreateCollectionListDataRetriever()
        {
            return new CollectionListDataRetriever();
        }

        public IShareUrlDataRetriever CreateShareUrlDataRetriever()
        {
            return new ShareUrlDataRetriever();
        }

        public IChannelKeywordTemplateDataRetriever CreateChannelKeywordTemplateDataRetriever()
        {
            return new ChannelKeywordTemplateDataRetriever();
        }

        /// <summary>
        /// The count of items first to last, as the service takes it.
        /// </summary>
        internal static int Count(long firstItemIndex, long lastItemIndex)
        {
            return (int)System.Math.Min(int.MaxValue, System.Math.Max(0, lastItemIndex - firstItemIndex + 1));
        }
    }
}
