/*
 * Walks a document tree and requests a background download job for each remote media file that has
 * no local copy yet. Every Visit method casts its node through Guard and checks each remote/local
 * pair with the three-argument ShouldCreateJobFor. When a check passes, it asks the base class to
 * create a job. A job that cannot be created is only logged as an error and the walk goes on, so
 * one failed file does not stop the rest. The document node also passes its media folder to the
 * base class through MediaRootDir.
 */
using System;
using Renmevik.Component.ReporterLib;
using Renmevik.Common;
using Renmevik.Library.Publishing;
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Synchronization.LocalDocumentToUpdate
{
    public class MediaDownloadVisitor : MediaDownloadVisitorBase
    {
        public MediaDownloadVisitor(IBackgroundDownloadManager downloadManager, Model.Session.IMediaManager mediaManager, Guid sessionId)
            : base(downloadManager, mediaManager, sessionId)
        {
            // Every instance starts with MediaSet at MediaReferer.Everything, not a narrower
            // subset; the referer for each file is supplied separately with every check below.
            MediaSet = MediaReferer.Everything;
        }

        #region IVisitor Members

        public override void VisitAudioComment(Base.AudioComment comment)
        {
            IAudioComment visitedComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);

            //Do not download remote media if local file already defined

            if (ShouldCreateJobFor(visitedComment.AudioURLRemote, visitedComment.AudioURL, MediaReferer.AudioComment))
            {
                // A null job only produces an error log entry; the visit returns normally, so the
                // caller sees no failure for this audio file.
                if (CreateJobFor(visitedComment.AudioURLRemote) == null)
                {
                    string msg = string.Format("Unable to create download job for audio comment ({0})", visitedComment.AudioURLRemote);
                    LogHelper.LogError(Logger, msg);
                }
            }
        }

        public override void VisitDocument(Base.Document document)
        {
            IDocument visitedDocument = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);

            //Do not download remote media if local file already defined
            if (ShouldCreateJobFor(visitedDocument.ThumbnailRemote, visitedDocument.Thumbnail, MediaReferer.Document))
            {
                if (CreateJobFor(visitedDocument.ThumbnailRemote) == null)
                {
                    string msg = string.Format("Unable to create download job for document thumbnail ({0})", visitedDocument.ThumbnailRemote);
                    LogHelper.LogError(Logger, msg);
                }
            }

            // Assigned after the thumbnail job is requested, and set from the document node
            // whether or not a thumbnail job was created.
            MediaRootDir = document.MediaRootDir;
        }

        public override void VisitDrawing(Base.Drawing drawing)
        {
            IDrawing visitedDrawing = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);

            //Do not download remote media if local file already defined
            if (ShouldCreateJobFor(visitedDrawing.ImageUriRemote, visitedDrawing.ImageUri, MediaReferer.Drawing))
            {
                if (CreateJobFor(visitedDrawing.ImageUriRemote) == null)
                {
                    string msg = string.Format("Unable to create download job for drawing ({0})", visitedDrawing.ImageUriRemote);
                    LogHelper.LogError(Logger, msg);
                }
            }
        }

        public override void VisitFileDescriptionItem(Base.FileDescriptionItem fileDescItem)
        {
            IAttachedFile visitedItem = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);

            //Do not download remote media if local file already defined
            if (ShouldCreateJobFor(visitedItem.DownloadURLRemote, fileDescItem.DownloadURL, MediaReferer.AttachedFile))
            {
                if (CreateJobFor(visitedItem.DownloadURLRemote) == null)
                {
                    string msg = string.Format("Unable to create download job for file attachment ({0})", visitedItem.DownloadURLRemote);
                    LogHelper.LogError(Logger, msg);
                }
            }
        }

        public override void VisitMedia(Base.Media media)
        {
            IMedia visitedMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

            // Video when VideoProperties is set, otherwise Picture. This referer is used for the
            // main file and the preview, while the thumbnail check always uses MediaReferer.Media.
            // For example, a video with all three remote paths set and no local paths yields up to
            // three jobs: one under Media and two under Video.
            MediaReferer mediaType = (media.VideoProperties != null) ? MediaReferer.Video : MediaReferer.Picture;

            //Do not download remote media if local file already defined
            if (ShouldCreateJobFor(visitedMedia.ThumbnailRemote, visitedMedia.Thumbnail, MediaReferer.Media))
            {
                // The three checks in this method are independent, so failing to create the
                // thumbnail job does not keep the main file or preview jobs from being requested.
                if (CreateJobFor(visitedMedia.ThumbnailRemote) == null)
                {
                    string msg = string.Format("Unable to create download job for media thumbnail ({0})", visitedMedia.ThumbnailRemote);
                    LogHelper.LogError(Logger, msg);
                }
            }

            //Do not download remote media if local file already defined
            if (ShouldCreateJobFor(visitedMedia.LocalURLRemote, visitedMedia.LocalURL, mediaType))
            {
                if (CreateJobFor(visitedMedia.LocalURLRemote) == null)
                {
                    string msg = string.Format("Unable to create download job for media local URL ({0})", visitedMedia.LocalURLRemote);
                    LogHelper.LogError(Logger, msg);
                }
            }

            //Do not download remote media if local file already defined
            if (ShouldCreateJobFor(visitedMedia.PreviewPDURLRemote, visitedMedia.PreviewPDURL, mediaType))
            {
                if (CreateJobFor(visitedMedia.PreviewPDURLRemote) == null)
                {
                    string msg = string.Format("Unable to create download job for media preview PD URL ({0})", visitedMedia.PreviewPDURLRemote);
                    LogHelper.LogError(Logger, msg);
                }
            }
        }

        public override void VisitScene(Base.Scene scene)
        {
            IScene visitedScene = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);

            //Do not download remote media if local file already defined
            if (ShouldCreateJobFor(visitedScene.ThumbnailRemote, visitedScene.Thumbnail, MediaReferer.Scene))
            {
                if (CreateJobFor(visitedScene.ThumbnailRemote) == null)
                {
                    string msg = string.Format("Unable to create download job for scene thumbnail ({0})", visitedScene.ThumbnailRemote);
                    LogHelper.LogError(Logger, msg);
                }
            }
        }

        public override void VisitSegment(Base.Segment segment)
        {
            ISegment visitedSegment = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);

            //Do not download remote media if local file already defined
            if (ShouldCreateJobFor(visitedSegment.ThumbnailRemote, visitedSegment.Thumbnail, MediaReferer.Segment))
            {
                if (CreateJobFor(visitedSegment.ThumbnailRemote) == null)
                {
                    string msg = string.Format("Unable to create download job for segment thumbnail ({0})", visitedSegment.ThumbnailRemote);
                    LogHelper.LogError(Logger, msg);
                }
            }
        }

        /// <summary>
        /// Overridden with empty bodies, so visiting these two node kinds adds no download jobs.
        /// </summary>
        public override void VisitDeviceTrackProperty(Base.DeviceTrackProperty dtp)
        {
            
        }

        public override void VisitGraphicDataOverlay(Base.GraphicDataOverlay go)
        {
            
        }

        #endregion

        /// <summary>
        /// Settles two cases locally before delegating to the two-argument overload. For example,
        /// remote "a.jpg" with local "" goes on to the base check, while remote "a.jpg" with local
        /// "b.jpg" returns false at once. Null and empty strings both count as absent on either
        /// side.
        /// </summary>
        protected bool ShouldCreateJobFor(string remotePath, string localPath, MediaReferer referer)
        {
            //No remote path, no job creation
            if (string.IsNullOrEmpty(remotePath))
                return false;

            //Local path already defined ==> no job creation
            if (!string.IsNullOrEmpty(localPath))
                return false;

            return ShouldCreateJobFor(remotePath, referer);
        }

        /// <summary>
        /// Same rule for Uri values, but here only null counts as absent. Which overload runs
        /// depends on the types of the properties each Visit method passes.
        /// </summary>
        protected bool ShouldCreateJobFor(Uri remotePath, Uri localPath, MediaReferer referer)
        {
            //No remote path, no job creation
            if (remotePath == null)
                return false;

            //Local path already defined ==> no job creation
            if (localPath != null)
                return false;

            return ShouldCreateJobFor(remotePath, referer);
        }
    }
}
