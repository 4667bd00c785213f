using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// Encoding profiles of a channel, each as the XML content of the profile.
    /// </summary>
    [CollectionDataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class EncodingProfiles : Dictionary<EncodeProfileEnum, byte[]>
    {
    }
}
