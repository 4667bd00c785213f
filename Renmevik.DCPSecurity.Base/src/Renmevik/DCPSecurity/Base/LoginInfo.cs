using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Signs in with a user name and a password.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class LoginInfo
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public ClientAppInfo ClientAppInfo { get; set; }
    }
}
