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
