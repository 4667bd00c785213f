namespace Renmevik.Library.Web
{
    /// <summary>
    /// Builds the permanent links of the cloud library's items; dcp's native half holds one.
    /// </summary>
    public class PermaLinkBuilder
    {
    }
}
