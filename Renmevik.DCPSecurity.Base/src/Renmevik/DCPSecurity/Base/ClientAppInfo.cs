using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Identifies the client application to the cloud library.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class ClientAppInfo
    {
    }
}
