using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Asks for a new account of the cloud library.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class CreateAccountRequest
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public CreateAccountOptionalInfo OptionalAccountInfo { get; set; }

        [DataMember]
        public ClientAppInfo ClientAppInfo { get; set; }
    }
}
