using System.Runtime.Serialization;

namespace Renmevik.Library.Web
{
    /// <summary>
    /// Temporary credentials for the cloud storage; the session token is null for plain keys.
    /// </summary>
    [DataContract(Namespace = WebContract.Namespace)]
    public class CBSAWSCredentials
    {
        [DataMember]
        public string AWSAccessKeyId { get; set; }

        [DataMember]
        public string AWSSecretAccessKey { get; set; }

        [DataMember]
        public string AWSSessionToken { get; set; }
    }
}
