/*
 * Lets the publishing media conversion visitor act only on items whose media exists locally but
 * has no remote copy yet, so media already uploaded is not converted again. Each override first
 * casts the argument to its interface through Guard, then either returns early or defers to the
 * base visit. Media is the exception: it never calls the base visit and may schedule only a
 * thumbnail job. Device track properties are ignored entirely.
 */
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Component.Media;
using System;

namespace Renmevik.Library.Synchronization.RemoteDocumentToUpdate
{
    public class MediaConversionVisitor : Library.Publishing.MediaConversionVisitor
    {
        #region Constructor

        /// <summary>
        /// Passes every argument straight to the base visitor and adds no state of its own.
        /// </summary>
        public MediaConversionVisitor(IMediaConversionManager conversionManager, IMediaManager mediaManager, Guid sessionId) : base(conversionManager, mediaManager, sessionId) { }

        #endregion

        #region Overrides

        public override void VisitAudioComment(AudioComment comment)
        {
            // Guard returns the argument typed as IAudioComment, which is the type that exposes
            // the remote URL checked below.
            var audioComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);

            // Only AudioURL set with AudioURLRemote null reaches the base visit; no local audio,
            // or audio already uploaded, means nothing to convert.
            if ((audioComment.AudioURL == null) || (audioComment.AudioURLRemote != null))
            {
                return;
            }
            else
            {
                base.VisitAudioComment(comment);
            }
        }

        public override void VisitDocument(Document document)
        {
            var d = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);

            // String.IsNullOrEmpty treats an empty thumbnail path the same as a missing one,
            // unlike the plain null checks used for audio and drawing URIs.
            if (String.IsNullOrEmpty(d.Thumbnail) || !String.IsNullOrEmpty(d.ThumbnailRemote))
            {
                return;
            }
            else
            {
                base.VisitDocument(document);
            }
        }

        public override void VisitDrawing(Drawing drawing)
        {
            var drawing2 = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);

            // Same rule as audio: a local image URI with no remote URI yet is the only case passed
            // on.
            if ((drawing2.ImageUri == null) || (drawing2.ImageUriRemote != null))
            {
                return;
            }
            else
            {
                base.VisitDrawing(drawing);
            }
        }

        public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
            var fileDescriptionItem = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);

            // The local download URL is read from the concrete item and the remote one from its
            // IAttachedFile view; both must pass for conversion to run.
            if (String.IsNullOrEmpty(fileDescItem.DownloadURL) || !String.IsNullOrEmpty(fileDescriptionItem.DownloadURLRemote))
            {
                return;
            }
            else
            {
                base.VisitFileDescriptionItem(fileDescItem);
            }
        }

        public override void VisitMedia(Media media)
        {
            var m = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

            if (String.IsNullOrEmpty(m.Thumbnail) || !String.IsNullOrEmpty(m.ThumbnailRemote))
            {
                return;
            }

            // Instead of calling the base visit, only a thumbnail job is scheduled, and only when
            // thumbnail conversion is on and no job exists yet for that thumbnail, so repeat
            // visits do not queue duplicates.
            if (base.ConvertThumbnails && !IsJobScheduledFor(media.Thumbnail))
            {
                var epThumbnail = GetEncodingProfileFor(media.GetType(), MediaType.Thumbnail);
                // With no encoding profile for this media type, no job is created and the
                // thumbnail is left as it is.
                if (epThumbnail != null)
                {
                    var jobThumbnail = CreateJobFor(media.Thumbnail, MediaType.Thumbnail);
                    // The profile is attached after CreateJobFor returns the job.
                    jobThumbnail.EncodingProfile = epThumbnail;
                }
            }
        }

        public override void VisitScene(Scene scene)
        {
            var s = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);

            if (String.IsNullOrEmpty(s.Thumbnail) || !String.IsNullOrEmpty(s.ThumbnailRemote))
            {
                return;
            }
            else
            {
                base.VisitScene(scene);
            }
        }

        public override void VisitSegment(Segment segment)
        {
            var s = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);

            if (String.IsNullOrEmpty(s.Thumbnail) || !String.IsNullOrEmpty(s.ThumbnailRemote))
            {
                return;
            }
            else
            {
                base.VisitSegment(segment);
            }
        }

        /// <summary>
        /// Empty override, so device track properties add no conversion work in this visitor.
        /// </summary>
        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
        }

        #endregion
    }
}
