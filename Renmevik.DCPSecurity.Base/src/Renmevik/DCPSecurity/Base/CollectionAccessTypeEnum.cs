namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// Who may see a collection. Public is another name of PublicAccess.
    /// </summary>
    public enum CollectionAccessTypeEnum
    {
        PrivateAccess,
        LimitedAccess,
        PublicAccess,
        Public = PublicAccess
    }
}
