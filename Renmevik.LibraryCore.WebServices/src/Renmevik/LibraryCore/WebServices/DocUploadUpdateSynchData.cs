using System;
using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// The cloud library's answer to a document sent to it: the id, the modified date (UTC) and the
    /// media folder of its copy there, with the address its files are read at.
    /// </summary>
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class DocUploadUpdateSynchData
    {
        [DataMember]
        public long RemoteDBId { get; set; }

        [DataMember]
        public DateTime ModifiedDate { get; set; }

        [DataMember]
        public string MediaRootDir { get; set; }

        [DataMember]
        public string MediaRootDirUrl { get; set; }
    }
}
