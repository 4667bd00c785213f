using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// What a channel tells the uploader: its storage bucket, encoding profiles and thumbnail sizes.
    /// </summary>
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class UploaderSettings
    {
        [DataMember]
        public string AWSBucketName { get; set; }

        [DataMember]
        public EncodingProfiles EncodingProfiles { get; set; }

        [DataMember]
        public ThumbnailSettings ThumbnailSettings { get; set; }
    }
}
