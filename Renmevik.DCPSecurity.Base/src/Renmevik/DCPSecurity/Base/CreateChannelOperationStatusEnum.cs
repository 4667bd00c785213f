namespace Renmevik.DCPSecurity.Base
{
    public enum CreateChannelOperationStatusEnum
    {
        Successful,
        ChannelAlreadyExists,
        ChannelNameSyntaxInvalid,
        QuotaExceeded,
        FailureUnknown
    }
}
