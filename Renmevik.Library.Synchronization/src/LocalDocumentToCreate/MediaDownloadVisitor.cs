/*
 * Walks a downloaded document tree and starts a background download for each remote media address
 * that needs one. Each visit method takes a node's remote address, asks the base
 * ShouldCreateJobFor whether a job is wanted for that address and its MediaReferer kind, and if so
 * calls CreateJobFor. A null result from CreateJobFor is logged as an error and the visit carries
 * on, so one failed job does not stop the others. VisitDocument also copies the document's
 * MediaRootDir into the visitor. DeviceTrackProperty and GraphicDataOverlay nodes start no
 * downloads.
 */
using System;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;

namespace Renmevik.Library.Synchronization.LocalDocumentToCreate
{
    /// <summary>
    /// Starts the downloads whose results DownloadRemapVisitor later writes into the document's
    /// local properties.
    /// </summary>
    public class MediaDownloadVisitor : MediaDownloadVisitorBase
    {
        #region Constructors
        /// <summary>
        /// The download manager, media manager and session id go to the base class, which creates
        /// the jobs.
        /// </summary>
        public MediaDownloadVisitor(IBackgroundDownloadManager downloadManager, IMediaManager mediaManager, Guid sessionId) :
            base(downloadManager, mediaManager, sessionId)
        {
        }
        #endregion
        #region IDCPVisitor

        /// <summary>
        /// Visiting this AudioComment
        /// </summary>
        /// <param name="comment"></param>
        public override void VisitAudioComment(AudioComment comment)
        {
            IAudioComment iComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
            // The MediaReferer value tells ShouldCreateJobFor which kind of media reference the
            // address is.
            if (ShouldCreateJobFor(iComment.AudioURLRemote, MediaReferer.AudioCommentAudioURL) == true)
            {
                // A null job means the download could not be started; this is logged but not
                // thrown.
                if (this.CreateJobFor(iComment.AudioURLRemote) == null)
                {
                    string message = String.Format("Unable to create download job for audio comment ({0})", iComment.AudioURLRemote);
                    LogHelper.LogError(this.Logger, message);
                }
            }
        }

        /// <summary>
        /// Visiting this Document
        /// </summary>
        /// <param name="document"></param>
        public override void VisitDocument(Document document)
        {
            IDocument doc = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);

            // The document thumbnail job is handled before MediaRootDir is assigned below.
            if (ShouldCreateJobFor(doc.ThumbnailRemote, MediaReferer.DocumentThumbnail) == true)
            {
                if (this.CreateJobFor(doc.ThumbnailRemote) == null)
                {
                    string message = String.Format("Unable to create download job for document thumbnail ({0})", doc.ThumbnailRemote);
                    LogHelper.LogError(this.Logger, message);
                }
            }

            // Copies the document's media root directory into the visitor's MediaRootDir.
            this.MediaRootDir = document.MediaRootDir;
        }

        /// <summary>
        /// Visiting this Drawing
        /// </summary>
        /// <param name="drawing"></param>
        public override void VisitDrawing(Drawing drawing)
        {
            IDrawing iDrawing = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);
            // Drawings are checked under the DrawingImage kind.
            if (ShouldCreateJobFor(iDrawing.ImageUriRemote, MediaReferer.DrawingImage) == true)
            {
                if (this.CreateJobFor(iDrawing.ImageUriRemote) == null)
                {
                    string message = String.Format("Unable to create download job for drawing ({0})", iDrawing.ImageUriRemote);
                    LogHelper.LogError(this.Logger, message);
                }
            }
        }

        /// <summary>
        /// Visiting this FileDescriptionItem
        /// </summary>
        /// <param name="fileDescItem"></param>
        public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
            IAttachedFile item = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);
            // Attached files are checked under the FileDescriptionItemDownloadURL kind.
            if (ShouldCreateJobFor(item.DownloadURLRemote, MediaReferer.FileDescriptionItemDownloadURL) == true)
            {
                if (this.CreateJobFor(item.DownloadURLRemote) == null)
                {
                    string message = String.Format("Unable to create download job for file description item ({0})", item.DownloadURLRemote);
                    LogHelper.LogError(this.Logger, message);
                }
            }
        }

        /// <summary>
        /// Visiting this media
        /// </summary>
        /// <param name="media"></param>
        public override void VisitMedia(Media media)
        {
            IMedia iMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
            // The thumbnail, local URL and preview URL are checked independently, so a failure on
            // one does not skip the others.
            if (ShouldCreateJobFor(iMedia.ThumbnailRemote, MediaReferer.MediaThumbnail) == true)
            {
                if (this.CreateJobFor(iMedia.ThumbnailRemote) == null)
                {
                    string message = String.Format("Unable to create download job for media thumbnail ({0})", iMedia.ThumbnailRemote);
                    LogHelper.LogError(this.Logger, message);
                }
            }

            // Media with VideoProperties are treated as video, all others as audio. Example: a
            // media whose VideoProperties is null sends both LocalURLRemote and PreviewPDURLRemote
            // under AudioMediaLocalURL.
            MediaReferer mediaRef = (iMedia.VideoProperties != null)? MediaReferer.VideoMediaLocalURL : MediaReferer.AudioMediaLocalURL;
            if (ShouldCreateJobFor(iMedia.LocalURLRemote, mediaRef) == true)
            {
                if (this.CreateJobFor(iMedia.LocalURLRemote) == null)
                {
                    string message = String.Format("Unable to create download job for media local URL ({0})", iMedia.LocalURLRemote);
                    LogHelper.LogError(this.Logger, message);
                }
            }

            // The preview address is checked with the same video or audio kind chosen for the
            // local URL.
            if (ShouldCreateJobFor(iMedia.PreviewPDURLRemote, mediaRef) == true)
            {
                if (this.CreateJobFor(iMedia.PreviewPDURLRemote) == null)
                {
                    string message = String.Format("Unable to create download job for media preview PD URL ({0})", iMedia.PreviewPDURLRemote);
                    LogHelper.LogError(this.Logger, message);
                }
            }

        }

        /// <summary>
        /// Visiting this scene
        /// </summary>
        /// <param name="scene"></param>
        public override void VisitScene(Scene scene)
        {
            IScene iScene = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);
            // Scene thumbnails are checked under the SceneThumbnail kind.
            if (ShouldCreateJobFor(iScene.ThumbnailRemote, MediaReferer.SceneThumbnail) == true)
            {
                if (this.CreateJobFor(iScene.ThumbnailRemote) == null)
                {
                    string message = String.Format("Unable to create download job for scene thumbnail ({0})", iScene.ThumbnailRemote);
                    LogHelper.LogError(this.Logger, message);
                }
            }
        }

        /// <summary>
        /// Visiting this segment
        /// </summary>
        /// <param name="segment"></param>
        public override void VisitSegment(Segment segment)
        {
            ISegment iseg = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);
            // Segment thumbnails are checked under the SegmentThumbnail kind; a failed job is
            // logged like the others.
            if (ShouldCreateJobFor(iseg.ThumbnailRemote, MediaReferer.SegmentThumbnail) == true)
            {
                if (this.CreateJobFor(iseg.ThumbnailRemote) == null)
                {
                    string message = String.Format("Unable to create download job for segment thumbnail ({0})", iseg.ThumbnailRemote);
                    LogHelper.LogError(this.Logger, message);
                }
            }
        }

        /// <summary>
        /// Visiting this DeviceTrackProperty
        /// </summary>
        /// <param name="dtp"></param>
        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
        }

        /// <summary>
        /// Visiting this GraphicDataOverlay
        /// </summary>
        /// <param name="go"></param>
        public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
        }

        #endregion
    }
}
