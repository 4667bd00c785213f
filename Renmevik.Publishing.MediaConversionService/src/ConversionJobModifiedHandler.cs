namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// Raised when a job's property changes: State, Progress, DisplayName or Description.
    /// </summary>
    public delegate void ConversionJobModifiedHandler(IMediaConversionJob job, string propertyName);
}
