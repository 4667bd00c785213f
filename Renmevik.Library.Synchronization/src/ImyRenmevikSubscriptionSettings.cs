using System;

namespace Renmevik.Library.Synchronization
{
    /// <summary>
    /// The subscription's last known state, kept for when the cloud library cannot be asked.
    /// </summary>
    public interface ImyRenmevikSubscriptionSettings
    {
        int AccountId { get; set; }
        long ChannelId { get; set; }
        bool HasSubscription { get; set; }
        bool IsValid { get; set; }
        bool HasExpired { get; set; }
        bool IsQuotaExceeded { get; set; }
        bool CanCreateCollection { get; set; }
        DateTime ExpirationDate { get; set; }
    }
}
