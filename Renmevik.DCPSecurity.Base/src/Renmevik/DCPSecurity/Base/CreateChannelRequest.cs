using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Asks for the user's personal channel, with its first collection.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class CreateChannelRequest
    {
        [DataMember]
        public string ChannelName { get; set; }

        [DataMember]
        public string ChannelDescription { get; set; }

        [DataMember]
        public string DefaultCollectionName { get; set; }

        /// <summary>The country of the channel's audience.</summary>
        [DataMember]
        public string TwoLetterISOCountryCode { get; set; }

        [DataMember]
        public ClientAppInfo ClientAppInfo { get; set; }
    }
}
