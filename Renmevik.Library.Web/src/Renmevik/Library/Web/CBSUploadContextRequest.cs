using System;
using System.Runtime.Serialization;

namespace Renmevik.Library.Web
{
    /// <summary>
    /// Asks the cloud library for an upload context for the media of a document.
    /// </summary>
    [DataContract(Namespace = WebContract.Namespace)]
    public class CBSUploadContextRequest
    {
        [DataMember]
        public Guid DocumentGuid { get; set; }

        /// <summary>Remote folder wanted; the server validates it.</summary>
        [DataMember]
        public string RootFolder { get; set; }

        /// <summary>True to upload straight to the cloud storage (S3) rather than to a media server.</summary>
        [DataMember]
        public bool DirectUpload { get; set; }
    }
}
