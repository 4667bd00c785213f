using System;
using System.ComponentModel;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// A channel of the cloud library: its subscription status (retrieved when the manager is made
    /// and on Reset) and the creation of its collections.
    /// </summary>
    public interface IChannelManager : INotifyPropertyChanged
    {
        long ChannelId { get; }

        /// <summary>Null until retrieved.</summary>
        ChannelStatus ChannelStatus { get; }

        void Reset();
        void CreateCollection(CreateCollectionRequest request);

        event Action<object, ChannelStatus> ChannelStatusRetrieveCompleted;
        event Action<object, Exception> ChannelStatusRetrieveFailed;
        event Action<object, CreateCollectionResult> CollectionCreationCompleted;
        event Action<object, CreateCollectionOperationStatusEnum, Exception> CollectionCreationFailed;
    }
}
