using Renmevik.Component.Media;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.Session;
using Renmevik.Publishing.MediaGenerationService;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renmevik.Publishing.MediaGenerationService
{
    public class MediaGenerationManager : IMediaGenerationManager
    {
        #region Singleton
        private static MediaGenerationManager m_singleton = new MediaGenerationManager();

        /// <summary>
        /// Singleton Pattern
        /// </summary>
        public static IMediaGenerationManager Instance
        {
            get
            {
                if (null == m_singleton)
                {
                    m_singleton = new MediaGenerationManager();
                }
                return m_singleton;
            }
        }
        #endregion singleton

        #region IMediaGenerationManager Members

        public IMediaGenerationJob CreateJob(MediaGenerationType type)
        {
            return CreateJobInSession(Guid.Empty, type);
        }

        /// <summary>
        /// Creates a job and adds it to the batchservice
        /// </summary>
        /// <param name="sessionId">guid uniquely identifying the session this job is created in. Guid.Empty may lead to unstable behavior, avoid if possible</param>
        /// <param name="type">type of job to create</param>
        /// <returns>new job</returns>
        public IMediaGenerationJob CreateJobInSession(Guid sessionId, MediaGenerationType type)
        {
            IMediaGenerationJob job = null;

            // Lock object to avoid race conditions
            lock (m_mediaGenerationJobLock)
            {
                switch (type)
                {
                    case MediaGenerationType.Thumbnail:
                        ConditionalImageCreatorInstantiate();
                        job = new ThumbnailGeneratorJob(sessionId, m_imageCreator);
                        job.Logger = Logger;                        
                        break;
                    default:
                        throw new NotSupportedException(string.Format("Job of type {0} is not supported yet", type));                        
                }
                // add job to manager
                m_mediaGenerationJobs.Add(job.Id, job);
            }

            return job;
        }

        /// <summary>
        /// returns all jobs in a session.
        /// clients of this service should try to choose GUIDs unlikely to occur to avoid clashing with others.
        /// </summary>
        /// <param name="sessionId">guid of the session</param>
        /// <returns>the list of jobs in the cover of IMediaGenerationJobSession</returns>
        public IMediaGenerationJobSession GetJobsInSession(Guid sessionId)
        {
            lock (m_mediaGenerationJobLock)
            {
                if (sessionId == Guid.Empty)
                {
                    throw new ArgumentException("Invalid identifier (empty)");
                }

                MediaGenerationJobSession res = new MediaGenerationJobSession();

                foreach (KeyValuePair<Guid, IMediaGenerationJob> job in m_mediaGenerationJobs)
                {
                    if (job.Value.SessionId == sessionId)
                    {
                        res.Add(job.Value);
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// removes all finished, cancelled or failed jobs in a session
        /// </summary>
        /// <param name="sessionIdentifier">the session to be removed</param>
        public void RemoveJobsOfSession(Guid sessionIdentifier)
        {
            IMediaGenerationJobSession jobsInSession = GetJobsInSession(sessionIdentifier);

            foreach (IMediaGenerationJob job in jobsInSession)
            {
                if (job.IsRunning) { continue; }
                RemoveJob(job.Id);
            }
        }

        /// <summary>
        /// gets a wrapper object for a job identified by guid of its datamodel.
        /// clients of this service should try to choose GUIDs unlikely to occur to avoid clashing with others.
        /// </summary>
        /// <param name="identifier">guid of the job (this is NOT the guid of the session it belongs to!)</param>
        /// <returns>the wrapping MediaGeneratorJob or null, if there is no such job</returns>
        public IMediaGenerationJob GetJob(Guid identifier)
        {
            lock (m_mediaGenerationJobLock)
            {
                if (identifier == Guid.Empty)
                {
                    throw new ArgumentException("Invalid identifier (empty)");
                }

                if (!m_mediaGenerationJobs.ContainsKey(identifier))
                {
                    return null;
                }

                return m_mediaGenerationJobs[identifier];
            }
        }

        /// <summary>
        /// removes a job from the queue
        /// </summary>
        /// <param name="identifier">guid of the job</param>
        public void RemoveJob(Guid identifier)
        {
            lock (m_mediaGenerationJobLock)
            {
                if (GetJob(identifier) == null) { return; }

                // do not remove alive jobs
                if (m_mediaGenerationJobs[identifier].IsRunning)
                {
                    throw new InvalidOperationException("Cannot remove job while it is running");
                }

                // remove the job from the list.
                m_mediaGenerationJobs.Remove(identifier);
                
                ConditionalImageCreatorDispose();
            }
        }

        private Renmevik.Component.Media.IVideoComponentFactory m_videoComponentFactory = null;
        public Renmevik.Component.Media.IVideoComponentFactory VideoComponentFactory
        {
            set { m_videoComponentFactory = value; }
        }

        private IImageCreator m_imageCreator = null;

        private IMediaManager m_mediaManager = null;
        public IMediaManager MediaManager
        {
            set { m_mediaManager = value; }
        }

        private Dictionary<Guid, IMediaGenerationJob> m_mediaGenerationJobs = new Dictionary<Guid, IMediaGenerationJob>();

        /// <summary>
        /// Object used to lock job operations
        /// </summary>
        private object m_mediaGenerationJobLock = new object();

        private IComponentLogger m_logger = null;
        public IComponentLogger Logger
        {
            get { return m_logger; }
            set { m_logger = value; }
        }

        #endregion

        private void ConditionalImageCreatorInstantiate()
        {
            if (null == m_imageCreator)
            {
                if (null == m_videoComponentFactory)
                {
                    throw new InvalidOperationException("Please configure videocomponent factory");
                }
                LogHelper.LogInfo(Logger, "MediaGenerationManager: Instantiating IImageCreator");
                m_imageCreator = m_videoComponentFactory.CreateImageCreator();                
            }
        }

        private void ConditionalImageCreatorDispose()
        {
            if (null != m_imageCreator 
                && m_mediaGenerationJobs.Count == 0)
            {
                LogHelper.LogInfo(Logger, "MediaGenerationManager: Disposing IImageCreator");
                m_imageCreator.Dispose();
                m_imageCreator = null;
            }
        }
    }
}
