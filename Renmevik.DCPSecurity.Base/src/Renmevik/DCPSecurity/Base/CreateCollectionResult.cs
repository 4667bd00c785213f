using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class CreateCollectionResult
    {
        [DataMember]
        public CreateCollectionOperationStatusEnum OperationStatus { get; set; }

        [DataMember]
        public long CollectionId { get; set; }
    }
}
