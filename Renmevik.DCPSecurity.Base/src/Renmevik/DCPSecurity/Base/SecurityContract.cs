namespace Renmevik.DCPSecurity.Base
{
    internal static class SecurityContract
    {
        public const string Namespace = "http://www.renmevik.com/2008/04/SecurityWebServices";
    }
}
