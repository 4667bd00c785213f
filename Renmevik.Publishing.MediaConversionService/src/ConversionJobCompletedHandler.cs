namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// Raised when a job ends, completed or cancelled.
    /// </summary>
    public delegate void ConversionJobCompletedHandler(IMediaConversionJob job);
}
