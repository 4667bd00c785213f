using System.Threading.Tasks;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// Reads the keyword templates of a channel.
    /// </summary>
    public class ChannelKeywordTemplateDataRetriever : IChannelKeywordTemplateDataRetriever
    {
        public Task<KeywordTemplatesUploaderInfo> RetrieveKeywordTemplateAsync(long channelId, ISessionManager sessionManager)
        {
            var completion = new TaskCompletionSource<KeywordTemplatesUploaderInfo>();
            WebServiceClient client = WebServiceClient.Create();
            client.GetKeywordTemplateForChannelCompleted += (sender, e) =>
            {
                if (e.Error != null)
                {
                    completion.SetException(ErrorHelper.GetWCFClientResultException(e));
                    return;
                }
                completion.SetResult(e.Result);
            };
            client.GetKeywordTemplateForChannelAsync(channelId, sessionManager.SecurityToken);
            return completion.Task;
        }
    }
}
