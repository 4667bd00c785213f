namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Error codes that the cloud library puts in a RenmevikLibraryServiceFault.
    /// </summary>
    public enum RenmevikErrorCode
    {
        Unknown = 0,
        TokenInvalid = 1,
        DCPInvalidToken = 2,
        MediaStreamingInvalidToken = 3
    }
}
