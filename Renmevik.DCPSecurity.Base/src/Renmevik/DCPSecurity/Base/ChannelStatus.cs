using System;
using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// State of a channel's subscription: validity, quota, what its owner may do, and where to
    /// manage or upgrade it.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class ChannelStatus
    {
        [DataMember] public ChannelStatusStateEnum State { get; set; }
        [DataMember] public ChannelTypeEnum ChannelType { get; set; }
        [DataMember] public DateTime ExpirationDate { get; set; }
        [DataMember] public long MaximalQuotaInMB { get; set; }
        [DataMember] public long CurrentQuotaInMB { get; set; }
        [DataMember] public bool CanSynchronize { get; set; }
        [DataMember] public bool CanCreateCollection { get; set; }
        [DataMember] public bool CanCreatePersonalAccess { get; set; }
        [DataMember] public bool CanExpandQuota { get; set; }
        [DataMember] public bool CanExtendValidity { get; set; }
        [DataMember] public bool CanExtendFeatures { get; set; }
        [DataMember] public bool CanUseTaggingService { get; set; }
        [DataMember] public CollectionAccessTypeEnum[] AllowedCollectionAccessTypes { get; set; }
        [DataMember] public string ChannelOwnerDisplayName { get; set; }
        [DataMember] public string ChannelOwnerEmail { get; set; }
        [DataMember] public string ChannelLogoUrl { get; set; }
        [DataMember] public string ManageChannelUrl { get; set; }
        [DataMember] public string UpgradeChannelUrl { get; set; }
    }
}
