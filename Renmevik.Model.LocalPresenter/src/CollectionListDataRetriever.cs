/*
 * Fetches every collection from the local library through the TxManager singleton, merges the
 * result into the shared presenter cache and passes the cache's list to
 * ManageablePresenterItemCollectionListRetrieved with the caller's query token. The work runs on
 * the calling thread.
 */
using Renmevik.Common;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;

namespace Renmevik.Model.LocalPresenter
{
    internal class CollectionListDataRetriever : IPresenterItemCollectionListDataRetriever
    {


        /// <summary>
        /// Concrete cache type, because UpdateOrCreatePresenterItemCollectionList is called on it.
        /// </summary>
        private PresenterDataGlobalCache m_presenterDataGlobalCache;

        internal CollectionListDataRetriever(PresenterDataGlobalCache presenterDataGlobalCache)
        {
            m_presenterDataGlobalCache = Guard.ArgumentNull("presenterDataGlobalCache", presenterDataGlobalCache);
        }


        public event PresenterItemCollectionListRetrievedHandler ManageablePresenterItemCollectionListRetrieved;

        public event DataAccessorErrorHandler PresenterItemCollectionListDataRetrieverError;

        public void RetrieveManageablePresenterItemCollectionList(ISessionManager sessionManager,
            Renmevik.Model.Presenter.ILocationManager locationManager, QueryToken queryToken)
        {            
            // A session is started before GetAllCollection on every call.
            TxManager.Instance.StartSession();

            var resultCollection = TxManager.Instance.GetAllCollection();

            // Update and Get matches from cache
            if (this.ManageablePresenterItemCollectionListRetrieved != null)
            {
                // Subscribers get the list returned by the cache, not resultCollection itself.
                this.ManageablePresenterItemCollectionListRetrieved(
                    m_presenterDataGlobalCache.UpdateOrCreatePresenterItemCollectionList(resultCollection), queryToken);
            }
        }
    }
}
