using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Answer of a share URL query: the address to share and the item's thumbnail, both empty when
    /// the item cannot be shared.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class GetSharedUrlResult
    {
        [DataMember]
        public GetSharedUrlOperationStatusEnum OperationStatus { get; set; }

        [DataMember]
        public string SharedUrl { get; set; }

        [DataMember]
        public string ThumbnailUrl { get; set; }
    }
}
