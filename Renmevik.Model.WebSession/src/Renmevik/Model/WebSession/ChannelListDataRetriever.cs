using System;
using Renmevik.Common;
using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// Lists the channels of the signed-in user.
    /// </summary>
    public class ChannelListDataRetriever : IChannelListDataRetriever
    {
        public event ChannelListRetrievedHandler ChannelListRetrieved;
        public event DataAccessorErrorHandler ChannelListError;

        public void RetrieveChannelList(ContentPoolInfoServiceKind serviceKind, ISessionManager sessionManager, long firstItemIndex, long lastItemIndex)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.GetContentPoolShortInfoCompleted += (sender, e) =>
            {
                Exception error = ErrorHelper.GetWCFClientResultException(e);
                if (error != null)
                {
                    ChannelListError?.Invoke(error);
                    return;
                }
                ChannelListRetrieved?.Invoke(e.Result);
            };
            client.GetContentPoolShortInfoAsync(serviceKind, (int)System.Math.Min(firstItemIndex, int.MaxValue), LibraryDataRetrieverFactory.Count(firstItemIndex, lastItemIndex), sessionManager.SecurityToken);
        }
    }
}
