using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Renmevik.Common;
using Renmevik.Library.Publishing;
using Renmevik.Model.Presenter;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Model.Session;
using Renmevik.Library.Base;
using Renmevik.Component.Media;
using Renmevik.Component.ReporterLib;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Background worker in charge of converting videos and then committing them as analyzed matches
    /// </summary>
    public class MultiVideoImporter : PublishingJobImp, IPublishingJobContractor
    {
        #region Fields

        /// <summary>
        /// The media conversion service
        /// </summary>
        protected IMediaConversionManager m_mediaConversionManager;

        /// <summary>
        /// The source document
        /// </summary>
        protected Renmevik.Library.Base.Document m_sourceDocument;

        /// <summary>
        /// The presenter context
        /// </summary>
        protected Renmevik.Model.Presenter.IPresenterContext m_presenterContext;

        /// <summary>
        /// Video component factory
        /// </summary>
        private IVideoComponentFactory m_videoComponentFactory;

        /// <summary>
        /// The current job
        /// </summary>
        protected IMediaConversionJob m_currentJob;

        /// <summary>
        /// The session Id associated with media conversion jobs
        /// </summary>
        protected Guid m_conversionJobSessionId = Guid.Empty;

        /// <summary>
        ///  Conversion jobs that were spawned by this bw process are suspendable 
        /// </summary>
        protected const bool AreMediaConversionJobSuspendable = true;

        protected List<string> m_assets;

        /// <summary>
        /// Current match being imported
        /// </summary>
        private Renmevik.Model.Presenter.IPresenterItemMatch m_currentMatch;

        /// <summary>
        /// Match collection the imported matches are targeting
        /// </summary>
        private long m_destinationCollectionId = -1;

        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiVideoImporter"/> class.
        /// </summary>
        /// <param name="presenterContext">The presenter context.</param>
        /// <param name="videoComponentFactory">Video component factory instance</param>
        public MultiVideoImporter(Renmevik.Model.Presenter.IPresenterContext presenterContext, IVideoComponentFactory videoComponentFactory)
        {
            m_presenterContext = presenterContext;
            m_videoComponentFactory = videoComponentFactory;

            m_mediaConversionManager = MediaConversionManager.Instance;
            this.m_conversionJobSessionId = System.Guid.NewGuid();

            State = BackgroundWorkerState.Created;
        }
        #endregion

        #region IPublishingJobContractor implementation - composition

        #region Properties

        public string[] Assets
        {
            set
            {
                if (IsAlive)
                    throw new InvalidOperationException();

                m_assets = value != null ? new List<string>(value) : null;
                if (value != null)
                {
                    State = BackgroundWorkerState.Configured;
                }
            }
        }

        public long DestinationCollection
        {
            set { m_destinationCollectionId = value; }
            get { return m_destinationCollectionId; }
        }

        public override double Progress
        {
            get { return m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId).SessionProgress.Ratio; }
        }

        #endregion

        #region Methods

        protected override void DoWorkInternal()
        {
            State = BackgroundWorkerState.Starting;

            // Create conversion jobs based upon property settings - only video clip conversion or addition is permitted
            QueueImporterJobs();

            CheckUserRequest();

            // Schedule and do all the conversion jobs
            while (StartNextJob() == true)
            {
                WaitAsyncCallResponse(true);

                CheckUserRequest();
            }

            RemapMediaPaths();

            CheckUserRequest();
        }

        /// <summary>
        /// Override to support suspending media conversion jobs spawned from here
        /// </summary>
        public override void Resume()
        {
            base.Resume();

            if (m_currentJob != null && m_currentJob.State == ConversionJobState.Suspended)
            {
                m_currentJob.Resume();
            }
        }

        /// <summary>
        /// Override to support suspending media conversion jobs spawned from here
        /// </summary>
        public override void Suspend()
        {
            this.LogInfo(string.Format("{0}: Suspend ({1})", this.GetType(), Id));

            if (m_workerThread == null || m_workerThread.IsAlive == false)
            {
                State = BackgroundWorkerState.Suspended;
            }
            else
            {
                State = BackgroundWorkerState.SuspendPending;

                if (m_currentJob != null && m_currentJob.State == ConversionJobState.Running)
                {
                    m_currentJob.Suspend();
                }
                else
                {
                    m_resumeEvent.Reset();
                    m_suspendEvent.Set();
                }
            }
        }

        /// <summary>
        /// Override to support cancelling media conversion jobs spawned from here
        /// </summary>
        public override void Cancel()
        {
            this.LogInfo(string.Format("{0}: Cancel ({1})", this.GetType(), Id));

            if (m_workerThread == null || m_workerThread.IsAlive == false)
            {
                State = BackgroundWorkerState.Cancelled;

                Clear(true);
            }
            else
            {
                State = BackgroundWorkerState.CancelPending;

                if (m_currentJob != null && m_currentJob.State != ConversionJobState.Cancelled)
                {
                    m_currentJob.Cancel();
                }
                else
                    m_cancelEvent.Set();
            }
        }

        /// <summary>
        /// Overriden to reset states
        /// </summary>
        /// <param name="nuke">The nuke.</param>
        public override void Clear(bool nuke)
        {
            // Release the current match, deleting it when nuking
            DiscardMatch(nuke);

            // Remove usage of conversion service
            RemoveConversionJobs();

            base.Clear(nuke);
        }

        /// <summary>
        /// Override to support updating current states
        /// </summary>
        protected override void ConcludeWork()
        {
            base.Clear(false);

            State = BackgroundWorkerState.Completed;

            NotifyBackgroundWorkCompleted();
        }

        #endregion

        public int NbrOfContractors
        {
            get
            {
                return m_mediaConversionManager != null ?
                    m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId).Count : 0;
            }
        }

        public int CurrentContractor
        {
            get
            {
                return m_mediaConversionManager != null ?
                    m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId).IndexOf(m_currentJob) : 0;
            }
        }

        public double CurrentContractorProgress
        {
            get { return m_currentJob != null ? m_currentJob.Progress.Ratio : 0.0; }
        }
        #endregion

        #region Protected methods

        protected void RemapMediaPaths()
        {
        }

        protected void QueueImporterJobs()
        {
            foreach (var asset in m_assets)
            {
                IMediaConversionJob job =
                    m_mediaConversionManager.CreateJobInSession(this.m_conversionJobSessionId, MediaType.Video);

                // Content media query
                if (asset.StartsWith("content"))
                {
                    // Get actual video media path
                    IMediaInfo mediaInfo =
                        MediaInfoFactory.CreateMediaInfo(this.m_presenterContext.MediaManager,
                                                        new Uri(asset));

                    if (mediaInfo != null)
                    {
                        // Initialize to get the path to the actual media file
                        mediaInfo.Init(null);

                        // Queue import of video asset
                        job.Source = new Uri(mediaInfo.MediaPath);
                    }
                }
                else
                    job.Source = new Uri(asset);

                // Subscribe to jobs notifications so that we can continue progress of the import of the document
                job.ConversionJobModified += OnConversionJobModified;
                job.ConversionJobFailed += OnConversionJobFailed;
                job.ConversionJobCompleted += OnConversionJobCompleted;
            }
        }

        /// <summary>
        /// Sets up the next import job
        /// </summary>
        /// <param name="mediaConversionJob">The media conversion job.</param>
        protected void ConfigureNextJob(IMediaConversionJob mediaConversionJob)
        {
            string videomediaPath = mediaConversionJob.Source.AbsoluteUri;

            // Create a temp match - we want to create the match quickly and make all other error prone actions (like conversion) targeting
            // the actual generated 
            if (DestinationCollection == -1)
            {
                m_currentMatch = this.m_presenterContext.GlobalCacheManager.PresenterItemFactory.CreateTempMatch(true);
            }
            else
            {
                m_currentMatch = this.m_presenterContext.GlobalCacheManager.PresenterItemFactory.CreateTempMatch(true, DateTime.Now, DestinationCollection);
            }

            IMediaInfo sourceMediaInfo =
                MediaInfoFactory.CreateMediaInfo(this.m_presenterContext.MediaManager, new Uri(videomediaPath));

            if (sourceMediaInfo != null)
            {
                // Initialize to get the path to the actual media file
                sourceMediaInfo.Init(null);

                if (string.IsNullOrEmpty(sourceMediaInfo.Filename) == false)
                {
                    if (sourceMediaInfo.Filename.Contains("."))
                        m_currentMatch.Name = sourceMediaInfo.Filename.Substring(0, sourceMediaInfo.Filename.LastIndexOf('.'));
                    else
                        m_currentMatch.Name = sourceMediaInfo.Filename;
                }
            }

            string fileName = DataFormatter.CreateUniversalSortableNameFromDateTime(DateTime.Now);
            mediaConversionJob.Target =
                MediaHelper.BuildMediaFileName(
                    m_currentMatch.MediaRootDir,
                    fileName,
                    ".mp4",
                    true);
        }

        protected void CommitMatch(string clipPath)
        {
            var sourceVideoMediaInfo = m_presenterContext.MediaManager.CreateMediaInfo(new Uri(clipPath));
            sourceVideoMediaInfo.Init(null);

            if (!sourceVideoMediaInfo.FileExists)
            {
                throw new Exception("Video file import has failed - file does not exist");
            }

            // We will need to create a clip for the entire clip in case we are doing concatenation and the user hasn't created any scene

            // Create the scene which will hold the converted video
            IPresenterItemScene presenterItemScene = this.m_presenterContext.GlobalCacheManager.PresenterItemFactory.CreateTempScene(true) as IPresenterItemScene;

            // Name the 'full' scene after the match name
            if (string.IsNullOrEmpty(m_currentMatch.Name) == false)
                presenterItemScene.Name = m_currentMatch.Name;

            // Add the new Scene to the Presenter Item
            m_currentMatch.AddScene(presenterItemScene);

            // Get retriever instance to update media information
            using (IMediaPropertiesRetriever mediaPropertiesRetriever = m_videoComponentFactory.CreateMediaPropertiesRetriever())
            {
                MediaProperties mediaProperties = null;

                try
                {
                    // Get properties from the media
                    mediaProperties = mediaPropertiesRetriever.GetMediaProperties(clipPath);
                }
                catch (MediaFailedException)
                {
                    // Ignore - missing properties are handled below
                }
                catch (MediaComponentException)
                {
                    // Ignore - missing properties are handled below
                }

                if (mediaProperties == null)
                {
                    throw new Exception("Failed in retrieving imported video file properties");
                }

                // Add the media to the Scene
                presenterItemScene.AddDeviceTrack(sourceVideoMediaInfo, mediaProperties);

                // Create the bookmark associated to the new scene
                using (IPresenterItemThumbnailCreator thumbnailCreator = m_videoComponentFactory.CreatePresenterItemThumbnailCreator())
                {
                    ThumbnailDescriptor descriptor = new ThumbnailDescriptor
                    {
                        MaxSize = 1280,
                        DestPath = new Uri(System.IO.Path.Combine(presenterItemScene.MediaRootDir, "SceneThumbnail" + presenterItemScene.Id + ".jpg"))
                    };

                    thumbnailCreator.CreateThumbnail(presenterItemScene, descriptor);
                }
            }

            m_presenterContext.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(m_currentMatch, true);

            // Inform that this is an imported match with local media
            m_currentMatch.MediaAreLocal = true;

            // Save updated new match info to database
            ((IPresenterItemPersist)m_currentMatch).UpdateDB(PresenterItemPropertyEnum.All);

            // We want to make sure to ignore this after a successful imported to ignore file deletion if applicable
            DiscardMatch(false);
        }

        protected void DiscardMatch(bool delete)
        {
            try
            {
                if (m_currentMatch != null)
                {
                    if (delete == true)
                    {
                        m_currentMatch.DeleteMatch();
                    }
                    m_currentMatch = null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(Logger, "Failed committing downloaded document", ex, 0);
            }
        }

        private IMediaConversionJob GetNextJobToConfigure()
        {
            foreach (IMediaConversionJob job in this.m_mediaConversionManager.GetJobsInSession(this.m_conversionJobSessionId))
            {
                if ((job.State != ConversionJobState.Completed) &&
                    (job.State != ConversionJobState.Failed))
                    return job;
            }

            return null;
        }

        protected void RemoveConversionJobs()
        {
            foreach (IMediaConversionJob job in this.m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId))
            {
                job.ConversionJobModified -= OnConversionJobModified;
                job.ConversionJobFailed -= OnConversionJobFailed;
                job.ConversionJobCompleted -= OnConversionJobCompleted;
            }

            this.m_mediaConversionManager.RemoveJobsOfSession(m_conversionJobSessionId);
        }

        public void ClearFiles()
        {
            foreach (IMediaConversionJob job in m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId))
            {
                if ((job.Target != null) &&
                    File.Exists(job.Target.LocalPath))
                {
                    LogInfo(string.Format("DocumentMediaConverter: deleting generated/converted file {0}", job.Target.LocalPath));

                    File.Delete(job.Target.LocalPath);
                }
            }
        }

        /// <summary>
        /// Starts the next job.
        /// </summary>
        /// <returns></returns>
        protected bool StartNextJob()
        {
            foreach (IMediaConversionJob job in m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId))
            {
                if ((job.State == ConversionJobState.Waiting) ||
                     (job.State == ConversionJobState.New))
                {
                    // Setup for new job
                    ConfigureNextJob(job);

                    // We can start it now
                    m_currentJob = job;

                    // Ensure just before resume call that the processsed ive flag is cleared since we use this flag as a 'hand shake'
                    ResetAsyncCallResponse();

                    m_currentJob.Resume();

                    // We can update now the name of the worker
                    Name = m_currentJob.DisplayName;

                    // We can update now the description of the worker
                    Description = m_currentJob.Description;

                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Called when [job completed].
        /// </summary>
        /// <param name="job">The job.</param>
        protected void OnConversionJobCompleted(IMediaConversionJob job)
        {
            try
            {
                if (job.State == ConversionJobState.Completed)
                {
                    // Commit converted media and create match
                    CommitMatch(job.Target.LocalPath);

                    // Ensure async wait callback event is signalled so that we can continue
                    AcknowledgeAsyncCallResponse();
                }
                else if (job.State == ConversionJobState.Cancelled)
                {
                    Cancel();
                }
            }
            catch (Exception ex)
            {
                Error = ex;

                // Ensure async wait callback event is signalled so that we can continue
                AcknowledgeAsyncCallResponse();
            }
        }

        protected void OnConversionJobFailed(IMediaConversionJob job)
        {
            Error = job.Error;

            // Ensure async wait callback event is signalled so that we can continue
            AcknowledgeAsyncCallResponse();
        }

        protected void OnConversionJobModified(IMediaConversionJob job, string propertyName)
        {
            if (propertyName == "Description")
            {
                Description = job.Description;
            }
            else if (propertyName == "DisplayName")
            {
                Name = job.DisplayName;
            }
            else if (propertyName == "Progress")
            {
                NotifyBackgroundWorkModified("Progress");
            }
            else if (propertyName == "State")
            {
                if (job.State == ConversionJobState.Suspended)
                {
                    Suspend();
                }
                else if (job.State == ConversionJobState.Cancelled)
                {
                    Cancel();
                }
            }
        }
        #endregion
    }
}
