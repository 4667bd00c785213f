using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Detail of a fault of the cloud library (a RenmevikErrorCode as int).
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class RenmevikLibraryServiceFault
    {
        [DataMember]
        public int ErrorCode { get; set; }
    }
}
