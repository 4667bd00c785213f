/*
 * Keeps a registry of background transfer jobs keyed by job id and sorts exceptions from service
 * calls so that callers can decide whether to retry. Subclasses create the jobs. Callers look up
 * one job or all jobs of a session, and remove jobs that are no longer alive. Removing a session
 * also drops its stored credentials. The exception helpers read the numeric error code from a
 * library service fault's detail.
 */
using System;
using System.Collections.Generic;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.Publishing.BackgroundTransferService
{    
    public abstract class BackgroundTransferJobManager : IBackgroundTransferManager
    {
        #region Logging support
        /// <summary>
        /// The field is static, so setting Logger on any manager replaces the logger for every
        /// instance.
        /// </summary>
        protected static IComponentLogger m_logger;

        public IComponentLogger Logger { 
            set { m_logger = value; }
            get { return m_logger; }
        }
        #endregion

        /// <summary>
        /// Returns true only for a FaultException&lt;RenmevikLibraryServiceFault&gt; whose Detail
        /// is non-null. Any other input, including null (the is test fails on null), leaves
        /// errorCode at -1 and returns false.
        /// </summary>
        public static bool TryGetFaultExceptionErrorCode(Exception exception, out int errorCode)
        {
            errorCode = -1;

            if (exception is System.ServiceModel.FaultException<RenmevikLibraryServiceFault>)
            {
                System.ServiceModel.FaultException<RenmevikLibraryServiceFault> ex =
                    exception as System.ServiceModel.FaultException<RenmevikLibraryServiceFault>;
                if (ex.Detail != null)
                {
                    errorCode = ex.Detail.ErrorCode;
                    return true;
                }
            }

            return false;
        }

        public static bool IsInvalidTokenError(Exception exception)
        {
            int fault;
            bool hasFaultCode = TryGetFaultExceptionErrorCode(exception, out fault);

            // For example, a library fault carrying TokenInvalid gives true, while a plain
            // WebException gives false, since it has no fault code.
            return hasFaultCode && fault == (int)RenmevikErrorCode.TokenInvalid;
        }

        public static bool IsNetworkException(Exception exception)
        {
            if (exception is System.ServiceModel.FaultException)
            {
                Int32 faultErrorCode;
                if (BackgroundTransferJobManager.TryGetFaultExceptionErrorCode(exception, out faultErrorCode))
                {
                    // in case of these errors, do not return as network exceptions because
                    // we are have a valid connection to the library server and this 
                    // error needs to be analyzed to get to the root cause or we may
                    // create an infinite loop that prevents anything from working 
                    if (faultErrorCode == (Int32)RenmevikErrorCode.MediaStreamingInvalidToken ||
                        faultErrorCode == (Int32)RenmevikErrorCode.DCPInvalidToken)
                        return false;
                }
            }
        
            // ActionNotSupportedException and FaultException both derive from
            // CommunicationException. The first is excluded explicitly. Any fault that passed the
            // token check above, such as one carrying TokenInvalid, still counts as a network
            // exception.
            return 
                !(exception is System.ServiceModel.ActionNotSupportedException) &&
                ((exception is System.ServiceModel.EndpointNotFoundException) ||
                (exception is System.ServiceModel.CommunicationException) ||
                (exception is System.Net.WebException));
        }

        public static bool IsTimeOutException(Exception exception)
        {
            return (exception is TimeoutException);
        }

        public IBackgroundTransferJob GetJob(Guid identifier)
        {
            // Both the empty-id check and the lookup run under the lock that guards the job
            // dictionary. An unknown id returns null rather than throwing.
            lock (m_transferJobLock)
            {
                if (identifier == Guid.Empty)
                    throw new ArgumentException("Invalid identifier (empty)");

                if (!m_backgroundTransferJobs.ContainsKey(identifier))
                    return null;

                return m_backgroundTransferJobs[identifier];
            }
        }

        public IJobSession GetJobsInSession(Guid sessionId)
        {
            lock (m_transferJobLock)
            {
                if (sessionId == Guid.Empty)
                    throw new ArgumentException("Invalid identifier (empty)");

                List<IBackgroundTransferJob> jobs = new JobsSession();
                // This is a linear scan over every registered job, collecting those whose
                // SessionId matches.
                foreach (KeyValuePair<Guid, IBackgroundTransferJob> transferJob in m_backgroundTransferJobs)
                {
                    if (transferJob.Value.SessionId == sessionId)
                        jobs.Add(transferJob.Value);
                }

                return jobs as IJobSession;
            }
        }

        public void RemoveJob(Guid identifier)
        {
            lock (m_transferJobLock)
            {
                if (!m_backgroundTransferJobs.ContainsKey(identifier))
                    return;

                // A job that reports IsAlive makes the call log an error and throw, leaving the
                // registry unchanged.
                if (m_backgroundTransferJobs[identifier].IsAlive)
                {
                    LogHelper.LogError(m_logger, string.Format("Attempting to remove running  job {0}", identifier));
                    throw new BackgroundTransferException(BackgroundTransferExceptionCode.CannotRemoveRunningJob);
                }

                m_backgroundTransferJobs.Remove(identifier);
            }
        }

        public void RemoveJobsOfSession(Guid sessionId)
        {
            // The session's jobs come back as a separate list, so removing them from the
            // dictionary does not disturb this loop. Each RemoveJob takes the lock on its own, so
            // a live job stops the loop: the earlier jobs are already gone, and the credentials
            // are kept.
            IJobSession sessionJobs = GetJobsInSession(sessionId);
            foreach (IBackgroundTransferJob backgroundTransferJob in sessionJobs)
            {
                RemoveJob(backgroundTransferJob.Id);
            }

            if (m_sessionsCredentials.ContainsKey(sessionId))
                m_sessionsCredentials.Remove(sessionId);
        }

        public abstract IBackgroundTransferJob CreateJob();
        public abstract IBackgroundTransferJob CreateJobInSession(Guid sessionId);

        /// <summary>
        /// Jobs are keyed by their Id, and credentials are keyed by session id.
        /// </summary>
        protected Dictionary<Guid, IBackgroundTransferJob> m_backgroundTransferJobs = new Dictionary<Guid, IBackgroundTransferJob>();
        protected Dictionary<Guid, IBackgroundTransferCredentials> m_sessionsCredentials = new Dictionary<Guid, IBackgroundTransferCredentials>();
        protected object m_transferJobLock = new Object();
    }
}
