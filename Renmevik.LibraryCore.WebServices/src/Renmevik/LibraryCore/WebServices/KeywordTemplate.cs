using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// A keyword asked by a channel: its category, whose value the publisher gives; a mandatory
    /// one must be given.
    /// </summary>
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class KeywordTemplate
    {
        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public bool IsMandatory { get; set; }
    }
}
