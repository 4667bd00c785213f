using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// A collection of a channel (pool) as the cloud library lists it.
    /// </summary>
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class PoolCollectionInfo
    {
        [DataMember]
        public long CollectionId { get; set; }

        [DataMember]
        public string CollectionName { get; set; }

        [DataMember]
        public long PoolId { get; set; }
    }
}
