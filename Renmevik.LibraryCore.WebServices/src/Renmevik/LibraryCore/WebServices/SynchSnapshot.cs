using System;
using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// The documents (ItemType 0) or the collections (ItemType 1) of a channel as the cloud library
    /// holds them at SynchUTCTSRemote, the server's time of the snapshot.
    /// </summary>
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class SynchSnapshot
    {
        public const int DocumentItemType = 0;
        public const int CollectionItemType = 1;

        [DataMember]
        public int ItemType { get; set; }

        [DataMember]
        public DateTimeOffset SynchUTCTSRemote { get; set; }

        [DataMember]
        public SynchItemInfo[] Items { get; set; }
    }

    /// <summary>
    /// One item of a snapshot: its cloud id, when it last changed (UTC) and, for a document, the
    /// cloud ids of the collections that hold it.
    /// </summary>
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class SynchItemInfo
    {
        [DataMember]
        public long RemoteDBId { get; set; }

        [DataMember]
        public DateTime ModifiedDate { get; set; }

        [DataMember]
        public long[] CollectionIds { get; set; }
    }
}
