/*
 * Downloads a document's remote media for local use as a background transfer job.
 * QueueTransferJobs walks the document with a download visitor, which creates one transfer job
 * under the session id for each selected field that has a remote source, no local value and no job
 * already scheduled. It then subscribes to those jobs. Once every job has run, RemapMediaPaths
 * walks the document again with a remap visitor that writes each downloaded file's local location
 * into the matching local field. Which fields are selected comes from the complement of
 * OfflineDocumentMediaSet.
 */
using System;
using System.IO;

using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Publishing
{
    public class LocalMediaDownloader : DocumentMediaDownloaderBase
    {
        public LocalMediaDownloader(Document document, IMediaManager mediaManager) 
            : base(document, mediaManager) 
        {
        }

        /// <summary>
        /// This set is static and shared. The downloader and LocalMediaRemover both select its
        /// complement, so changing it changes both what is downloaded and what is deleted.
        /// </summary>
        public static MediaReferer OfflineDocumentMediaSet = MediaReferer.AllButVideo;

        /// <summary>
        /// Runs first in DoWorkInternal. The jobs must exist before RegisterToJobsInSession, which
        /// only subscribes to jobs already in the session.
        /// </summary>
        protected override void QueueTransferJobs()
        {
            LogHelper.LogInfo(Logger, "LocalMediaDownloader: queuing transfer jobs");

            // A missing document raises an error here instead of producing an empty session that
            // would complete with nothing downloaded.
            if (m_document == null)
            {
                throw new InvalidOperationException("LocalMediaDownloader: Document has not been initalized");
            }

            LocalMediaDownloadVisitor visitor = new LocalMediaDownloadVisitor(m_backgroundDownloadManager, m_mediaManager, m_transferJobSessionId);
            // Takes the complement of OfflineDocumentMediaSet, so a field is downloaded only if
            // its referer has bits outside AllButVideo.
            visitor.MediaSet = ~OfflineDocumentMediaSet;
            visitor.DestinationFolder = m_document.MediaRootDir;
            visitor.Logger = Logger;
            m_document.Accept(visitor);

            RegisterToJobsInSession(m_transferJobSessionId);
        }

        /// <summary>
        /// Runs after the last job is acknowledged. Any failure is stored in Error, wrapped with
        /// its cause, and then rethrown.
        /// </summary>
        protected override void RemapMediaPaths()
        {
            LogHelper.LogInfo(Logger, "LocalMediaDownloader: remapping media paths");

            try
            {
                LocalMediaDownloadRemapVisitor visitor = new LocalMediaDownloadRemapVisitor(m_backgroundDownloadManager, m_mediaManager, m_transferJobSessionId);
                visitor.Logger = Logger;
                m_document.Accept(visitor);
            }
            catch (Exception ex)
            {
                Error = new Exception("An error occured during the media path remap following the media download", ex);
                throw ex;
            }
        }
        
    }

    /// <summary>
    /// Second pass over the document. For each remote field where Remap yields a local source, the
    /// local field is set to that source and the change is logged. Fields without a result are left
    /// unchanged.
    /// </summary>
    public class LocalMediaDownloadRemapVisitor : DownloadRemapVisitorBase
    {
        public LocalMediaDownloadRemapVisitor(IBackgroundDownloadManager downloadManager, IMediaManager mediaManager, Guid sessionId) 
            : base(downloadManager, mediaManager, sessionId) 
        {
        }

        public override void VisitAudioComment(AudioComment comment)
        {
            var audioComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);

            Uri localSource;
            if (Remap(audioComment.AudioURLRemote, out localSource))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Audio comment {0} --> {1}", audioComment.AudioURLRemote.OriginalString, localSource.OriginalString));
                audioComment.AudioURL = localSource;
            }
        }

        public override void VisitDocument(Document document)
        {
            IDocument documentItem = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);

            string localSource;
            if (Remap(documentItem.ThumbnailRemote, out localSource))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Document thumbnail {0} --> {1}", documentItem.ThumbnailRemote, localSource));
                documentItem.Thumbnail = localSource;
            }
        }

        public override void VisitDrawing(Drawing drawing)
        {
            IDrawing drawingItem = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);

            Uri localSource;
            if (Remap(drawingItem.ImageUriRemote, out localSource))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Drawing {0} --> {1}", drawingItem.ImageUriRemote.OriginalString, localSource.OriginalString));
                drawingItem.ImageUri = localSource;
            }
        }

        public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
            IAttachedFile fileDescItemItem = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);

            string localSource;
            if (Remap(fileDescItemItem.DownloadURLRemote, out localSource))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping File Description Item {0} --> {1}", fileDescItemItem.DownloadURLRemote, localSource));
                fileDescItem.DownloadURL = localSource;
            }
        }

        public override void VisitMedia(Media media)
        {
            IMedia mediaItem = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

            string localSource;
            if (Remap(mediaItem.ThumbnailRemote, out localSource))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Media thumbnail {0} --> {1}", mediaItem.ThumbnailRemote, localSource));
                mediaItem.Thumbnail = localSource;
            }
            if (Remap(mediaItem.LocalURLRemote, out localSource))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Media LocalURL {0} --> {1}", mediaItem.LocalURLRemote, localSource));
                mediaItem.LocalURL = localSource;
            }
            if (Remap(mediaItem.PreviewPDURLRemote, out localSource))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Media PreviewPDURL {0} --> {1}", mediaItem.PreviewPDURLRemote, localSource));            
                mediaItem.PreviewPDURL = localSource;
            }
        }

        public override void VisitScene(Scene scene)
        {
            IScene sceneItem = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);

            string localSource;
            if (Remap(sceneItem.ThumbnailRemote, out localSource))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Scene Thumbnail {0} --> {1}", sceneItem.ThumbnailRemote, localSource));
                sceneItem.Thumbnail = localSource;
            }
        }

        public override void VisitSegment(Segment segment)
        {
            ISegment segmentItem = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);

            string localSource;
            if (Remap(segmentItem.ThumbnailRemote, out localSource))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Scene Thumbnail {0} --> {1}", segmentItem.ThumbnailRemote, localSource));
                segmentItem.Thumbnail = localSource;
            }
        }

        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
        }

        public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
        }
    }

    /// <summary>
    /// First pass over the document: for each selected field it queues a download of the remote
    /// source. A null from CreateJobFor is logged as an error and the walk continues, so one bad
    /// source does not stop the others from being queued.
    /// </summary>
    public class LocalMediaDownloadVisitor : MediaDownloadVisitorBase
    {
        public LocalMediaDownloadVisitor(IBackgroundDownloadManager downloadManager, IMediaManager mediaManager, Guid sessionId) 
            : base(downloadManager, mediaManager, sessionId) 
        {
        }

        public override void VisitAudioComment(AudioComment comment)
        {
            IAudioComment audioComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
            if (ShouldCreateJobFor(audioComment.AudioURL, audioComment.AudioURLRemote, MediaReferer.AudioComment))
            {
                // Create a download job
                if (CreateJobFor(audioComment.AudioURLRemote) == null)
                {
                    string message = string.Format("Unable to create download job for audio comment ({0})", audioComment.AudioURLRemote);
                    LogHelper.LogError(Logger, message);
                }
            }
        }

        public override void VisitDocument(Document document)
        {
            IDocument documentItem = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);
            if (ShouldCreateJobFor(documentItem.Thumbnail, documentItem.ThumbnailRemote, MediaReferer.DocumentThumbnail))
            {
                // Create a download job
                if (CreateJobFor(documentItem.ThumbnailRemote) == null)
                {
                    string message = string.Format("Unable to create download job for document thumbnail ({0})", documentItem.ThumbnailRemote);
                    LogHelper.LogError(Logger, message);
                }
            }
            MediaRootDir = document.MediaRootDir;
        }

        public override void VisitDrawing(Drawing drawing)
        {
            IDrawing drawingItem = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);
            if (ShouldCreateJobFor(drawingItem.ImageUri, drawingItem.ImageUriRemote, MediaReferer.DrawingImage))
            {
                // Create a download job
                if (CreateJobFor(drawingItem.ImageUriRemote) == null)
                {
                    string message = string.Format("Unable to create download job for drawing ({0})", drawingItem.ImageUriRemote);
                    LogHelper.LogError(Logger, message);
                }
            }
        }

        public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
            IAttachedFile fileDescItemItem = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);
            if (ShouldCreateJobFor(fileDescItemItem.DownloadURL, fileDescItemItem.DownloadURLRemote, MediaReferer.FileAttachment))
            {
                // Create a download job
                if (CreateJobFor(fileDescItemItem.DownloadURLRemote) == null)
                {
                    string message = string.Format("Unable to create download job for file description item ({0})", fileDescItemItem.DownloadURLRemote);
                    LogHelper.LogError(Logger, message);
                }
            }
        }

        public override void VisitMedia(Media media)
        {
            IMedia mediaItem = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
            if (ShouldCreateJobFor(mediaItem.Thumbnail, mediaItem.ThumbnailRemote, MediaReferer.MediaThumbnail))
            {
                // Create a download job
                if (CreateJobFor(mediaItem.ThumbnailRemote) == null)
                {
                    string message = string.Format("Unable to create download job for media thumbnail ({0})", mediaItem.ThumbnailRemote);
                    LogHelper.LogError(Logger, message);
                }
            }
            // LocalUrl / PreviewPDUrl will be adjusted according to media setting
            MediaReferer localMediaReferer = (media.VideoProperties != null) ? MediaReferer.Video : MediaReferer.AuxiliaryMedia;
            // LocalURL and PreviewPDURL share one referer: Video when the media has video
            // properties, AuxiliaryMedia otherwise.
            if (ShouldCreateJobFor(mediaItem.LocalURL, mediaItem.LocalURLRemote, localMediaReferer))
            {
                // Create a download job
                if (CreateJobFor(mediaItem.LocalURLRemote) == null)
                {
                    string message = string.Format("Unable to create download job for media local URL ({0})", mediaItem.LocalURLRemote);
                    LogHelper.LogError(Logger, message);
                }
            }
            if (ShouldCreateJobFor(mediaItem.PreviewPDURL, mediaItem.PreviewPDURLRemote, localMediaReferer))
            {
                // Create a download job
                if (CreateJobFor(mediaItem.PreviewPDURLRemote) == null)
                {
                    string message = string.Format("Unable to create download job for media preview PD URL ({0})", mediaItem.PreviewPDURLRemote);
                    LogHelper.LogError(Logger, message);
                }
            }
        }

        public override void VisitScene(Scene scene)
        {
            IScene sceneItem = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);
            if (ShouldCreateJobFor(sceneItem.Thumbnail, sceneItem.ThumbnailRemote, MediaReferer.SceneThumbnail))
            {
                // Create a download job
                if (CreateJobFor(sceneItem.ThumbnailRemote) == null)
                {
                    string message = string.Format("Unable to create download job for scene thumbnail ({0})", sceneItem.ThumbnailRemote);
                    LogHelper.LogError(Logger, message);
                }
            }
        }

        public override void VisitSegment(Segment segment)
        {
            ISegment segmentItem = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);
            if (ShouldCreateJobFor(segmentItem.Thumbnail, segmentItem.ThumbnailRemote, MediaReferer.SegmentThumbnail))
            {
                // Create a download job
                if (CreateJobFor(segmentItem.ThumbnailRemote) == null)
                {
                    string message = string.Format("Unable to create download job for segment thumbnail ({0})", segmentItem.ThumbnailRemote);
                    LogHelper.LogError(Logger, message);
                }
            }
        }

        /// <summary>
        /// These item types carry no media field to download.
        /// </summary>
        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
        }

        public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
        }


        /// <summary>
        /// A field with a local value is never downloaded again. Otherwise it needs its referer in
        /// MediaSet, a non-empty remote source, and no job already scheduled for that source, so
        /// two items pointing to the same remote file yield one job. For example, an empty local
        /// value with a set, selected, unscheduled remote gives true, and the same remote on a
        /// later item gives false.
        /// </summary>
        protected bool ShouldCreateJobFor(string localSource, string remoteSource, MediaReferer referer)
        {
            if (!string.IsNullOrEmpty(localSource))
            {
                return false;
            }

            bool matchReferer = (MediaSet & referer) != 0;
            return matchReferer && !string.IsNullOrEmpty(remoteSource) && !IsJobScheduledFor(remoteSource);
        }

        /// <summary>
        /// A local URI or a missing remote means no job. Otherwise the remote's original string
        /// goes on to the two-argument check with the referer.
        /// </summary>
        protected bool ShouldCreateJobFor(Uri localSource, Uri remoteSource, MediaReferer referer)
        {
            if (localSource != null)
            {
                return false;
            }

            if (remoteSource == null)
            {
                return false;
            }

            return ShouldCreateJobFor(remoteSource.OriginalString, referer);
        }
    }
}
