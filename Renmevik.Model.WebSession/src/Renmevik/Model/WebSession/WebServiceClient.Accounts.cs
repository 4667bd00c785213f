using System;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// The account, channel and sharing operations of the cloud library (see ICloudLibraryService).
    /// </summary>
    public partial class WebServiceClient
    {
        public event EventHandler<AsyncCompletedEventArgs<CreateAccountResult>> CreateAccountCompleted;
        public event EventHandler<AsyncCompletedEventArgs<CreateChannelResult>> CreatePersonalChannelCompleted;
        public event EventHandler<AsyncCompletedEventArgs<CreatePersonalAccessResult>> CreatePersonalAccessCompleted;
        public event EventHandler<AsyncCompletedEventArgs<ContentPoolShortInfo[]>> GetContentPoolShortInfoCompleted;
        public event EventHandler<AsyncCompletedEventArgs<PoolCollectionInfo[]>> GetPoolCollectionInfoCompleted;
        public event EventHandler<AsyncCompletedEventArgs<GetSharedUrlResult>> GetSharedUrlCompleted;
        public event EventHandler<AsyncCompletedEventArgs<KeywordTemplatesUploaderInfo>> GetKeywordTemplateForChannelCompleted;

        public void CreateAccountAsync(CreateAccountRequest request, object userState = null)
        {
            Invoke(s => s.CreateAccount(request), () => CreateAccountCompleted, userState);
        }

        public void CreatePersonalChannelAsync(CreateChannelRequest request, string securityToken, object userState = null)
        {
            Invoke(s => s.CreatePersonalChannel(request, securityToken), () => CreatePersonalChannelCompleted, userState);
        }

        public void CreatePersonalAccessAsync(CreatePersonalAccessRequest request, string securityToken, object userState = null)
        {
            Invoke(s => s.CreatePersonalAccess(request, securityToken), () => CreatePersonalAccessCompleted, userState);
        }

        public void GetContentPoolShortInfoAsync(ContentPoolInfoServiceKind serviceKind, int first, int count, string securityToken, object userState = null)
        {
            Invoke(s => s.GetContentPoolShortInfo(serviceKind, first, count, securityToken), () => GetContentPoolShortInfoCompleted, userState);
        }

        public void GetPoolCollectionInfoAsync(ContentPoolInfoServiceKind serviceKind, long[] rootNodeIds, int first, int count, string securityToken, object userState = null)
        {
            Invoke(s => s.GetPoolCollectionInfo(serviceKind, rootNodeIds, first, count, securityToken), () => GetPoolCollectionInfoCompleted, userState);
        }

        public void GetSharedUrlAsync(string contentReference, string securityToken, object userState = null)
        {
            Invoke(s => s.GetSharedUrl(contentReference, securityToken), () => GetSharedUrlCompleted, userState);
        }

        public void GetKeywordTemplateForChannelAsync(long channelId, string securityToken, object userState = null)
        {
            Invoke(s => s.GetKeywordTemplateForChannel(channelId, securityToken), () => GetKeywordTemplateForChannelCompleted, userState);
        }
    }
}
