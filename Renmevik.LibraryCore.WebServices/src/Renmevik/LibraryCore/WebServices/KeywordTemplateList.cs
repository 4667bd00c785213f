using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class KeywordTemplateList
    {
        [DataMember]
        public KeywordTemplate[] KeywordTemplates { get; set; }
    }
}
