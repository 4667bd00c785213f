/*
 * Queues upload jobs for the local files that document elements point to. Each Visit method reads
 * the element's file references and skips empty ones and those that a job in the session already
 * covers. It then asks the base class to create a transfer job. Because the duplicate check looks
 * at every job already in the session, a file shared by several elements, such as one thumbnail
 * used twice, is queued once. Every job gets the media-upload job name and a description holding
 * the reference as the element stores it, which may still be relative.
 */
using System;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Common;

namespace Renmevik.Library.Publishing
{
    /// <inheritdoc/>
    public class MediaUploadVisitor: MediaUploadVisitorBase
    {

        /// <summary>
        /// Passes the transfer manager, media manager and session id straight to the base class, so
        /// every job this visitor creates lands in that one session.
        /// </summary>
        public MediaUploadVisitor(IBackgroundTransferManager transferManager, IMediaManager mediaManager, Guid sessionId) : base(transferManager, mediaManager, sessionId)
        {
        }


        /// <inheritdoc/>
        public override void VisitAudioComment(AudioComment comment)
        {
            // The audio URL may be relative. Both the duplicate check and job creation resolve it
            // through the media manager, while the description keeps the unresolved
            // OriginalString.
            Uri source = comment.AudioURL;

            if (source != null && IsJobScheduledFor(source) == false)
            {
                IBackgroundTransferJob transferJob = CreateJobFor(source);

                transferJob.Name = Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIAUPLOAD;
                transferJob.Description = source.OriginalString;
            }
        }

        /// <inheritdoc/>
        public override void VisitDocument(Document document)
        {
            // A null or empty thumbnail means the document has no thumbnail file to send, so
            // nothing is queued for it.
            if (string.IsNullOrEmpty(document.Thumbnail) == false && IsJobScheduledFor(document.Thumbnail) == false)
            {
                IBackgroundTransferJob transferJob = CreateJobFor(document.Thumbnail);

                transferJob.Name = Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIAUPLOAD;
                transferJob.Description = document.Thumbnail;
            }
        }
        /// <inheritdoc/>
        public override void VisitDrawing(Drawing drawing)
        {
            try
            {
                // A null image URI queues nothing; otherwise the URI is resolved and checked the
                // same way as the audio comment URL.
                if (drawing.ImageUri != null && IsJobScheduledFor(drawing.ImageUri) == false)
                {
                    IBackgroundTransferJob transferJob = CreateJobFor(drawing.ImageUri);

                    transferJob.Name = Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIAUPLOAD;
                    transferJob.Description = drawing.ImageUri.OriginalString;
                }
            }
            catch (Exception onErr)
            {
                // When using repository with temporary folder the image path might not exist anymore
                throw onErr;
            }
        }

        /// <inheritdoc/>
        public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
            // The download URL is handled as a file path: if it is not rooted, it is expanded
            // through the media manager both before comparing and before the job's Uri is built.
            if (string.IsNullOrEmpty(fileDescItem.DownloadURL) == false && IsJobScheduledFor(fileDescItem.DownloadURL) == false)
            {
                IBackgroundTransferJob transferJob = CreateJobFor(fileDescItem.DownloadURL);

                transferJob.Name = Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIAUPLOAD;
                transferJob.Description = fileDescItem.DownloadURL;
            }
        }

        /// <inheritdoc/>
        public override void VisitMedia(Media media)
        {
            // A media element can queue up to three jobs here: thumbnail, local file and preview,
            // each checked on its own. A media whose three references are all set and not yet
            // scheduled yields three jobs.
            if (string.IsNullOrEmpty(media.Thumbnail) == false && IsJobScheduledFor(media.Thumbnail) == false)
            {
                IBackgroundTransferJob transferJob = CreateJobFor(media.Thumbnail);

                transferJob.Name = Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIAUPLOAD;
                transferJob.Description = media.Thumbnail;
            }

            // Have to compare URIs without appending Uri root 
            if (string.IsNullOrEmpty(media.LocalURL) == false && IsJobScheduledFor(media.LocalURL) == false)
            {
                IBackgroundTransferJob transferJob = CreateJobFor(media.LocalURL);

                transferJob.Name = Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIAUPLOAD;
                transferJob.Description = media.LocalURL;
            }

            // The preview is queued only when set; an empty preview path leaves the media with
            // just its thumbnail and local file jobs.
            if (string.IsNullOrEmpty(media.PreviewPDURL) == false && IsJobScheduledFor(media.PreviewPDURL) == false)
            {
                IBackgroundTransferJob transferJob = CreateJobFor(media.PreviewPDURL);

                transferJob.Name = Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIAUPLOAD;
                transferJob.Description = media.PreviewPDURL;
            }
        }

        /// <inheritdoc/>
        public override void VisitScene(Scene scene)
        {
            // Scenes contribute only their thumbnail file.
            if (string.IsNullOrEmpty(scene.Thumbnail) == false && IsJobScheduledFor(scene.Thumbnail) == false)
            {
                IBackgroundTransferJob transferJob = CreateJobFor(scene.Thumbnail);

                transferJob.Name = Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIAUPLOAD;
                transferJob.Description = scene.Thumbnail;
            }
        }

        /// <inheritdoc/>
        public override void VisitSegment(Segment segment)
        {
            try
            {
                // Segments also contribute only their thumbnail, checked for emptiness and
                // duplicates like the other string references.
                if (string.IsNullOrEmpty(segment.Thumbnail) == false && IsJobScheduledFor(segment.Thumbnail) == false)
                {
                    IBackgroundTransferJob transferJob = CreateJobFor(segment.Thumbnail);

                    transferJob.Name = Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIAUPLOAD;
                    transferJob.Description = segment.Thumbnail;
                }
            }
            catch (Exception onErr)
            {
                // When using repository with temporary folder the image path might not exist anymore
                throw onErr;
            }
        }

        /// <summary>
        /// No file reference is read from device track properties, so no job is queued for them.
        /// </summary>
        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
         
        }

        /// <summary>
        /// Graphic overlays likewise queue no upload.
        /// </summary>
        public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
            
        }
    }

}
