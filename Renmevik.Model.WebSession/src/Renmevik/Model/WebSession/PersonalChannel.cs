using System;
using System.ComponentModel;
using System.Linq;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// The signed-in user's personal channel (UserInfo.PersonalChannelId, -1 for none). At each
    /// sign-in its name and logo are retrieved; a user without one may create it.
    /// </summary>
    public class PersonalChannel : BindableObject, IPersonalChannel
    {
        private readonly ISessionManager m_sessionManager;
        private long m_channelId = -1;
        private string m_channelName;
        private string m_channelLogoUrl;

        public PersonalChannel(ISessionManager sessionManager)
        {
            m_sessionManager = sessionManager;
            m_sessionManager.PropertyChanged += OnSessionManagerPropertyChanged;
            Update();
        }

        public event Action<object, CreateChannelResult> PersonalChannelCreationCompleted;
        public event Action<object, CreateChannelOperationStatusEnum, Exception> PersonalChannelCreationFailed;
        public event Action<object, Exception> ChannelInfoRetrievalFailed;

        public bool HasPersonalChannel
        {
            get { return m_channelId != -1; }
        }

        public long ChannelId
        {
            get { return m_channelId; }
        }

        public string ChannelName
        {
            get { return m_channelName; }
        }

        public string ChannelLogoUrl
        {
            get { return m_channelLogoUrl; }
        }

        public bool CanCreate
        {
            get { return m_sessionManager.IsUserLoggedIn && m_sessionManager.UserInfo != null && !HasPersonalChannel; }
        }

        /// <summary>
        /// Creates the personal channel with its first collection; a status other than Successful
        /// fails it without an exception.
        /// </summary>
        public void Create(CreateChannelRequest request)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.CreatePersonalChannelCompleted += (sender, e) =>
            {
                Exception error = ErrorHelper.GetWCFClientResultException(e);
                if (error != null || e.Result.OperationStatus != CreateChannelOperationStatusEnum.Successful)
                {
                    PersonalChannelCreationFailed?.Invoke(this, e.Result != null ? e.Result.OperationStatus : CreateChannelOperationStatusEnum.FailureUnknown, error);
                    return;
                }
                m_sessionManager.UserInfo.PersonalChannelId = e.Result.ChannelId;
                SetChannel(e.Result.ChannelId, request.ChannelName, null);
                PersonalChannelCreationCompleted?.Invoke(this, e.Result);
            };
            client.CreatePersonalChannelAsync(request, m_sessionManager.SecurityToken);
        }

        private void OnSessionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsProperty(sender, e, "UserInfo") || IsProperty(sender, e, "IsUserLoggedIn"))
            {
                Update();
            }
        }

        /// <summary>
        /// Follows the signed-in user: his personal channel, whose name (from his channel list)
        /// and logo (from its status) are then retrieved.
        /// </summary>
        private void Update()
        {
            UserInfo userInfo = m_sessionManager.IsUserLoggedIn ? m_sessionManager.UserInfo : null;
            long channelId = userInfo != null ? userInfo.PersonalChannelId : -1;
            SetChannel(channelId, null, null);
            if (channelId == -1)
            {
                return;
            }
            string securityToken = m_sessionManager.SecurityToken;
            WebServiceClient client = WebServiceClient.Create();
            client.GetContentPoolShortInfoCompleted += (sender, e) =>
            {
                Exception error = ErrorHelper.GetWCFClientResultException(e);
                if (error != null)
                {
                    ChannelInfoRetrievalFailed?.Invoke(this, error);
                    return;
                }
                var channel = e.Result.FirstOrDefault(c => c.Id == channelId);
                client.GetChannelStatusAsync(channelId, securityToken, channel != null ? channel.Name : null);
            };
            client.GetChannelStatusCompleted += (sender, e) =>
            {
                Exception error = ErrorHelper.GetWCFClientResultException(e);
                if (error != null)
                {
                    ChannelInfoRetrievalFailed?.Invoke(this, error);
                    return;
                }
                if (m_channelId == channelId)
                {
                    SetChannel(channelId, (string)e.UserState, e.Result.ChannelLogoUrl);
                }
            };
            client.GetContentPoolShortInfoAsync(ContentPoolInfoServiceKind.All, 0, int.MaxValue, securityToken);
        }

        private void SetChannel(long channelId, string channelName, string channelLogoUrl)
        {
            m_channelId = channelId;
            m_channelName = channelName;
            m_channelLogoUrl = channelLogoUrl;
            RaisePropertyChanged("HasPersonalChannel");
            RaisePropertyChanged("ChannelId");
            RaisePropertyChanged("ChannelName");
            RaisePropertyChanged("ChannelLogoUrl");
            RaisePropertyChanged("CanCreate");
        }
    }
}
