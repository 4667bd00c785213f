namespace Renmevik.DCPSecurity.Base
{
    public enum GetSharedUrlOperationStatusEnum
    {
        OperationStatusSuccessful,
        OperationStatusInvalidSessionSecurityToken,
        OperationStatusContentNotFound
    }
}
