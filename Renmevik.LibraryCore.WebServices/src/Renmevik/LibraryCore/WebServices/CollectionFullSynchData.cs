using System;
using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// A collection of the cloud library as a synchronisation reads it.
    /// </summary>
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class CollectionFullSynchData
    {
        [DataMember]
        public long RemoteDBId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public DateTime CreationDate { get; set; }

        [DataMember]
        public DateTime ModifiedDate { get; set; }
    }
}
