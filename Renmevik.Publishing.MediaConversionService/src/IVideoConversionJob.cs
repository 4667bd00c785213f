using Renmevik.Library.Base;

namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// A video conversion job; once completed, VideoProperties are those of its target.
    /// </summary>
    public interface IVideoConversionJob : IMediaConversionJob
    {
        MediaProperties VideoProperties { get; }
    }
}
