using System;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// Asks the cloud library the address under which an item is shared.
    /// </summary>
    public class ShareUrlDataRetriever : IShareUrlDataRetriever
    {
        public event ShareUrlRetrievedHandler ShareUrlRetrieved;
        public event ShareUrlRetrievalErrorHandler ShareUrlRetrievalError;

        public void RetrieveShareUrl(ISessionManager sessionManager, DCPReference contentReference)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.GetSharedUrlCompleted += (sender, e) =>
            {
                Exception error = ErrorHelper.GetWCFClientResultException(e);
                if (error != null)
                {
                    ShareUrlRetrievalError?.Invoke(error, contentReference);
                    return;
                }
                ShareUrlRetrieved?.Invoke(contentReference, e.Result);
            };
            client.GetSharedUrlAsync(contentReference.ToString(), sessionManager.SecurityToken);
        }
    }
}
