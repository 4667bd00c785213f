using System;
using System.ComponentModel;
using Renmevik.Component.ReporterLib;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.Library.Synchronization
{
    /// <summary>
    /// The user's subscription to the cloud library (the personal channel's status), which decides
    /// whether the library may be synchronised; its last known state is kept in Settings for offline use.
    /// </summary>
    public interface ImyRenmevikSubscription : INotifyPropertyChanged
    {
        IComponentLogger Logger { get; set; }
        ImyRenmevikSubscriptionSettings Settings { get; set; }
        int AccountId { get; set; }
        long ChannelId { get; }
        bool IsConnectedTo { get; }
        bool HasSubscription { get; }
        ChannelStatus ChannelStatus { get; }
        bool IsValid { get; }
        Exception ChannelStatusError { get; }
        bool HasExpired { get; }
        DateTime ExpirationDate { get; }
        bool IsQuotaExceeded { get; }
        bool CanCreateCollection { get; }

        void RefreshSubscriptionStatus();
    }
}
