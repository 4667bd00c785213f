using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// The keywords that a channel asks of what is published to it, for the match, its scenes
    /// and its segments.
    /// </summary>
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class KeywordTemplatesUploaderInfo
    {
        [DataMember]
        public KeywordTemplateList MatchKeywordTemplates { get; set; }

        [DataMember]
        public KeywordTemplateList SceneKeywordTemplates { get; set; }

        [DataMember]
        public KeywordTemplateList SegmentKeywordTemplate { get; set; }
    }
}
