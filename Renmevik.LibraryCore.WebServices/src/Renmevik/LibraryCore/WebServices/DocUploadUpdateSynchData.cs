using System;
using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// The cloud library's answer to a document sent to it: the id and the modified date (UTC) of
    /// its copy there.
    /// </summary>
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class DocUploadUpdateSynchData
    {
        [DataMember]
        public long RemoteDBId { get; set; }

        [DataMember]
        public DateTime ModifiedDate { get; set; }
    }
}
