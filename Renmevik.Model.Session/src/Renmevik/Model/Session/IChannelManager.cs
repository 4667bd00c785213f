using System;
using System.ComponentModel;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.Model.Session
{
    /// <summary>
    /// A channel of the cloud library: its subscription status (retrieved when the manager is made
    /// and on Reset), the creation of its collections and of personal accesses to it.
    /// </summary>
    public interface IChannelManager : INotifyPropertyChanged
    {
        long ChannelId { get; }

        /// <summary>Null until retrieved.</summary>
        ChannelStatus ChannelStatus { get; }

        void Reset();
        void CreateCollection(CreateCollectionRequest request);
        void CreatePersonalAccess(CreatePersonalAccessRequest request);

        event Action<object, ChannelStatus> ChannelStatusRetrieveCompleted;
        event Action<object, Exception> ChannelStatusRetrieveFailed;
        event Action<object, CreateCollectionResult> CollectionCreationCompleted;
        event Action<object, CreateCollectionOperationStatusEnum, Exception> CollectionCreationFailed;
        event Action<object, CreatePersonalAccessResult> PersonalAccessCreationCompleted;
        event Action<object, CreatePersonalAccessOperationStatusEnum, Exception> PersonalAccessCreationFailed;
    }
}
