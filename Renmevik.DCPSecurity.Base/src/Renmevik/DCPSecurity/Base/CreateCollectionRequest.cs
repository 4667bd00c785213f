using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Asks for a new collection in a channel.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class CreateCollectionRequest
    {
        [DataMember]
        public long ChannelId { get; set; }

        [DataMember]
        public string CollectionName { get; set; }

        [DataMember]
        public string CollectionDescription { get; set; }

        [DataMember]
        public CollectionAccessTypeEnum CollectionAccessType { get; set; }

        [DataMember]
        public bool IsCommentable { get; set; }
    }
}
