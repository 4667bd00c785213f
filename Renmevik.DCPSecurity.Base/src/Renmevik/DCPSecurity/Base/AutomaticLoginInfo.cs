using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Signs in without a password, with the id the cloud library gave to the user.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class AutomaticLoginInfo
    {
        [DataMember]
        public string AutomaticLoginId { get; set; }

        [DataMember]
        public ClientAppInfo ClientAppInfo { get; set; }
    }
}
