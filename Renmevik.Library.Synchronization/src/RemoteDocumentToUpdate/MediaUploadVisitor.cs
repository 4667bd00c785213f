using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;
using System;

namespace Renmevik.Library.Synchronization.RemoteDocumentToUpdate
{
    public class MediaUploadVisitor : Synchronization.MediaUploadVisitorBase
    {
        #region Constructors

        public MediaUploadVisitor(IBackgroundTransferManager transferManager, IMediaManager mediaManager, Guid sessionId) : base(transferManager, mediaManager, sessionId) { }

        #endregion

        #region Overrides

        public override void VisitAudioComment(AudioComment comment)
        {
            var audioComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
            if (audioComment.AudioURL != null &&
                audioComment.AudioURLRemote == null &&
                !IsJobScheduledFor(audioComment.AudioURL))
            {
                var other = CreateJobFor(audioComment.AudioURL);
                other.Description = audioComment.AudioURL.OriginalString;
            }
        }

        public override void VisitDocument(Document document)
        {
            var d = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);
            if (!String.IsNullOrEmpty(d.Thumbnail) &&
                String.IsNullOrEmpty(d.ThumbnailRemote) &&
                !IsJobScheduledFor(d.Thumbnail))
            {
                var other = CreateJobFor(d.Thumbnail);
                other.Description = d.Thumbnail;
            }
        }

        public override void VisitDrawing(Drawing drawing)
        {
            var d = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);
            try
            {
                if (d.ImageUri != null &&
                    d.ImageUriRemote == null &&
                    !IsJobScheduledFor(d.ImageUri))
                {
                    var job = CreateJobFor(d.ImageUri);
                    job.Description = d.ImageUri.OriginalString;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
            var fileDescItem2 = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);

            if (!String.IsNullOrEmpty(fileDescItem2.DownloadURL) &&
                String.IsNullOrEmpty(fileDescItem2.DownloadURLRemote) &&
                !IsJobScheduledFor(fileDescItem2.DownloadURL))
            {
                var other = CreateJobFor(fileDescItem2.DownloadURL);
                other.Description = fileDescItem2.DownloadURL;
            }
        }

        public override void VisitMedia(Media media)
        {
            var m = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

            if (!String.IsNullOrEmpty(m.Thumbnail) &&
                String.IsNullOrEmpty(m.ThumbnailRemote) &&
                !IsJobScheduledFor(m.Thumbnail))
            {
                var other = CreateJobFor(m.Thumbnail);
                other.Description = m.Thumbnail;
            }

            if (!String.IsNullOrEmpty(m.LocalURL) &&
                String.IsNullOrEmpty(m.LocalURLRemote) &&
                !IsJobScheduledFor(m.LocalURL))
            {
                var other = CreateJobFor(m.LocalURL);
                other.Description = m.LocalURL;
            }

            if (!String.IsNullOrEmpty(m.PreviewPDURL) &&
                String.IsNullOrEmpty(m.PreviewPDURLRemote) &&
                !IsJobScheduledFor(m.PreviewPDURL))
            {
                var other = CreateJobFor(media.PreviewPDURL);
                other.Description = m.PreviewPDURL;
            }

        }

        public override void VisitScene(Scene scene)
        {
            var s = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);

            if (!String.IsNullOrEmpty(s.Thumbnail) &&
                String.IsNullOrEmpty(s.ThumbnailRemote) &&
                !IsJobScheduledFor(s.Thumbnail))
            {
                var other = CreateJobFor(s.Thumbnail);
                other.Description = s.Thumbnail;
            }
        }

        public override void VisitSegment(Segment segment)
        {
            var s = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);

            try
            {
                if (!String.IsNullOrEmpty(s.Thumbnail) &&
                    String.IsNullOrEmpty(s.ThumbnailRemote) &&
                    !IsJobScheduledFor(s.Thumbnail))
                {
                    var other = CreateJobFor(s.Thumbnail);
                    other.Description = s.Thumbnail;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
        }

        public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
        }
        #endregion
    }
}
