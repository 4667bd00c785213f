using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// The signed-in user: account, personal channel (-1 if none) and automatic login id.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class UserInfo
    {
        [DataMember]
        public int AccountId { get; set; }

        [DataMember]
        public long PersonalChannelId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string AutomaticLoginId { get; set; }
    }
}
