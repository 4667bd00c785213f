/*
 * Builds the local presenter's retrievers, handing each one the single cache given at
 * construction, so matches, segments, collections and tagging templates share one store. Each call
 * returns a new instance. The favorite retriever is the exception and comes back as null.
 */
using Renmevik.Common;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;

namespace Renmevik.Model.LocalPresenter
{
    internal class PresenterItemRetrieverFactory : IPresenterItemRetrieverFactory
    {
        private ICommonPresenterDataGlobalCache m_presenterDataGlobalCache;

        /// <summary>
        /// Guard rejects a null cache before any retriever can be built.
        /// </summary>
        internal PresenterItemRetrieverFactory(ICommonPresenterDataGlobalCache presenterDataGlobalCache)
        {
            m_presenterDataGlobalCache = Guard.ArgumentNull("presenterDataGlobalCache", presenterDataGlobalCache);
        }

        #region Presenter Item factory

        public IPresenterItemMatchListDataRetriever CreatePresenterItemMatchListDataRetriever()
        {
            return new MatchListDataRetriever(m_presenterDataGlobalCache);
        }

        public IPresenterItemSegmentListDataRetriever CreatePresenterItemSegmentListDataRetriever()
        {
            return new SegmentListDataRetriever(m_presenterDataGlobalCache);
        }

        public IPresenterItemCollectionListDataRetriever CreatePresenterItemCollectionListDataRetriever()
        {
            // The collection retriever needs the concrete PresenterDataGlobalCache; the "as" cast
            // gives null for any other implementation, and that null then goes to the retriever's
            // Guard check.
            return new CollectionListDataRetriever(m_presenterDataGlobalCache as PresenterDataGlobalCache);
        }

        public IPresenterItemTaggingTemplateListDataRetriever CreatePresenterItemTaggingTemplateListDataRetriever()
        {
            return new TaggingTemplateListDataRetriever(m_presenterDataGlobalCache);
        }

        /// <summary>
        /// Callers get null instead of a retriever, so they must test the result before subscribing
        /// to its events.
        /// </summary>
        public IPresenterItemMatchListDataRetriever CreateFavoritePresenterItemMatchDataRetriever()
        {
            // Favorite do not exist in local
            return null;
        }

        #endregion Presenter Item factory
    }
}
