using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Answer of a personal access creation: its status and the member's collection.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class CreatePersonalAccessResult
    {
        [DataMember]
        public CreatePersonalAccessOperationStatusEnum OperationStatus { get; set; }

        [DataMember]
        public long CollectionId { get; set; }
    }
}
