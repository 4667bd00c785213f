namespace Renmevik.DCPSecurity.Base
{
    public enum CreatePersonalAccessOperationStatusEnum
    {
        Successful,
        FailureUnknown
    }
}
