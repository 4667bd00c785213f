namespace Renmevik.DCPSecurity.Base
{
    public enum CreateCollectionOperationStatusEnum
    {
        Successful,
        CollectionAlreadyExists,
        CollectionNameSyntaxInvalid,
        FailureUnknown
    }
}
