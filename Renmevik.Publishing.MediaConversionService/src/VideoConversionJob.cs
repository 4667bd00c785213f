using System;
using Renmevik.Component.Media;
using Renmevik.Library.Base;

namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// Converts a video; once completed, VideoProperties are read from its target.
    /// </summary>
    public class VideoConversionJob : MediaConversionJob, IVideoConversionJob
    {
        public VideoConversionJob(Guid sessionId, IVideoComponentFactory videoComponentFactory)
            : base(sessionId, MediaType.Video, videoComponentFactory)
        {
        }

        public MediaProperties VideoProperties { get; private set; }

        protected override void OnConverted()
        {
            using (IMediaPropertiesRetriever retriever = VideoComponentFactory.CreateMediaPropertiesRetriever())
            {
                VideoProperties = retriever.GetMediaProperties(Target.LocalPath);
            }
        }
    }
}
