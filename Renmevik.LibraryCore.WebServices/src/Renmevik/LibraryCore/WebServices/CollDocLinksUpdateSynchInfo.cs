using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// The links between documents and collections that the cloud library must delete and create,
    /// each as a document's cloud id to the cloud ids of its collections.
    /// </summary>
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class CollDocLinksUpdateSynchInfo
    {
        [DataMember]
        public Dictionary<long, List<long>> LinksToDelete { get; set; }

        [DataMember]
        public Dictionary<long, List<long>> LinksToCreate { get; set; }

        [DataMember]
        public DateTime LastSynchTSRemoteUtc { get; set; }

        public void SetLinks(Dictionary<long, List<long>> linksToDelete, Dictionary<long, List<long>> linksToCreate)
        {
            LinksToDelete = linksToDelete;
            LinksToCreate = linksToCreate;
        }

        public bool IsEmpty()
        {
            return (LinksToDelete == null || LinksToDelete.Values.All(l => l.Count == 0))
                && (LinksToCreate == null || LinksToCreate.Values.All(l => l.Count == 0));
        }
    }
}
