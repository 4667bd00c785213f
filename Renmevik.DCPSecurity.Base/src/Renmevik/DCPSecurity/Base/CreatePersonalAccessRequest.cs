using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Asks for a personal access to a channel: a collection of its own for a named member.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class CreatePersonalAccessRequest
    {
        [DataMember]
        public long ChannelId { get; set; }

        [DataMember]
        public string MemberEmail { get; set; }

        [DataMember]
        public string MemberFullName { get; set; }

        [DataMember]
        public string MemberKeywords { get; set; }
    }
}
