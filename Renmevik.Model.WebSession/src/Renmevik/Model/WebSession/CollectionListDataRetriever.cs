using System;
using Renmevik.Common;
using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// Lists the collections of the user's channels.
    /// </summary>
    public class CollectionListDataRetriever : ICollectionListDataRetriever
    {
        public event CollectionListRetrievedHandler CollectionListRetrieved;
        public event DataAccessorErrorHandler CollectionListError;

        public void RetrieveCollection(ContentPoolInfoServiceKind serviceKind, ISessionManager sessionManager, long channelId, long firstItemIndex, long lastItemIndex)
        {
            RetrieveCollection(serviceKind, sessionManager, new[] { channelId }, firstItemIndex, lastItemIndex);
        }

        public void RetrieveCollection(ContentPoolInfoServiceKind serviceKind, ISessionManager sessionManager, long[] channelIds, long firstItemIndex, long lastItemIndex)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.GetPoolCollectionInfoCompleted += (sender, e) =>
            {
                Exception error = ErrorHelper.GetWCFClientResultException(e);
                if (error != null)
                {
                    CollectionListError?.Invoke(error);
                    return;
                }
                CollectionListRetrieved?.Invoke(e.Result);
            };
            client.GetPoolCollectionInfoAsync(serviceKind, channelIds, (int)System.Math.Min(firstItemIndex, int.MaxValue), LibraryDataRetrieverFactory.Count(firstItemIndex, lastItemIndex), sessionManager.SecurityToken);
        }
    }
}
