using System.Collections.Generic;
using Renmevik.Component.Media;

namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// The jobs of one session, with their overall progress.
    /// </summary>
    public interface IConversionJobSession : IList<IMediaConversionJob>
    {
        MediaProgress SessionProgress { get; }
    }
}
