using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Signs in with an account of another identity provider.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class ExternalLoginInfo
    {
        [DataMember]
        public ClientAppInfo ClientAppInfo { get; set; }
    }
}
