using System;
using System.Runtime.Serialization;

namespace Renmevik.Library.Web
{
    /// <summary>
    /// Upload context given by the cloud library: for a direct upload the bucket, its region
    /// (MediaServerAddress) and temporary credentials; for a media server upload its address, the
    /// session token and the key that encodes the messages.
    /// </summary>
    [DataContract(Namespace = WebContract.Namespace)]
    public class CBSUploadContextAck
    {
        [DataMember]
        public string ValidatedRootFolder { get; set; }

        [DataMember]
        public string MediaServerAddress { get; set; }

        [DataMember]
        public Guid SessionSecurityToken { get; set; }

        [DataMember]
        public byte[] SymetricEncryptionKey { get; set; }

        [DataMember]
        public string AWSBucket { get; set; }

        [DataMember]
        public CBSAWSCredentials AWSCredentials { get; set; }
    }
}
