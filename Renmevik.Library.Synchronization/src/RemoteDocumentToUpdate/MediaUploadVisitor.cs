/*
 * Schedules background uploads for local files that a document tree refers to but has not yet
 * sent. Each Visit override casts its node to the matching interface through Guard and checks each
 * local path on it. A job is made only when the local path is set, its remote counterpart is still
 * empty, and the base class reports no job already scheduled for that path. CreateJobFor makes the
 * job, and the visitor then labels it with the path. Job state lives in the base class, so one
 * visitor instance removes duplicate paths across all the nodes it visits.
 */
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

        /// <summary>
        /// Passes every argument straight to the base class; this class keeps no state of its own.
        /// </summary>
        public MediaUploadVisitor(IBackgroundTransferManager transferManager, IMediaManager mediaManager, Guid sessionId) : base(transferManager, mediaManager, sessionId) { }

        #endregion

        #region Overrides

        public override void VisitAudioComment(AudioComment comment)
        {
            var audioComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
            // Audio and drawing paths are Uri values, so only null means no file here, while the
            // string paths below also treat an empty string as absent.
            if (audioComment.AudioURL != null &&
                audioComment.AudioURLRemote == null &&
                !IsJobScheduledFor(audioComment.AudioURL))
            {
                var job = CreateJobFor(audioComment.AudioURL);
                // OriginalString labels the job with the path text as given rather than a
                // normalised form.
                job.Description = audioComment.AudioURL.OriginalString;
            }
        }

        public override void VisitDocument(Document document)
        {
            var d = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);
            // The IsJobScheduledFor check keeps one job per path, so two nodes sharing the same
            // thumbnail string get a single upload.
            if (!String.IsNullOrEmpty(d.Thumbnail) &&
                String.IsNullOrEmpty(d.ThumbnailRemote) &&
                !IsJobScheduledFor(d.Thumbnail))
            {
                var job = CreateJobFor(d.Thumbnail);
                job.Description = d.Thumbnail;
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

            // A non-empty DownloadURL with an empty DownloadURLRemote marks an attachment whose
            // file has not yet been uploaded.
            if (!String.IsNullOrEmpty(fileDescItem2.DownloadURL) &&
                String.IsNullOrEmpty(fileDescItem2.DownloadURLRemote) &&
                !IsJobScheduledFor(fileDescItem2.DownloadURL))
            {
                var job = CreateJobFor(fileDescItem2.DownloadURL);
                job.Description = fileDescItem2.DownloadURL;
            }
        }

        public override void VisitMedia(Media media)
        {
            var m = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

            // The three paths are checked in turn against the shared job state, so if LocalURL
            // holds the same string as Thumbnail, the second block finds a job already scheduled
            // and adds none.
            if (!String.IsNullOrEmpty(m.Thumbnail) &&
                String.IsNullOrEmpty(m.ThumbnailRemote) &&
                !IsJobScheduledFor(m.Thumbnail))
            {
                var job = CreateJobFor(m.Thumbnail);
                job.Description = m.Thumbnail;
            }

            if (!String.IsNullOrEmpty(m.LocalURL) &&
                String.IsNullOrEmpty(m.LocalURLRemote) &&
                !IsJobScheduledFor(m.LocalURL))
            {
                var job = CreateJobFor(m.LocalURL);
                job.Description = m.LocalURL;
            }

            if (!String.IsNullOrEmpty(m.PreviewPDURL) &&
                String.IsNullOrEmpty(m.PreviewPDURLRemote) &&
                !IsJobScheduledFor(m.PreviewPDURL))
            {
                var job = CreateJobFor(media.PreviewPDURL);
                job.Description = m.PreviewPDURL;
            }

        }

        /// <summary>
        /// Scenes and segments each contribute only a thumbnail path.
        /// </summary>
        public override void VisitScene(Scene scene)
        {
            var s = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);

            if (!String.IsNullOrEmpty(s.Thumbnail) &&
                String.IsNullOrEmpty(s.ThumbnailRemote) &&
                !IsJobScheduledFor(s.Thumbnail))
            {
                var job = CreateJobFor(s.Thumbnail);
                job.Description = s.Thumbnail;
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
                    var job = CreateJobFor(s.Thumbnail);
                    job.Description = s.Thumbnail;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// These node kinds have no file path handled here, so visiting them schedules nothing.
        /// </summary>
        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
        }

        public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
        }
        #endregion
    }
}
