namespace Renmevik.DCPSecurity.Base
{
    public enum CreateSecurityTokenOperationStatusEnum
    {
        Successful = 0,
        InvalidCredentials = 1,
        InvalidAutomaticLoginId = 2
    }
}
