/*
 * Holds the single manager that creates HTTP/HTTPS download jobs and registers them in the shared
 * job table under m_transferJobLock. It also offers a task factory whose scheduler is built with
 * concurrency level 1, which download jobs use for background size queries. IsNetworkException is
 * the test that download jobs use to decide whether a failed request or read is retried or given
 * up.
 */
using System;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.ServiceModel;
using Renmevik.Common;
using Renmevik.MediaServerUploadService.Core;

namespace Renmevik.Publishing.BackgroundTransferService
{
    public class BackgroundDownloadManager : BackgroundTransferJobManager, IBackgroundDownloadManager
    {
        /// <summary>
        /// Reached through Instance, which creates it on first access.
        /// </summary>
        private static IBackgroundDownloadManager m_singleton;
        /// <summary>
        /// Created lazily inside the getter below, under the same lock used for the job table.
        /// </summary>
        private TaskFactory m_nonConcurrentTaskFactory;

        /// <summary>
        /// Private, so the only way to get a manager is through Instance.
        /// </summary>
        private BackgroundDownloadManager()
            : base()
        {
        }

        public bool SupportsScheme(string scheme)
        {
            // The match ignores case, so "HTTPS" is accepted, while "ftp" or "file" return false.
            return scheme.ToLower() == "http" || scheme.ToLower() == "https";
        }

        /// <summary>
        /// Retrieve the task factory singleton which enforce single threaded concurrency.
        /// </summary>
        public TaskFactory NonConcurrentTaskFactory
        {
            get
            {
                // Creates a task factory with "1" concurrency. 
                lock (m_transferJobLock)
                {
                    // Checking under the lock means one factory is built and shared by every
                    // caller.
                    if (m_nonConcurrentTaskFactory == null)
                    {
                        // The scheduler is limited to level 1, so the HEAD-size tasks queued by
                        // download jobs run one after another.
                        var nonConcurrentTask = new LimitedConcurrencyLevelTaskScheduler(1);
                        m_nonConcurrentTaskFactory = new TaskFactory(nonConcurrentTask);
                    }
                    return m_nonConcurrentTaskFactory;
                }
            }
        }

        public override IBackgroundTransferJob CreateJob()
        {
            lock (m_transferJobLock)
            {
                IBackgroundTransferJob result = new BackgroundDownloadJob(BackgroundTransferJobManager.m_logger);
                // The table is keyed by job Id, and Dictionary.Add throws if that Id is already
                // present.
                m_backgroundTransferJobs.Add(result.Id, result);
                return result;
            }
        }

        public override IBackgroundTransferJob CreateJobInSession(Guid sessionId)
        {
            lock (m_transferJobLock)
            {
                IBackgroundTransferJob result = new BackgroundDownloadJob(sessionId, BackgroundTransferJobManager.m_logger);
                m_backgroundTransferJobs.Add(result.Id, result);

                // Credentials registered for the session are copied onto the new job. Without
                // them, the job's Credentials stay null until set later.
                if (m_sessionsCredentials.ContainsKey(sessionId))
                {
                    result.Credentials = m_sessionsCredentials[sessionId];
                }

                return result;
            }
        }

        public static IBackgroundDownloadManager Instance
        {
            get
            {
                if (m_singleton == null)
                {
                    m_singleton = new BackgroundDownloadManager();
                }
                return m_singleton;
            }
        }

        /// <summary>
        /// Checks whether or not an exception is caused by network problem.
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static bool IsNetworkException(Exception exception)
        {
            // Special case, some of the time the service can timeout because of the large file. In such case,
            // we do not want to retry the work.
            if (exception is System.ServiceModel.FaultException)
            {
                // When the message is not an integer, int.TryParse sets code to 0, so the -1
                // starting value never survives the call.
                int code = -1;
                int.TryParse((exception as System.ServiceModel.FaultException).Message, out code);
                if (code == (int)ServerErrors.SourceFileInUse)
                {
                    return false;
                }
            }

            // ActionNotSupportedException derives from CommunicationException, so it has to be
            // excluded here, before the type list below. Any other FaultException derives from
            // CommunicationException too, so it falls through and counts as a network fault.
            if (exception is System.ServiceModel.ActionNotSupportedException)
            {
                return false;
            }
            // A true result lets the download job wait and retry, up to its attempt limit.
            return
                exception is System.ServiceModel.EndpointNotFoundException ||
                exception is System.ServiceModel.CommunicationException ||
                exception is System.Net.WebException ||
                exception is System.IO.IOException ||
                exception is System.TimeoutException ||
                exception is System.ObjectDisposedException; // Occurs during "Sweeping" of recently completed tasks.
        }
    }

}
