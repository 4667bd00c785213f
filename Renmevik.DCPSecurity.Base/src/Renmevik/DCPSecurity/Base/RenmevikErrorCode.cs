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
        MediaStreamingInvalidToken = 3,
        /// <summary>The channel has no valid subscription for the request.</summary>
        PaymentRequired = 31
    }
}
