namespace Renmevik.Publishing.MediaConversionService
{
    public delegate void ConversionJobFailedHandler(IMediaConversionJob job);
}
