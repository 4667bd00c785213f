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

        /// <summary>The signed-in user's name, null without a user.</summary>
        public string UserName
        {
            get { return UserInfo != null ? UserInfo.UserName : null; }
        }

        /// <summary>The signed-in user's automatic login id, null without a user.</summary>
        public string AutomaticLoginId
        {
            get { return UserInfo != null ? UserInfo.AutomaticLoginId : null; }
        }
    }
}
