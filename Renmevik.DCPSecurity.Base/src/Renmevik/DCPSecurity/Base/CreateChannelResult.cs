using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class CreateChannelResult
    {
        [DataMember]
        public CreateChannelOperationStatusEnum OperationStatus { get; set; }

        [DataMember]
        public long ChannelId { get; set; }
    }
}
