namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// How a sign-out ends the session: the security token is deleted on the server.
    /// </summary>
    public enum LogoutStrategy
    {
        DeleteSecurityToken
    }
}
