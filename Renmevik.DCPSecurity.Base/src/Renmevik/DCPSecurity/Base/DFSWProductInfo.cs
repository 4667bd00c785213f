namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// The software product (name, version, edition) that signs in to the cloud library; dcp's native half holds one.
    /// </summary>
    public class DFSWProductInfo
    {
    }
}
