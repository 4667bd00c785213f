using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Answer of an account creation: its status, and the new user's name and automatic login id.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class CreateAccountResult
    {
        [DataMember]
        public CreateAccountOperationStatusEnum OperationStatus { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string AutomaticLoginId { get; set; }
    }
}
