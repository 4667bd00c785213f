namespace Renmevik.Library.Web
{
    internal static class WebContract
    {
        public const string Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific";
    }
}
