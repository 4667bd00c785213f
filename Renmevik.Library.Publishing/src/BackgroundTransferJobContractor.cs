/*
 * Runs a publishing job that hands its real work to background transfer jobs grouped under one
 * session id, and sleeps on them. A subclass queues the jobs in QueueTransferJobs. DoWorkInternal
 * then starts each idle job in turn, blocks until OnTransferJobCompleted acknowledges it, and
 * finally calls RemapMediaPaths. Suspend and cancel requests are forwarded to the running transfer
 * job. That job's state changes come back through OnTransferJobModified, which calls Suspend or
 * Cancel again to finish the request. Alongside it, a document visitor deletes local media files
 * under the document's media root and clears the fields that pointed at them.
 */
using System;
using System.IO;
using System.Linq;

using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Publishing
{
    /// <summary>
    /// Publishing job dedicated to sending/receiving media from users.
    /// This job acts as a contractor to initiate file transfer job. It will
    /// be in sleeping state until the jobs are completed.
    /// </summary>
    public abstract class BackgroundTransferJobContractor : PublishingJobImp, IPublishingJobProgressAdvanced
    {
        /// <summary>
        /// Each instance gets a fresh session id, so the jobs it queues, the progress it reports
        /// and the jobs it later removes stay apart from those of any other contractor using the
        /// same transfer manager.
        /// </summary>
        public BackgroundTransferJobContractor(IBackgroundTransferManager backgroundTransferManager) 
        {
            m_backgroundTransferManager = backgroundTransferManager;
            m_transferJobSessionId = Guid.NewGuid();
        }

        #region Properties
        /// <summary>
        /// Setting the logger also passes it to the transfer manager, so transfer jobs log to the
        /// same place as this job.
        /// </summary>
        public override IComponentLogger Logger 
        { 
            get 
            { 
                return base.Logger; 
            } 
            set 
            {
                base.Logger = value;
                m_backgroundTransferManager.Logger = value;
            }
        }

        /// <summary>
        /// Returns a fraction from 0 to 1: 0 while idle, 1 once completed, and otherwise bytes
        /// transferred over bytes total for the whole session. For example, 250 of 1000 bytes gives
        /// 0.25. A total of zero gives 0 rather than dividing by zero.
        /// </summary>
        public override double Progress
        {
            get
            {
                if (State == BackgroundWorkerState.Idle)
                {
                    return 0;
                }
                if (State == BackgroundWorkerState.Completed)
                {
                    return 1;
                }

                IJobSession session = m_backgroundTransferManager.GetJobsInSession(m_transferJobSessionId);
                ITransferJobProgress progress = session.SessionProgress;

                if (progress.BytesTotal != 0)
                {
                    return (double)progress.BytesTransferred / (double)progress.BytesTotal;
                }
                return 0.0;
            }
        }

        /// <summary>
        /// Builds a snapshot from the session's combined progress. Once this job is completed,
        /// transferred bytes are reported as the total, so the figures match the finished state.
        /// </summary>
        public JobProgress JobProgress
        {
            get
            {
                IJobSession session = m_backgroundTransferManager.GetJobsInSession(m_transferJobSessionId);
                ITransferJobProgress progress = session.SessionProgress;

                return new JobProgress
                {
                    Percent = progress.Percent,
                    BytesTotal = progress.BytesTotal,
                    BytesTransferred = (State == BackgroundWorkerState.Completed) ? progress.BytesTotal : progress.BytesTransferred,
                };
            }
        }

        #endregion

        #region Public Interface
        /// <summary>
        /// Resume worker operation after suspension.        
        /// </summary>
        public override void Resume()
        {
            base.Resume();

            // The base resume covers only this worker. The current transfer job is resumed
            // separately, and only when it is suspended or about to be.
            if (CurrentJob != null && (CurrentJob.State == BackgroundWorkerState.Suspended || CurrentJob.State == BackgroundWorkerState.SuspendPending))
            {
                CurrentJob.Resume();
            }
        }

        /// <summary>
        /// Suspend worker operation in mid-flight.
        /// </summary>
        public override void Suspend()
        {
            LogInfo(string.Format("{0}: Suspend ({1})", GetType(), Id));

            // With no live worker thread there is nothing to interrupt, so the state becomes
            // Suspended at once.
            if (m_workerThread == null || !m_workerThread.IsAlive)
            {
                State = BackgroundWorkerState.Suspended;
                return;
            }
            // Otherwise the request is only marked pending. It completes later, from
            // CheckUserRequest or from OnTransferJobModified when the transfer job reports
            // Suspended, both of which call this method again.
            State = BackgroundWorkerState.SuspendPending;

            // A running transfer job is asked to suspend first. The worker's events are left alone
            // until the job's own state change re-enters here with the job no longer running.
            if (CurrentJob != null && CurrentJob.IsRunning)
            {
                CurrentJob.Suspend();
                return; // Let the job eventually complete or cancel
            }

            // The resume event is cleared before the suspend event is raised, so a resume
            // signalled earlier cannot count for this suspension.
            m_resumeEvent.Reset();
            m_suspendEvent.Set();
        }

        public override void Cancel()
        {
            LogInfo(string.Format("{0}: Cancel ({1})", GetType(), Id));
            // Without a live worker thread the job is terminated at once. Clear(nuke: true) then
            // also unregisters from and removes the session's transfer jobs.
            if (m_workerThread == null || !m_workerThread.IsAlive)
            {
                State = BackgroundWorkerState.Terminated;
                Clear(nuke: true);
                return;
            }
            // With a live worker, cancel mirrors Suspend. A live transfer job is cancelled, and
            // its Terminated state comes back through OnTransferJobModified, which calls Cancel
            // again. The cancel event is set only when no job is alive.
            State = BackgroundWorkerState.CancelPending;

            if (CurrentJob != null && CurrentJob.IsAlive)
            {
                CurrentJob.Cancel();
                return; // Let the job eventually complete or cancel
            }

            m_cancelEvent.Set();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// QueueTransferJobs must run first, since StartNextJob only finds jobs already in the
        /// session. Each pass starts one idle job and waits with no timeout for its completion to
        /// be acknowledged. Requests recorded while the job ran are checked between jobs. Paths are
        /// remapped only after no idle job is left.
        /// </summary>
        protected override void DoWorkInternal()
        {
            QueueTransferJobs();

            CheckUserRequest();

            while (StartNextJob())
            {
                WaitAsyncCallResponse(waitInfinitely: true);

                CheckUserRequest();
            }

            RemapMediaPaths();
        }

        /// <summary>
        /// Subclass hook: create the transfer jobs under m_transferJobSessionId and subscribe to
        /// them, for example through RegisterToJobsInSession.
        /// </summary>
        protected abstract void QueueTransferJobs();

        /// <summary>
        /// Subclass hook called after every idle job has been started and acknowledged, to point
        /// the document at the transferred files.
        /// </summary>
        protected abstract void RemapMediaPaths();

        /// <summary>
        /// After the base clear, this unsubscribes from and removes the session's transfer jobs, so
        /// a cleared job leaves none behind in the shared manager.
        /// </summary>
        public override void Clear(bool nuke)
        {
            base.Clear(nuke);

            RemoveTransferJobs();
        }

        /// <summary>
        /// Suspend and Cancel return early while a transfer job is running. A request still pending
        /// between jobs is therefore replayed here, where no job is running, so the worker's events
        /// finally get set.
        /// </summary>
        protected override void CheckUserRequest()
        {
            if (State == BackgroundWorkerState.SuspendPending)
            {
                Suspend();
            }
            else if (State == BackgroundWorkerState.CancelPending)
            {
                Cancel();
            }

            base.CheckUserRequest();
        }


        /// <summary>
        /// Handlers are detached before the jobs are removed, because the detach loop finds the
        /// jobs only through the session.
        /// </summary>
        protected virtual void RemoveTransferJobs()
        {
            UnregisterFromJobsInSession(m_transferJobSessionId);

            m_backgroundTransferManager.RemoveJobsOfSession(m_transferJobSessionId);
        }

        /// <summary>
        /// Subscribes to every job in the session at the time of the call. Jobs added afterwards
        /// get no handlers, so this must follow queuing, and each extra call adds the handlers
        /// again.
        /// </summary>
        protected virtual void RegisterToJobsInSession(Guid sessionId)
        {
            IJobSession session = m_backgroundTransferManager.GetJobsInSession(sessionId);

            foreach (var job in session)
            {
                job.BackgroundWorkModified += OnTransferJobModified;
                job.BackgroundWorkFailed += OnTransferJobFailed;
                job.BackgroundWorkCompleted += OnTransferJobCompleted;
            }
        }

        protected virtual void UnregisterFromJobsInSession(Guid sessionId)
        {
            IJobSession session = m_backgroundTransferManager.GetJobsInSession(sessionId);

            foreach (var job in session)
            {
                job.BackgroundWorkModified -= OnTransferJobModified;
                job.BackgroundWorkFailed -= OnTransferJobFailed;
                job.BackgroundWorkCompleted -= OnTransferJobCompleted;
            }
        }

        /// <summary>
        /// Starts the first job still Idle, in the session's enumeration order, and takes over its
        /// name and description. Returns false when none is left, which ends the DoWorkInternal
        /// loop. With three jobs where the first is done, the log reads "job 2 of 3".
        /// </summary>
        protected virtual bool StartNextJob()
        {
            LogHelper.LogInfo(Logger, "Executing next job in queue");

            IJobSession session = m_backgroundTransferManager.GetJobsInSession(m_transferJobSessionId);

            int jobIndex = 0;
            foreach (var job in session)
            {
                if (job.State == BackgroundWorkerState.Idle)
                {
                    LogHelper.LogInfo(Logger, string.Format("Resuming job {0} of {1}: {2}", jobIndex + 1, session.Count, job.ToString()));

                    CurrentJob = job;

                    // The response is reset before the job resumes. A completion acknowledged by
                    // OnTransferJobCompleted therefore cannot be erased by a later reset.
                    ResetAsyncCallResponse();

                    CurrentJob.Resume();
                    Name = CurrentJob.Name;
                    Description = CurrentJob.Description;
                    State = BackgroundWorkerState.Working;

                    return true;
                }
                ++jobIndex;
            }
            return false;
        }

        /// <summary>
        /// True while any job in the session is still Idle, that is, not yet started by
        /// StartNextJob.
        /// </summary>
        protected bool HasPendingJobs
        {
            get { return m_backgroundTransferManager.GetJobsInSession(m_transferJobSessionId).Any(job => job.State == BackgroundWorkerState.Idle); }
        }

        /// <summary>
        /// Guarded by m_lockObject because StartNextJob sets it on the worker thread, while
        /// Suspend, Resume, Cancel and the job handlers read it.
        /// </summary>
        protected IBackgroundTransferJob CurrentJob
        {
            get { lock (m_lockObject) { return m_currentJob; } }
            set { lock (m_lockObject) { m_currentJob = value; } }
        }

        /// <summary>
        /// Mirrors the transfer job on this contractor. A terminated job cancels it, a suspended
        /// job completes a pending suspend, and a job that starts working wakes a sleeping
        /// contractor. Progress changes are re-raised so listeners read the session-wide Progress,
        /// description changes are copied, and other properties are ignored.
        /// </summary>
        protected virtual void OnTransferJobModified(IBackgroundWorker job, string propertyName)
        {
            if (propertyName == "State")
            {
                if (job.State == BackgroundWorkerState.Terminated)
                {
                    Cancel();
                    return;
                }
                if (job.State == BackgroundWorkerState.Suspended)
                {
                    Suspend();
                    return;
                }
                if (job.State == BackgroundWorkerState.Working && State == BackgroundWorkerState.Sleeping)
                {
                    State = BackgroundWorkerState.Working;
                    return;
                }
            }
            else if (propertyName == "Progress")
            {
                NotifyBackgroundWorkModified("Progress");
            }
            else if (propertyName == "Description")
            {
                Description = job.Description;
            }
        }

        /// <summary>
        /// The job's error is stored as this job's error before cancelling, so the reason survives
        /// the cancel.
        /// </summary>
        protected virtual void OnTransferJobFailed(IBackgroundWorker job)
        {
            Error = job.Error;
            Cancel();
        }

        /// <summary>
        /// Releases the infinite wait in DoWorkInternal so the next idle job can start.
        /// </summary>
        protected virtual void OnTransferJobCompleted(IBackgroundWorker job)
        {
            AcknowledgeAsyncCallResponse();
        }

        #endregion Implementation

        #region Member data

        protected IBackgroundTransferManager m_backgroundTransferManager;

        /// <summary>
        /// Key shared by queuing, progress, registration and removal; it is set once, in the
        /// constructor.
        /// </summary>
        protected Guid m_transferJobSessionId;

        private object m_lockObject = new object();

        private IBackgroundTransferJob m_currentJob;

        #endregion
    }

    /// <summary>
    /// Walks a document and, for each media field that holds a path and whose referer shares a bit
    /// with MediaSet, deletes the file and sets the field to null. MediaSet defaults to Video.
    /// MediaRootDir must be set before any delete, either by the caller or by VisitDocument.
    /// </summary>
    public class LocalMediaDeleteVisitor : ILocalVisitor
    {
        public LocalMediaDeleteVisitor(IMediaManager mediaManager)
        { 
            MediaSet = MediaReferer.Video;
            m_mediaManager = mediaManager;
        }

        #region Properties
        public MediaReferer MediaSet { get; set; }
        public IComponentLogger Logger { get; set; }
        #endregion

        #region ILocalVisitor implementation

        public virtual void VisitAudioComment(AudioComment comment)
        {
            IAudioComment audioComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);

            if (ShouldResetMediaPath(audioComment.AudioURL, MediaReferer.AudioComment))
            {
                DeleteMedia(audioComment.AudioURL);
                // The field is cleared even when the file was missing or could not be deleted,
                // since DeleteMedia only logs failures.
                audioComment.AudioURL = null;
            }
        }

        public virtual void VisitDocument(Document document)
        {
            IDocument documentItem = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);

            // The root is taken from the document before its thumbnail is deleted, because
            // DeleteMedia checks every path against it.
            MediaRootDir = document.MediaRootDir;

            if (ShouldResetMediaPath(documentItem.Thumbnail, MediaReferer.DocumentThumbnail))
            {
                DeleteMedia(documentItem.Thumbnail);
                documentItem.Thumbnail = null;
            }
        }

        public virtual void VisitDrawing(Drawing drawing)
        {
            IDrawing drawingItem = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);

            if (ShouldResetMediaPath(drawingItem.ImageUri, MediaReferer.DrawingImage))
            {
                DeleteMedia(drawingItem.ImageUri);
                drawingItem.ImageUri = null;
            }
        }

        public virtual void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
            if (ShouldResetMediaPath(fileDescItem.DownloadURL, MediaReferer.FileAttachment))
            {
                DeleteMedia(fileDescItem.DownloadURL);
                fileDescItem.DownloadURL = null;
            }
        }

        public virtual void VisitMedia(Media media)
        {
            IMedia mediaItem = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
            if (ShouldResetMediaPath(mediaItem.Thumbnail, MediaReferer.MediaThumbnail))
            {
                DeleteMedia(mediaItem.Thumbnail);
                mediaItem.Thumbnail = null;
            }

            // LocalUrl / PreviewPDUrl will be adjusted according to media setting
            MediaReferer localMediaReferer = (mediaItem.VideoProperties != null) ? MediaReferer.Video : MediaReferer.AuxiliaryMedia;
            // The local file and its preview use one referer: Video when the media has video
            // properties, AuxiliaryMedia otherwise. A single MediaSet bit therefore decides both.
            if (ShouldResetMediaPath(mediaItem.LocalURL, localMediaReferer))
            {
                DeleteMedia(mediaItem.LocalURL);
                mediaItem.LocalURL = null;
            }
            if (ShouldResetMediaPath(mediaItem.PreviewPDURL, localMediaReferer))
            {
                DeleteMedia(mediaItem.PreviewPDURL);
                mediaItem.PreviewPDURL = null;
            }
        }

        public virtual void VisitScene(Scene scene)
        {
            IScene sceneItem = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);
            if (ShouldResetMediaPath(sceneItem.Thumbnail, MediaReferer.SceneThumbnail))
            {
                DeleteMedia(sceneItem.Thumbnail);
                sceneItem.Thumbnail = null;
            }
        }

        public virtual void VisitSegment(Segment segment)
        {
            ISegment segmentItem = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);
            if (ShouldResetMediaPath(segmentItem.Thumbnail, MediaReferer.SegmentThumbnail))
            {
                DeleteMedia(segmentItem.Thumbnail);
                segmentItem.Thumbnail = null;
            }
        }

        /// <summary>
        /// These item types carry no media field handled here.
        /// </summary>
        public virtual void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
        }

        public virtual void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
        }
        #endregion

        #region Implementation

        public string MediaRootDir { get; set; }

        /// <summary>
        /// A field qualifies when its referer shares at least one bit with MediaSet and the path is
        /// non-empty.
        /// </summary>
        protected virtual bool ShouldResetMediaPath(string source, MediaReferer referer)
        {
            bool matchReferer = (MediaSet & referer) != 0;
            return matchReferer && !string.IsNullOrEmpty(source);
        }

        /// <summary>
        /// A null URI never qualifies. Relative URIs are resolved through the media manager first,
        /// so the check looks at an absolute local path.
        /// </summary>
        protected bool ShouldResetMediaPath(Uri source, MediaReferer referer)
        {
            if (source == null)
            {
                return false;
            }

            if (!source.IsAbsoluteUri)
            {
                source = ToAbsolutePath(source);
            }

            return ShouldResetMediaPath(source.LocalPath, referer);
        }

        /// <summary>
        /// Deletes only files whose absolute local path starts with the media root plus one
        /// trailing separator. Trimming and re-adding the separator makes a root given with or
        /// without it compare the same. It also stops a sibling folder with the same prefix from
        /// matching: with root C:\pub, C:\pub2\a.jpg fails while C:\pub\a.jpg passes. The
        /// comparison is ordinal, so case must match. Missing files are skipped, and errors are
        /// logged rather than thrown, so the walk goes on.
        /// </summary>
        protected void DeleteMedia(Uri source)
        {
            source = ToAbsolutePath(source);
            string rootDir = ToAbsolutePath(new Uri(MediaRootDir, UriKind.RelativeOrAbsolute)).LocalPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            // Check if the source path is valid and inside the publish root
            if (!string.IsNullOrEmpty(source.LocalPath) && source.LocalPath.StartsWith(rootDir, StringComparison.Ordinal))
            {
                try
                {
                    // Confirm that the uri is pointing on a media file.
                    if (File.Exists(source.LocalPath))
                    {
                        File.Delete(source.LocalPath);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(Logger, "LocalMediaToDeleteVisitor: unable to delete the media file", ex);
                }
            }
        }

        /// <summary>
        /// Accepts absolute or relative strings; relative ones are resolved in the Uri overload.
        /// </summary>
        protected void DeleteMedia(string source)
        {
            Uri mediaUri = new Uri(source, UriKind.RelativeOrAbsolute);
            DeleteMedia(mediaUri);
        }

        /// <summary>
        /// Null and absolute URIs come back unchanged; only relative ones go through the media
        /// manager.
        /// </summary>
        protected Uri ToAbsolutePath(Uri path)
        {
            if (path == null)
            {
                return path;
            }

            if (path.IsAbsoluteUri)
            {
                return path;
            }

            return m_mediaManager.GetAbsoluteUri(path);
        }

        #endregion

        #region Member data

        private IMediaManager m_mediaManager;

        #endregion
    }

}
