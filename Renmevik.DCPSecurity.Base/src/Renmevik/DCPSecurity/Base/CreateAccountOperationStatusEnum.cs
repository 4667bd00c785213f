namespace Renmevik.DCPSecurity.Base
{
    public enum CreateAccountOperationStatusEnum
    {
        Successful,
        UserNameAlreadyExists,
        UserNameSyntaxInvalid,
        EmailAlreadyExists,
        EmailSyntaxInvalid,
        PasswordSyntaxInvalid,
        QuotaExceeded,
        FailureUnknown
    }
}
