using System;

using Renmevik.Component.Media;
using Renmevik.Library.Base;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.Session;

namespace Renmevik.Library.Publishing
{
    public class MediaConversionVisitor : MediaConversionVisitorBase
    {
        public MediaConversionVisitor(IMediaConversionManager conversionManager, IMediaManager mediaManager, Guid sessionId)
            : base(conversionManager, mediaManager, sessionId) { }

        public override void VisitAudioComment(AudioComment comment)
        {
            Uri audioUrl = comment.AudioURL;
            if(audioUrl != null && !audioUrl.IsAbsoluteUri)
                audioUrl = m_mediaManager.GetAbsoluteUri(audioUrl);

            if (!string.IsNullOrEmpty(audioUrl?.OriginalString) && !IsJobScheduledFor(audioUrl))
            {
                IEncodingProfile profile = GetEncodingProfileFor(comment.GetType(), MediaType.AudioType);
                if (profile != null)
                {
                    IMediaConversionJob job = CreateJobFor(audioUrl, MediaType.AudioType);
                    //Note: Make sure to assign the right profile before assigning the source in order to retargeting of the job to be effective
                    job.EncodingProfile = profile;
                    job.DisplayName = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                }
            }
        }               

        public override void VisitDocument(Document document)
        {
            if (!string.IsNullOrEmpty(document.Thumbnail) && ConvertThumbnails && !IsJobScheduledFor(document.Thumbnail))
            {
                IEncodingProfile profile = GetEncodingProfileFor(document.GetType(), MediaType.ImageType);
                if (profile != null)
                {
                    IMediaConversionJob job = CreateJobFor(document.Thumbnail, MediaType.ImageType);
                    //Note: Make sure to assign the right profile before assigning the source in order to retargeting of the job to be effective
                    job.EncodingProfile = profile;
                    job.DisplayName = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                }
            }
        }        

        public override void VisitDrawing(Drawing drawing)
        {
            try
            {
                if ((drawing.ImageUri != null) && ConvertThumbnails && !string.IsNullOrEmpty(drawing.ImageUri.OriginalString) && !IsJobScheduledFor(drawing.ImageUri))
                {
                    IEncodingProfile profile = GetEncodingProfileFor(drawing.GetType(), MediaType.ImageType);
                    if (profile != null)
                    {
                        IMediaConversionJob job = CreateJobFor(drawing.ImageUri, MediaType.ImageType);
                        //Note: Make sure to assign the right profile before assigning the source in order to retargeting of the job to be effective
                        job.EncodingProfile = profile;
                        job.DisplayName = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                        job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
        }

        public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
            //No need for thumbnail generation
            return;
        }

        public override void VisitMedia(Media media)
        {
            if (((media.VideoProperties != null) ? MediaType.VideoType : MediaType.AudioType) == MediaType.VideoType && ConvertVideos)
            {
                if (!string.IsNullOrEmpty(media.LocalURL) && !IsJobScheduledFor(media.LocalURL))
                {
                    IEncodingProfile profile = GetEncodingProfileFor(media.GetType(), MediaType.VideoType);
                    if (profile != null)
                    {
                        IMediaConversionJob job = CreateJobFor(media.LocalURL, MediaType.VideoType);
                        //Note: Make sure to assign the right profile before assigning the source in order to retargeting of the job to be effective
                        job.EncodingProfile = profile;
                        job.DisplayName = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                        job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                    }
                }

                if (!string.IsNullOrEmpty(media.PreviewPDURL) && !IsJobScheduledFor(media.PreviewPDURL))
                {
                    IEncodingProfile profile = GetEncodingProfileFor(media.GetType(), MediaType.VideoType);
                    if (profile != null)
                    {
                        IMediaConversionJob job = CreateJobFor(media.PreviewPDURL, MediaType.VideoType);
                        //Note: Make sure to assign the right profile before assigning the source in order to retargeting of the job to be effective
                        job.EncodingProfile = profile;
                        job.DisplayName = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                        job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                    }
                }
            }

            if (!string.IsNullOrEmpty(media.Thumbnail) && ConvertThumbnails && !IsJobScheduledFor(media.Thumbnail))
            {
                IEncodingProfile profile = GetEncodingProfileFor(media.GetType(), MediaType.ImageType);
                if (profile != null)
                {
                    IMediaConversionJob job = CreateJobFor(media.Thumbnail, MediaType.ImageType);
                    //Note: Make sure to assign the right profile before assigning the source in order to retargeting of the job to be effective
                    job.EncodingProfile = profile;
                    job.DisplayName = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                }
            }
        }                

        public override void VisitScene(Scene scene)
        {
            //No need for thumbnail generation
            return;
        }

        public override void VisitSegment(Segment segment)
        {
            try
            {
                if (!string.IsNullOrEmpty(segment.Thumbnail) && ConvertThumbnails && !IsJobScheduledFor(segment.Thumbnail))
                {
                    IEncodingProfile profile = GetEncodingProfileFor(segment.GetType(), MediaType.ImageType);
                    if (profile != null)
                    {
                        IMediaConversionJob job = CreateJobFor(segment.Thumbnail, MediaType.ImageType);
                        //Note: Make sure to assign the right profile before assigning the source in order to retargeting of the job to be effective
                        job.EncodingProfile = profile;
                        job.DisplayName = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                        job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
            if (!string.IsNullOrEmpty(dtp.Thumbnail) && ConvertThumbnails && !IsJobScheduledFor(dtp.Thumbnail))
            {
                //look up the tree to find the next segment or scene so we can decide what kind of thumbnail needs to be created
                Type setType = typeof(Segment);
                if ((dtp.Parent != null) && (dtp.Parent.Parent != null))
                    setType = dtp.Parent.Parent.GetType();

                IEncodingProfile profile = GetEncodingProfileFor(setType, MediaType.ImageType);
                if (profile != null)
                {
                    IMediaConversionJob job = CreateJobFor(dtp.Thumbnail, MediaType.ImageType);
                    //Note: Make sure to assign the right profile before assigning the source in order to retargeting of the job to be effective
                    job.EncodingProfile = profile;
                    job.DisplayName = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
                }
            }
        }
    }
}
