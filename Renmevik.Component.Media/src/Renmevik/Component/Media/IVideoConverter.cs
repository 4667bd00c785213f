namespace Renmevik.Component.Media
{
    /// <summary>
    /// A media converter that writes video; Accepts tells whether it can convert a document.
    /// </summary>
    public interface IVideoConverter : IMediaConverter
    {
        bool Accepts(IConversionDocument conversionDocument);
    }
}
