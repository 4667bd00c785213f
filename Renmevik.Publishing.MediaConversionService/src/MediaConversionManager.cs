using System;
using System.Collections.Generic;
using Renmevik.Component.Media;

namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// The program's media conversion jobs, grouped by session.
    /// </summary>
    public class MediaConversionManager : IMediaConversionManager
    {
        #region Singleton
        private static MediaConversionManager m_singleton = new MediaConversionManager();

        /// <summary>
        /// Singleton Pattern
        /// </summary>
        public static IMediaConversionManager Instance
        {
            get
            {
                if (null == m_singleton)
                {
                    m_singleton = new MediaConversionManager();
                }
                return m_singleton;
            }
        }
        #endregion

        private readonly List<MediaConversionJob> m_jobs = new List<MediaConversionJob>();

        private IVideoComponentFactory m_videoComponentFactory = null;

        #region IMediaConversionManager Members

        public IVideoComponentFactory VideoComponentFactory
        {
            set { m_videoComponentFactory = value; }
        }

        public IMediaConversionJob CreateJobInSession(Guid sessionId, MediaType mediaType)
        {
            if (null == m_videoComponentFactory)
            {
                throw new InvalidOperationException("Please configure videocomponent factory");
            }
            MediaConversionJob job = mediaType == MediaType.Video
                ? new VideoConversionJob(sessionId, m_videoComponentFactory)
                : new MediaConversionJob(sessionId, mediaType, m_videoComponentFactory);
            lock (m_jobs)
            {
                m_jobs.Add(job);
            }
            return job;
        }

        public IConversionJobSession GetJobsInSession(Guid sessionId)
        {
            ConversionJobSession session = new ConversionJobSession();
            lock (m_jobs)
            {
                foreach (MediaConversionJob job in m_jobs)
                {
                    if (job.SessionId == sessionId)
                    {
                        session.Add(job);
                    }
                }
            }
            return session;
        }

        public void RemoveJobsOfSession(Guid sessionId)
        {
            foreach (MediaConversionJob job in GetJobsInSession(sessionId))
            {
                job.Release();
                lock (m_jobs)
                {
                    m_jobs.Remove(job);
                }
            }
        }

        #endregion
    }
}
