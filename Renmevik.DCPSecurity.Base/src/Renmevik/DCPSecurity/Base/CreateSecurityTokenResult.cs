using System;
using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Answer of a sign-in: its status (as int), the security token and the signed-in user.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class CreateSecurityTokenResult
    {
        [DataMember]
        public int OperationStatus { get; set; }

        public CreateSecurityTokenOperationStatusEnum OperationStatusFromInt
        {
            get { return (CreateSecurityTokenOperationStatusEnum)OperationStatus; }
        }

        [DataMember]
        public Guid SecurityToken { get; set; }

        [DataMember]
        public UserInfo UserInfo { get; set; }
    }
}
