using System;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    public class ChannelManager : BindableObject, IChannelManager
    {
        private readonly ISessionManager m_sessionManager;
        private ChannelStatus m_channelStatus;

        public ChannelManager(long channelId, ISessionManager sessionManager)
        {
            ChannelId = channelId;
            m_sessionManager = sessionManager;
            RetrieveChannelStatus();
        }

        public event Action<object, ChannelStatus> ChannelStatusRetrieveCompleted;
        public event Action<object, Exception> ChannelStatusRetrieveFailed;
        public event Action<object, CreateCollectionResult> CollectionCreationCompleted;
        public event Action<object, CreateCollectionOperationStatusEnum, Exception> CollectionCreationFailed;
        public event Action<object, CreatePersonalAccessResult> PersonalAccessCreationCompleted;
        public event Action<object, CreatePersonalAccessOperationStatusEnum, Exception> PersonalAccessCreationFailed;

        public long ChannelId { get; private set; }

        public ChannelStatus ChannelStatus
        {
            get { return m_channelStatus; }
            private set { m_channelStatus = value; RaisePropertyChanged("ChannelStatus"); }
        }

        /// <summary>
        /// Forgets the status and retrieves it again.
        /// </summary>
        public void Reset()
        {
            ChannelStatus = null;
            RetrieveChannelStatus();
        }

        /// <summary>
        /// Creates a collection in the channel; a created collection changes the channel's status,
        /// which is retrieved again.
        /// </summary>
        public void CreateCollection(CreateCollectionRequest request)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.CreateCollectionCompleted += (sender, e) =>
            {
                Exception error = ErrorHelper.GetWCFClientResultException(e);
                if (error == null && e.Result.OperationStatus != CreateCollectionOperationStatusEnum.Successful)
                {
                    error = new InvalidOperationException("The cloud library has refused the collection: " + e.Result.OperationStatus);
                }
                if (error != null)
                {
                    CollectionCreationFailed?.Invoke(this, e.Result != null ? e.Result.OperationStatus : CreateCollectionOperationStatusEnum.FailureUnknown, error);
                    return;
                }
                CollectionCreationCompleted?.Invoke(this, e.Result);
                Reset();
            };
            client.CreateCollectionAsync(request, m_sessionManager.SecurityToken);
        }

        /// <summary>
        /// Gives a member a personal access to the channel: a collection of his own, which changes
        /// the channel's status, retrieved again.
        /// </summary>
        public void CreatePersonalAccess(CreatePersonalAccessRequest request)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.CreatePersonalAccessCompleted += (sender, e) =>
            {
                Exception error = ErrorHelper.GetWCFClientResultException(e);
                if (error != null || e.Result.OperationStatus != CreatePersonalAccessOperationStatusEnum.Successful)
                {
                    PersonalAccessCreationFailed?.Invoke(this, e.Result != null ? e.Result.OperationStatus : CreatePersonalAccessOperationStatusEnum.FailureUnknown, error);
                    return;
                }
                PersonalAccessCreationCompleted?.Invoke(this, e.Result);
                Reset();
            };
            client.CreatePersonalAccessAsync(request, m_sessionManager.SecurityToken);
        }

        private void RetrieveChannelStatus()
        {
            WebServiceClient client = WebServiceClient.Create();
            client.GetChannelStatusCompleted += (sender, e) =>
            {
                Exception error = ErrorHelper.GetWCFClientResultException(e);
                if (error != null)
                {
                    ChannelStatusRetrieveFailed?.Invoke(this, error);
                    return;
                }
                ChannelStatus = e.Result;
                ChannelStatusRetrieveCompleted?.Invoke(this, e.Result);
            };
            client.GetChannelStatusAsync(ChannelId, m_sessionManager.SecurityToken);
        }
    }
}
