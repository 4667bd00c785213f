/*
 * Downloads a library document's body and, if asked, its media files as a background publishing
 * job. DocumentDownloader gathers its inputs through the constructor or its property setters. Once
 * all of them are present, it books a body downloader and, optionally, a media downloader as
 * subcontractors, and marks the last one as end of chain. The media stage walks the document with
 * MediaDownloadVisitor to queue transfer jobs in a transfer session, and RemapMediaPaths walks it
 * again with DownloadRemapVisitor, rewriting each reference whose string exactly equals a job's
 * source to that job's target path. Paths are made relative through the media manager.
 */
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;
using System;

namespace Renmevik.Library.Publishing
{
    /// <summary>
    /// Top-level job. It is Ready only while the source, document, media manager, session manager
    /// with a non-empty security token, and a non-empty media folder are all set; otherwise it is
    /// Idle and holds no subcontractors.
    /// </summary>
    public class DocumentDownloader : PublishingJobContractor, IDocumentDownloader, IPublishingJob
    {
        private Library.Base.Document m_document;
        private Library.Base.DCPReference m_source;
        /// <summary>
        /// The booked body stage, kept so its SourceUrl can be copied out before it is released.
        /// </summary>
        private DocumentBodyDownloader m_bodyDownloader;
        private ISessionManager m_sessionManager;
        private IMediaManager m_mediaManager;
        /// <summary>
        /// Must be non-empty for the job to become Ready; it is passed to the media stage as its
        /// destination folder.
        /// </summary>
        private string m_mediaFolder;

        /// <summary>
        /// Chains to the parameterless constructor, which runs TryPrepare once with every field
        /// null and leaves the job Idle. MediaFolder is not a parameter here, so the job stays Idle
        /// after this constructor until MediaFolder is set.
        /// </summary>
        public DocumentDownloader(Library.Base.DCPReference srcReference,
            Library.Base.Document document,
            IMediaManager mediaManager,
            ISessionManager sessionManager)
            : this()
        {
            m_document = document;
            m_mediaManager = mediaManager;
            m_source = srcReference;
            m_sessionManager = sessionManager;

            TryPrepare();
        }

        public DocumentDownloader()
        {
            m_document = null;
            m_source = null;
            m_sessionManager = null;
            m_mediaManager = null;
            // Set before TryPrepare because BookSubContractors reads it. Its own setter does not
            // call TryPrepare, so changing it alone does not rebook the chain until another
            // property is set.
            DownloadMedia = true;

            TryPrepare();
        }

        // IDocumentDownloader interface

        public Library.Base.DCPReference Source
        {
            get { return m_source; }
            set
            {
                // Inputs are frozen while the job is alive. Each setter then calls TryPrepare, so
                // State always reflects the current set of inputs.
                if (IsAlive)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State.ToString());

                m_source = value;
                TryPrepare();
            }
        }

        public Library.Base.Document Document
        {
            get { return m_document; }
            set
            {
                if (IsAlive)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State.ToString());

                m_document = value;
                TryPrepare();
            }
        }

        public ISessionManager SessionManager
        {
            get { return m_sessionManager; }
            set
            {
                if (IsAlive)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State.ToString());

                m_sessionManager = value;
                TryPrepare();
            }
        }

        /// <summary>
        /// Write-only: there is no getter, and the stored manager is used only when booking
        /// subcontractors.
        /// </summary>
        public IMediaManager MediaManager
        {
            set
            {
                if (IsAlive)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State.ToString());

                m_mediaManager = value;
                TryPrepare();
            }
        }

        public string MediaFolder
        {
            get { return m_mediaFolder; }
            set
            {
                if (IsAlive)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State.ToString());

                m_mediaFolder = value;
                TryPrepare();
            }
        }

        /// <summary>
        /// Filled only in ReleaseSubContractors, from the body stage being released, so it stays
        /// null until a booked chain is released.
        /// </summary>
        public string SourceUrl
        {
            get;
            protected set;
        }

        /// <summary>
        /// Decides whether a media stage is booked after the body stage; it defaults to true.
        /// </summary>
        public bool DownloadMedia
        {
            get;
            set;
        }

        /// <summary>
        /// Re-evaluates readiness after any input change. It clears Error first, so a stale failure
        /// does not survive a reconfiguration. Example: every input set but SecurityToken empty
        /// means State is Idle and no subcontractors are held.
        /// </summary>
        protected void TryPrepare()
        {
            if (IsAlive)
                throw new InvalidOperationException();

            Error = null;
            if (m_source != null &&
                m_document != null &&
                m_mediaManager != null &&
                m_sessionManager != null &&
                (!string.IsNullOrEmpty(m_sessionManager.SecurityToken)) &&
                !string.IsNullOrEmpty(m_mediaFolder))
            {
                // BookSubContractors releases the previous chain first, so calling TryPrepare from
                // every setter replaces subcontractors rather than adding more.
                BookSubContractors();
                State = BackgroundWorkerState.Ready;
            }
            else
            {
                // Idle is set before the release, so the job never reports Ready without a booked
                // chain.
                State = BackgroundWorkerState.Idle;
                ReleaseSubContractors();
            }
        }

        /// <summary>
        /// Builds the chain with the body stage first and the media stage second. Both share this
        /// job's Logger and media manager.
        /// </summary>
        protected override void BookSubContractors()
        {
            ReleaseSubContractors();

            // The body stage gets the same source, document, session and media manager that
            // TryPrepare checked.
            m_bodyDownloader = new DocumentBodyDownloader(m_source, m_document, m_sessionManager, m_mediaManager);
            m_bodyDownloader.Logger = Logger;
            // WorkLoad values are 1 for the body and 15 for media.
            m_bodyDownloader.WorkLoad = 1;
            AddSubContractor(m_bodyDownloader);

            // Only the last stage in the chain gets IsEndOfChain: the media stage when media is
            // downloaded, otherwise the body stage. The media stage's Clear depends on this flag
            // when deciding whether to delete files.
            if (DownloadMedia)
            {
                var downloader = new DocumentMediaDownloader(m_document, m_mediaManager);
                downloader.Logger = Logger;
                downloader.IsEndOfChain = true;
                // Read at booking time; because the MediaFolder setter calls TryPrepare, the value
                // here is current.
                downloader.DestinationFolder = MediaFolder;
                downloader.WorkLoad = 15;
                AddSubContractor(downloader);
            }
            else
                m_bodyDownloader.IsEndOfChain = true;
        }

        /// <summary>
        /// Copies SourceUrl before base.ReleaseSubContractors drops the body stage. When nothing is
        /// booked, SourceUrl keeps its previous value.
        /// </summary>
        protected override void ReleaseSubContractors()
        {
            if (m_bodyDownloader != null)
                SourceUrl = m_bodyDownloader.SourceUrl;

            base.ReleaseSubContractors();
            m_bodyDownloader = null;
        }
    }

    /// <summary>
    /// Media stage for downloads. It queues jobs through MediaDownloadVisitor and rewrites
    /// references through DownloadRemapVisitor, and both use this contractor's transfer session id.
    /// </summary>
    class DocumentMediaDownloader : DocumentMediaDownloaderBase
    {
        public DocumentMediaDownloader(Library.Base.Document document, IMediaManager mediaManager)
            : base(document, mediaManager)
        {
        }

        /// <summary>
        /// The visitor creates jobs directly in the shared download manager under this session's
        /// id. RegisterToJobsInSession is called after the visit, so every job the walk queued is
        /// already in the session.
        /// </summary>
        protected override void QueueTransferJobs()
        {
            var visitor = new MediaDownloadVisitor(
                m_backgroundDownloadManager,
                m_mediaManager,
                this.m_transferJobSessionId);

            visitor.DestinationFolder = DestinationFolder;
            visitor.Logger = Logger;

            // The visitor's methods are invoked for the document's elements; each reference that
            // passes the filters becomes one transfer job.
            m_document.Accept(visitor);

            RegisterToJobsInSession(this.m_transferJobSessionId);
        }

        /// <summary>
        /// Rewrites the document's references to the downloaded files. It uses the same session id
        /// as QueueTransferJobs, so it can only match jobs queued by that walk.
        /// </summary>
        protected override void RemapMediaPaths()
        {
            try
            {
                var visitor = new DownloadRemapVisitor(
                    m_backgroundDownloadManager,
                    m_mediaManager,
                    this.m_transferJobSessionId);

                visitor.Logger = Logger;
                m_document.Accept(visitor);
            }
            catch (Exception e)
            {
                // Error holds a wrapping exception with the cause as inner exception, and the
                // cause is then rethrown to the caller.
                Error = new Exception("An error occured during the media path remap following the media download", e);
                throw e;
            }
        }
    }

    /// <summary>
    /// Shared base for media transfer stages. It always uses the BackgroundDownloadManager
    /// singleton and starts in Ready, unlike DocumentDownloader, which needs its inputs first.
    /// </summary>
    public abstract class DocumentMediaDownloaderBase : BackgroundTransferJobContractor
    {
        protected Library.Base.Document m_document;
        protected IBackgroundDownloadManager m_backgroundDownloadManager;
        protected Model.Session.IMediaManager m_mediaManager;

        public DocumentMediaDownloaderBase(Library.Base.Document document, Model.Session.IMediaManager mediaManager)
            : base(BackgroundDownloadManager.Instance)
        {
            m_document = document;
            m_mediaManager = mediaManager;
            this.m_backgroundDownloadManager = BackgroundDownloadManager.Instance;
            this.State = BackgroundWorkerState.Ready;
            this.Name = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
        }

        public string DestinationFolder { get; set; }

        /// <summary>
        /// Removes this stage's transfer jobs in every case. Downloaded files are deleted unless
        /// this stage is end of chain and nuke is false. Example: end of chain with nuke false
        /// keeps the files; not end of chain, or nuke true, deletes them.
        /// </summary>
        public override void Clear(bool nuke)
        {
            base.Clear(nuke);

            if (!this.IsEndOfChain || nuke)
            {
                this.ClearFiles();
            }
            this.RemoveTransferJobs();
        }

        /// <summary>
        /// Calls the base Clear directly rather than this override, so completion neither deletes
        /// downloaded files nor removes transfer jobs. It then reports Completed and notifies
        /// listeners.
        /// </summary>
        protected override void ConcludeWork()
        {
            base.Clear(false);
            State = BackgroundWorkerState.Completed;
            this.NotifyBackgroundWorkCompleted();
        }

        /// <summary>
        /// Deletes each job target that exists on disk for this session's jobs; missing targets are
        /// skipped without error.
        /// </summary>
        protected virtual void ClearFiles()
        {
            foreach (IBackgroundTransferJob job in m_backgroundTransferManager.GetJobsInSession(m_transferJobSessionId))
            {
                if (System.IO.File.Exists(job.Target))
                {
                    LogInfo(string.Format("DocumentMediaDownloader: deleting downloaded file {0}", job.Target));
                    System.IO.File.Delete(job.Target);
                }
            }
        }
    }

    /// <summary>
    /// Rewrites media references to local paths. A reference changes only when a job in the session
    /// has exactly that string as its source; all other references are left as they are.
    /// </summary>
    class DownloadRemapVisitor : DownloadRemapVisitorBase, Library.Base.ILocalVisitor
    {
        public DownloadRemapVisitor(IBackgroundDownloadManager downloadManager,
            Model.Session.IMediaManager mediaManager,
            System.Guid sessionId)
            : base(downloadManager, mediaManager, sessionId)
        {
        }

        public override void VisitAudioComment(AudioComment comment)
        {
            Uri target;
            // The Uri overload of Remap matches on the Uri's OriginalString.
            if (Remap(comment.AudioURL, out target))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Audio comment {0} --> {1}",
                    comment.AudioURL.OriginalString,
                    target.OriginalString), 0);
                comment.AudioURL = target;
            }
        }

        /// <summary>
        /// Thumbnails are plain strings, so the string overload is used and the new path is stored
        /// as returned.
        /// </summary>
        public override void VisitDocument(Document document)
        {
            string target;
            if (Remap(document.Thumbnail, out target))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Document thumbnail {0} --> {1}",
                    document.Thumbnail,
                    target), 0);
                document.Thumbnail = target;
            }
        }

        public override void VisitDrawing(Library.Base.Drawing drawing)
        {
            Uri target;
            if (Remap(drawing.ImageUri, out target))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Drawing {0} --> {1}",
                    drawing.ImageUri.OriginalString,
                    target.OriginalString), 0);
                drawing.ImageUri = target;
            }
        }

        public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
            string target;
            if (Remap(fileDescItem.DownloadURL, out target))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping File Description Item {0} --> {1}",
                    fileDescItem.DownloadURL,
                    target), 0);
                fileDescItem.DownloadURL = target;
            }
        }

        public override void VisitMedia(Media media)
        {
            string target;
            if (Remap(media.Thumbnail, out target))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Media thumbnail {0} --> {1}",
                    media.Thumbnail,
                    target), 0);
                media.Thumbnail = target;
            }

            // LocalURL and PreviewPDURL are looked up independently, so each gets the target of
            // whichever job has a matching source.
            if (Remap(media.LocalURL, out target))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Media LocalURL {0} --> {1}",
                    media.LocalURL,
                    target), 0);
                media.LocalURL = target;
            }

            if (Remap(media.PreviewPDURL, out target))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Media PreviewPDURL {0} --> {1}",
                    media.PreviewPDURL,
                    target), 0);
                media.PreviewPDURL = target;
            }
        }

        public override void VisitScene(Scene scene)
        {
            string target;
            if (Remap(scene.Thumbnail, out target))
            {
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Scene Thumbnail {0} --> {1}",
                    scene.Thumbnail,
                    target), 0);
                scene.Thumbnail = target;
            }
        }

        public override void VisitSegment(Segment segment)
        {
            string target;
            if (Remap(segment.Thumbnail, out target))
            {
                // The log text for segments is the same as for scenes.
                LogHelper.LogInfo(Logger, string.Format("DownloadRemapVisitor: Remapping Scene Thumbnail {0} --> {1}",
                    segment.Thumbnail,
                    target), 0);
                segment.Thumbnail = target;
            }
        }

        /// <summary>
        /// Device track properties carry no media reference, so they are left untouched.
        /// </summary>
        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
        }

        /// <summary>
        /// Graphic data overlays are left untouched as well.
        /// </summary>
        public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
        }
    }

    /// <summary>
    /// Shared lookup logic for remapping. It finds the transfer job whose source equals a reference
    /// and returns that job's target, made relative through the media manager.
    /// </summary>
    public abstract class DownloadRemapVisitorBase : Library.Base.ILocalVisitor
    {
        private IBackgroundDownloadManager m_downloadManager;
        private Guid m_sessionId;
        /// <summary>
        /// Fetched lazily on the first lookup and reused for every later lookup by this visitor
        /// instance.
        /// </summary>
        private IJobSession m_jobSession;
        private Model.Session.IMediaManager m_mediaManager;

        public DownloadRemapVisitorBase(IBackgroundDownloadManager downloadManager,
            Model.Session.IMediaManager mediaManager,
            Guid sessionId)
        {
            m_downloadManager = downloadManager;
            m_sessionId = sessionId;
            m_mediaManager = mediaManager;
        }

        public Component.ReporterLib.IComponentLogger Logger { get; set; }

        public abstract void VisitAudioComment(AudioComment comment);

        public abstract void VisitDocument(Document document);

        public abstract void VisitDrawing(Drawing drawing);

        public abstract void VisitFileDescriptionItem(FileDescriptionItem fileDescItem);

        public abstract void VisitMedia(Media media);

        public abstract void VisitScene(Scene scene);

        public abstract void VisitSegment(Segment segment);

        protected void GetJobsInSession()
        {
            m_jobSession = m_downloadManager.GetJobsInSession(m_sessionId);
        }

        /// <summary>
        /// Returns false, with a null targetUri, for a null source or a source with no matching
        /// job. It returns true with a null targetUri when the matched target is empty.
        /// </summary>
        protected bool Remap(Uri source, out Uri targetUri)
        {
            targetUri = null;
            if (source != null)
            {
                string target;
                if (Remap(source.OriginalString, out target))
                {
                    if (string.IsNullOrEmpty(target))
                        return true;

                    // A target that does not parse as a relative URI makes the method return
                    // false, and the reference is left unchanged.
                    if (Uri.TryCreate(target, UriKind.Relative, out targetUri))
                    {
                        //can be an abs path in case of non downloaded file (yet to be downloaded)
                        if (targetUri.IsAbsoluteUri)
                            targetUri = m_mediaManager.GetRelativeUri(targetUri);

                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when a job's source exactly equals the given string. A rooted job
        /// target is converted to a path relative to the media manager, so the document does not
        /// store absolute local paths.
        /// </summary>
        protected bool Remap(string source, out string target)
        {
            target = null;
            if (!string.IsNullOrEmpty(source))
            {
                var transferJob = FindJobWithSource(source);
                if (transferJob != null)
                {
                    target = transferJob.Target;

                    //make sure target in dcp is represented in a relative maneer
                    if (System.IO.Path.IsPathRooted(target))
                        target = m_mediaManager.GetRelativePath(target);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Linear scan using ordinal, case-sensitive string equality; the first matching job wins.
        /// </summary>
        protected IBackgroundTransferJob FindJobWithSource(string source)
        {
            if (m_jobSession == null)
                GetJobsInSession();

            // The session is fetched once per visitor instance, so a visitor built before jobs are
            // queued sees the session as it was at its first lookup.
            foreach (IBackgroundTransferJob job in m_jobSession)
            {
                if (job.Source == source)
                {
                    return job;
                }
            }

            return null;
        }

        public abstract void VisitDeviceTrackProperty(DeviceTrackProperty dtp);

        public abstract void VisitGraphicDataOverlay(GraphicDataOverlay go);
    }

    /// <summary>
    /// Queues one download job per media reference that is selected by MediaSet, non-empty, and not
    /// already queued in the session. When the source scheme is not supported, it logs an error
    /// instead.
    /// </summary>
    class MediaDownloadVisitor : MediaDownloadVisitorBase, Library.Base.ILocalVisitor
    {
        public MediaDownloadVisitor(IBackgroundDownloadManager downloadManager,
            Model.Session.IMediaManager mediaManager,
            Guid sessionId)
            : base(downloadManager, mediaManager, sessionId)
        {
        }

        public override void VisitAudioComment(AudioComment comment)
        {
            if (ShouldCreateJobFor(comment.AudioURL, MediaReferer.AudioComment))
            {
                var job = CreateJobFor(comment.AudioURL);
                if (job != null)
                {
                    // Name and Description use the same resource string on every job created here.
                    job.Name = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                }
                else
                {
                    string msg = string.Format("Unable to create download job for audio comment ({0})", comment.AudioURL);
                    LogHelper.LogError(Logger, msg, 0);
                }
            }
        }

        /// <summary>
        /// Stores the document's media root, which ToAbsolutePath uses to resolve relative
        /// references. References are resolved against whatever root is set at the time they are
        /// visited.
        /// </summary>
        public override void VisitDocument(Document document)
        {
            this.MediaRootDir = document.MediaRootDir;

            if (ShouldCreateJobFor(document.Thumbnail, MediaReferer.DocumentThumbnail))
            {
                var job = CreateJobFor(document.Thumbnail);
                if (job != null)
                {
                    job.Name = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                }
                else
                {
                    string msg = string.Format("Unable to create download job for document thumbnail ({0})", document.Thumbnail);
                    LogHelper.LogError(Logger, msg, 0);
                }
            }
        }

        public override void VisitDrawing(Drawing drawing)
        {
            if (ShouldCreateJobFor(drawing.ImageUri, MediaReferer.DrawingImage))
            {
                var job = CreateJobFor(drawing.ImageUri);
                if (job != null)
                {
                    job.Name = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                }
                else
                {
                    string msg = string.Format("Unable to create download job for drawing ({0})", drawing.ImageUri);
                    LogHelper.LogError(Logger, msg, 0);
                }
            }
        }

        public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
            if (ShouldCreateJobFor(fileDescItem.DownloadURL, MediaReferer.FileAttachment))
            {
                var job = CreateJobFor(fileDescItem.DownloadURL);
                if (job != null)
                {
                    job.Name = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                }
                else
                {
                    string msg = string.Format("Unable to create download job for file description item ({0})", fileDescItem.DownloadURL);
                    LogHelper.LogError(Logger, msg, 0);
                }
            }
        }

        public override void VisitMedia(Media media)
        {
            if (ShouldCreateJobFor(media.Thumbnail, MediaReferer.MediaThumbnail))
            {
                var job = CreateJobFor(media.Thumbnail);
                if (job != null)
                {
                    job.Name = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                }
                else
                {
                    string msg = string.Format("Unable to create download job for media thumbnail ({0})", media.Thumbnail);
                    LogHelper.LogError(Logger, msg, 0);
                }
            }

            //In case the file is video, we'll use the proxy
            var mediaReferer = (media.VideoProperties != null) ? MediaReferer.MediaVideoProxy : MediaReferer.MediaFile;

            if (ShouldCreateJobFor(media.LocalURL, mediaReferer))
            {
                var job = CreateJobFor(media.LocalURL);
                if (job != null)
                {
                    job.Name = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                }
                else
                {
                    string msg = string.Format("Unable to create download job for media local URL ({0})", media.LocalURL);
                    LogHelper.LogError(Logger, msg, 0);
                }
            }


            // If PreviewPDURL has the same string as LocalURL, the IsJobScheduledFor check finds
            // the job already queued, so no second job is created.
            if (ShouldCreateJobFor(media.PreviewPDURL, mediaReferer))
            {
                var job = CreateJobFor(media.PreviewPDURL);
                if (job != null)
                {
                    job.Name = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                }
                else
                {
                    string msg = string.Format("Unable to create download job for media preview PD URL ({0})", media.PreviewPDURL);
                    LogHelper.LogError(Logger, msg, 0);
                }
            }
        }

        public override void VisitScene(Scene scene)
        {
            if (ShouldCreateJobFor(scene.Thumbnail, MediaReferer.SceneThumbnail))
            {
                var job = CreateJobFor(scene.Thumbnail);
                if (job != null)
                {
                    job.Name = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                }
                else
                {
                    string msg = string.Format("Unable to create download job for scene thumbnail ({0})", scene.Thumbnail);
                    LogHelper.LogError(Logger, msg, 0);
                }
            }
        }

        public override void VisitSegment(Segment segment)
        {
            if (ShouldCreateJobFor(segment.Thumbnail, MediaReferer.SegmentThumbnail))
            {
                var job = CreateJobFor(segment.Thumbnail);
                if (job != null)
                {
                    job.Name = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                    job.Description = Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIADOWNLOAD;
                }
                else
                {
                    string msg = string.Format("Unable to create download job for segment thumbnail ({0})", segment.Thumbnail);
                    LogHelper.LogError(Logger, msg, 0);
                }
            }
        }

        /// <summary>
        /// No media to download for device track properties.
        /// </summary>
        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
        }

        /// <summary>
        /// No media to download for graphic data overlays.
        /// </summary>
        public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
        }
    }

    /// <summary>
    /// Shared job-building logic for media downloads. Every job is created in one transfer session,
    /// with a target inside DestinationFolder.
    /// </summary>
    public abstract class MediaDownloadVisitorBase : Library.Base.ILocalVisitor
    {
        private IBackgroundDownloadManager m_downloadManager;
        private Guid m_sessionId;
        private Model.Session.IMediaManager m_localMediaManager;

        public MediaDownloadVisitorBase(IBackgroundDownloadManager downloadManager,
            Model.Session.IMediaManager mediaManager,
            Guid sessionId)
        {
            m_downloadManager = downloadManager;
            m_sessionId = sessionId;
            m_localMediaManager = mediaManager;
            // MediaSet defaults to MediaReferer.All and is a flag mask that ShouldCreateJobFor
            // tests against each referer.
            this.MediaSet = MediaReferer.All;
        }

        public MediaReferer MediaSet { get; set; }

        public Component.ReporterLib.IComponentLogger Logger { get; set; }

        public string DestinationFolder { get; set; }

        protected string MediaRootDir { get; set; }

        public abstract void VisitAudioComment(AudioComment comment);

        public abstract void VisitDocument(Document document);

        public abstract void VisitDrawing(Drawing drawing);

        public abstract void VisitFileDescriptionItem(FileDescriptionItem fileDescItem);

        public abstract void VisitMedia(Media media);

        public abstract void VisitScene(Scene scene);

        public abstract void VisitSegment(Segment segment);

        public abstract void VisitDeviceTrackProperty(DeviceTrackProperty dtp);

        public abstract void VisitGraphicDataOverlay(GraphicDataOverlay go);

        /// <summary>
        /// Case-insensitive substring test on the extension. Example: extension ".JPEG" and an
        /// entry "jpe" gives false. A null list or null extension yields true, and an extension
        /// with no match also yields true.
        /// </summary>
        protected bool IsMediaTypeSupported(string url)
        {
            string[] unsupportedExtensions = m_localMediaManager.UnsupportedExtensions;
            string extension = System.IO.Path.GetExtension(url);
            if (unsupportedExtensions == null || extension == null)
            {
                return true;
            }
            foreach (string failedExtension in unsupportedExtensions)
            {
                if (extension.ToLower().Contains(failedExtension.ToLower()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resolves the source to an absolute URI, then takes its file name, sanitised by the media
        /// manager, and places it under DestinationFolder, made full when not rooted. Returns null
        /// when the download manager does not support the scheme; callers log that case.
        /// </summary>
        protected virtual IBackgroundTransferJob CreateJobFor(Uri source)
        {
            source = ToAbsolutePath(source);

            //compute target
            string filename = System.IO.Path.GetFileName(source.LocalPath);
            filename = m_localMediaManager.GetSafeFileName(filename);

            string target = System.IO.Path.Combine(DestinationFolder, filename);
            if (!System.IO.Path.IsPathRooted(target))
                target = m_localMediaManager.GetFullPath(target);

            if (m_downloadManager.SupportsScheme(source.Scheme))
            {
                var job = m_downloadManager.CreateJobInSession(m_sessionId);
                // The job's source is the absolute URI's OriginalString, which is the string the
                // remap lookup later compares against.
                job.Assign(source.OriginalString, target);
                return job;
            }

            return null;
        }

        /// <summary>
        /// Accepts relative or absolute strings; relative ones are resolved against MediaRootDir by
        /// the Uri overload.
        /// </summary>
        protected virtual IBackgroundTransferJob CreateJobFor(string source)
        {
            var absoluteUri = new Uri(source, UriKind.RelativeOrAbsolute);

            return CreateJobFor(absoluteUri);
        }

        /// <summary>
        /// All three conditions must hold: the referer bit is in MediaSet, the source is non-empty,
        /// and no job in the session has this exact source.
        /// </summary>
        protected virtual bool ShouldCreateJobFor(string source, MediaReferer referer)
        {
            return ((MediaSet & referer) != 0)
                && (!string.IsNullOrEmpty(source))
                && (!IsJobScheduledFor(source));
        }

        /// <summary>
        /// A null Uri never yields a job; otherwise its OriginalString is checked like any string
        /// source.
        /// </summary>
        protected virtual bool ShouldCreateJobFor(System.Uri source, MediaReferer referer)
        {
            if (source == null)
                return false;

            return ShouldCreateJobFor(source.OriginalString, referer);
        }

        /// <summary>
        /// Fetches the session on every call and scans it linearly, comparing with exact string
        /// equality.
        /// </summary>
        protected virtual bool IsJobScheduledFor(string source)
        {
            IJobSession jobSession = m_downloadManager.GetJobsInSession(this.m_sessionId);
            foreach (IBackgroundTransferJob job in jobSession)
            {
                if (job.Source == source)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the Uri's LocalPath, not its OriginalString.
        /// </summary>
        protected virtual bool IsJobScheduledFor(Uri source)
        {
            return this.IsJobScheduledFor(source.LocalPath);
        }

        /// <summary>
        /// Empty and rooted paths are returned unchanged; others are combined with MediaRootDir.
        /// Example: root "D:\doc" and "img\a.png" gives "D:\doc\img\a.png".
        /// </summary>
        protected string ToAbsolutePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;

            if (System.IO.Path.IsPathRooted(path))
                return path;

            return System.IO.Path.Combine(MediaRootDir, path);
        }

        protected Uri ToAbsolutePath(Uri path)
        {
            if (path == null)
                return path;

            if (path.IsAbsoluteUri)
                return path;

            return new Uri(new Uri(MediaRootDir), path);
        }
    }
}
