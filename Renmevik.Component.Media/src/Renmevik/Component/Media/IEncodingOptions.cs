namespace Renmevik.Component.Media
{
    /// <summary>
    /// Extra options of an export.
    /// </summary>
    public interface IEncodingOptions
    {
    }
}
