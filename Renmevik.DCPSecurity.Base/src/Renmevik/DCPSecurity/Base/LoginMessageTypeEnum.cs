namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// What a browser based sign-in page is asked to show.
    /// </summary>
    public enum LoginMessageTypeEnum
    {
        Login
    }
}
