/*
 * Manages upload jobs and the remote upload sessions they belong to, as the single process-wide
 * client of the upload-context web service. Jobs are registered in the inherited job table, and a
 * job created in an already open session picks up that session's credentials at once. Opening a
 * session asks the service for an upload context, stores the returned credentials under the
 * session id and copies them onto every job already in that session. A close removes the stored
 * credentials only on success, while an abort removes them and clears the jobs' credentials
 * whatever the outcome. Async forms report through events, and blocking forms wait on a handle and
 * rethrow the service error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Web;
using Renmevik.MediaServerUploadService.Core;
using Renmevik.Model.WebSession;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Thread safe singleton in charge of managing background upload sessions and jobs.
    /// It is the client gateway to the media server.
    /// </summary>
    public class BackgroundUploadManager : BackgroundTransferJobManager, IBackgroundUploadManager
    {
        #region members

        /// <summary>
        /// Created lazily by Instance under m_singletonLock and null until the first read.
        /// </summary>
        private static IBackgroundUploadManager m_singleton;

        private static readonly object m_singletonLock = new object();

        // The maximum number of time to try uploading the media file
        private const int MAX_NBR_ATTEMPTS = 5;

        // Upload retry wait time in milliseconds
        private const int WAIT_BEFORE_RETRY = 60000;

        #endregion

        #region constructor
        /// <summary>
        /// Private, so Instance is the only way to obtain a manager.
        /// </summary>
        private BackgroundUploadManager()
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns the singleton.
        /// </summary>
        public static IBackgroundUploadManager Instance
        {
            get
            {
                // The whole check-and-create runs under the lock, so concurrent first reads share
                // one instance; every later read still takes the lock.
                lock (m_singletonLock)
                {
                    if (m_singleton == null)
                    {
                        m_singleton = new BackgroundUploadManager();
                    }

                    return m_singleton;
                }
            }
        }

        public override IBackgroundTransferJob CreateJob()
        {
            // Uses the same lock as CreateJobInSession, so the job table is never updated by two
            // creators at once.
            lock (m_transferJobLock)
            {
                // The job has no session, so no credentials are assigned here.
                IBackgroundTransferJob retval = new BackgroundUploadJob(m_logger);
                m_backgroundTransferJobs.Add(retval.Id, retval);
                return retval;
            }
        }

        public override IBackgroundTransferJob CreateJobInSession(Guid sessionId)
        {
            lock (m_transferJobLock)
            {
                // The job is registered first, so an open callback that runs later finds it
                // through GetJobsInSession and gives it the credentials.
                IBackgroundTransferJob retval = new BackgroundUploadJob(sessionId, m_logger);
                m_backgroundTransferJobs.Add(retval.Id, retval);

                // If the session is opened, the job is associated with the session's credentials
                if (m_sessionsCredentials.ContainsKey(sessionId))
                {
                    retval.Credentials = m_sessionsCredentials[sessionId];
                }

                return retval;
            }
        }
        #endregion

        #region public methods for opening remote sessions

        /// <summary>
        /// Events triggered when one session has been successfully closed (or fails).
        /// Used when that session was not opened synchronously.
        /// </summary>

        public event SessionEventHandler SessionClosed;

        /// <summary>
        /// Events triggered when one session has been successfully opened (or fails).
        /// Used when that session was not opened synchronously.
        /// </summary>

        public event SessionEventHandler SessionOpened;

        /// <summary>
        /// Events triggered when one session has been successfully aborted (or fails).
        /// </summary>

        public event SessionEventHandler SessionAborted;

        public void OpenSessionAsync(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken)
        {
            // Passing null makes the remote root folder default to the document id.
            OpenSessionAsync(sessionIdentifier, documentId, collectionId, securityToken, null);
        }

        public void OpenSessionAsync(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken, string remoteRootFolder)
        {
            var request = new CBSUploadContextRequest();
            request.DocumentGuid = documentId;
            // A null or empty folder falls back to the document Guid's string form.
            request.RootFolder = string.IsNullOrEmpty(remoteRootFolder) ? documentId.ToString() : remoteRootFolder;

            // Captured by the completion lambda, so the count survives across retries issued from
            // inside the callback.
            int nbrOfAttempts = 0;

            var uploadContextService = WebServiceClient.Create();
            // Both success and failure arrive here, and the caller learns the outcome only through
            // SessionOpened, whose third argument is null on success.
            uploadContextService.CreateMediaUploadSessionContextCompleted += (sender, e) =>
            {
                if (e.Error == null)
                {
                    // Sets the static host address on the adapter type, which the close and abort
                    // methods rely on when they create new adapters.
                    UploadContextServiceClientAdapter.Hostaddress = e.Result.MediaServerAddress;
                    IJobSession transferJobsInSession = GetJobsInSession(sessionIdentifier);
                    BackgroundTransferCredentials credentials = new BackgroundTransferCredentials(e.Result);
                    // Stored before the jobs are updated, so CreateJobInSession calls made from
                    // now on also attach these credentials.
                    m_sessionsCredentials.Add(sessionIdentifier, credentials);
                    foreach (var backgroundTransferJob in transferJobsInSession)
                    {
                        backgroundTransferJob.Credentials = credentials;
                    }

                    // Trigger sessionOpened event
                    if (SessionOpened != null)
                    {
                        SessionOpened(this, sessionIdentifier, null);
                    }
                }
                else
                {
                    string message = string.Format("BackgroundUploadManager has failed initiating the upload session. Error is {0}", e.Error);
                    LogHelper.LogError(m_logger, message);

                    // Only network and timeout errors are retried; any other error goes straight
                    // to the give-up path below.
                    if (IsNetworkException(e.Error) || IsTimeOutException(e.Error))
                    {
                        // The first call is not counted: failures retry with the count at 0
                        // through 4, so six calls are made in all, and the sixth failure gives up,
                        // logging attempt 5 of 5.
                        if (nbrOfAttempts < MAX_NBR_ATTEMPTS)
                        {
                            message = string.Format("Error is due to a timeout or network problem. Retrying  (attempt: {0} of {1})", nbrOfAttempts, MAX_NBR_ATTEMPTS);
                            LogHelper.LogWarning(m_logger, message);
                            // Only network errors wait; a timeout retries at once, while a network
                            // error blocks the thread running this callback for one minute before
                            // retrying.
                            if (IsNetworkException(e.Error))
                            {
                                message = string.Format("Error is network problem. Waiting before retrying");
                                LogHelper.LogWarning(m_logger, message);
                                WaitBeforeRetry();
                            }
                            nbrOfAttempts++;
                            // Reissues the request on the same client, so this same handler
                            // receives the retry's result; the return keeps SessionOpened from
                            // firing for the failed attempt.
                            uploadContextService.CreateMediaUploadSessionContextAsync(collectionId, request, securityToken, sessionIdentifier);
                            return;
                        }
                    }

                    message = string.Format("Error is either not due to a timeout/network problem or max. nbr. of attempts exceeded (attempt: {0} of {1}). Giving up", nbrOfAttempts, MAX_NBR_ATTEMPTS);
                    LogHelper.LogException(m_logger, message, e.Error);

                    if (SessionOpened != null)
                    {
                        // Raised only once retries are exhausted or the error is of another kind,
                        // with the failure converted from the completion arguments.
                        SessionOpened(this, sessionIdentifier, BackgroundTransferException.GetWebResultException(e));
                    }
                }

            };
            // Starts the first request and returns immediately; all further work happens in the
            // callback.
            uploadContextService.CreateMediaUploadSessionContextAsync(collectionId, request, securityToken, sessionIdentifier);
        }

        public void OpenSession(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken)
        {
            OpenSession(sessionIdentifier, documentId, collectionId, securityToken, null);
        }

        /// <summary>
        /// Blocking counterpart of OpenSessionAsync: it makes no retries and raises no
        /// SessionOpened; the service error is instead rethrown on the caller's thread.
        /// </summary>
        public void OpenSession(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken, string remoteRootFolder)
        {
            var request = new CBSUploadContextRequest();
            request.DocumentGuid = documentId;
            request.RootFolder = string.IsNullOrEmpty(remoteRootFolder) ? documentId.ToString() : remoteRootFolder;

            // Manual reset, and set by the callback on both paths, so the WaitOne below returns
            // only after the outcome is recorded.
            var responseAcknowledged = new EventWaitHandle(false, EventResetMode.ManualReset);
            Exception responseException = null;

            var uploadContextService = WebServiceClient.Create();
            uploadContextService.CreateMediaUploadSessionContextCompleted += (sender, e) =>
            {
                if (e.Error == null)
                {
                    UploadContextServiceClientAdapter.Hostaddress = e.Result.MediaServerAddress;
                    IJobSession transferJobsInSession = GetJobsInSession(sessionIdentifier);
                    BackgroundTransferCredentials credentials = new BackgroundTransferCredentials(e.Result);
                    m_sessionsCredentials.Add(sessionIdentifier, credentials);
                    foreach (var backgroundTransferJob in transferJobsInSession)
                    {
                        backgroundTransferJob.Credentials = credentials;
                    }
                }
                else
                {
                    string message = string.Format("BackgroundUploadManager has failed initiating the upload session. Error is {0}", e.Error);
                    LogHelper.LogError(m_logger, message);

                    // Kept for rethrowing once the waiting thread resumes.
                    responseException = e.Error;
                }

                responseAcknowledged.Set();
            };
            uploadContextService.CreateMediaUploadSessionContextAsync(collectionId, request, securityToken, sessionIdentifier);
            // Waits with no timeout until the completion callback has run.
            responseAcknowledged.WaitOne();

            responseAcknowledged.Close();
            responseAcknowledged.Dispose();

            if (responseException != null)
            {
                throw responseException;
            }
        }

        /// <summary>
        /// Variant keyed by a channel id: the root folder is always the document id, and like
        /// OpenSession it blocks and rethrows, but on success it also raises SessionOpened before
        /// releasing the caller.
        /// </summary>
        public void OpenSessionForContentPool(Guid sessionIdentifier, Guid documentId, long channelId, string securityToken)
        {
            var request = new CBSUploadContextRequest();
            request.DocumentGuid = documentId;
            request.RootFolder = documentId.ToString();

            // Set on both the success and failure paths of the callback, so the wait below always
            // ends once the service answers.
            var responseAcknowledged = new EventWaitHandle(false, EventResetMode.ManualReset);
            Exception responseException = null;
            var uploadContextService = WebServiceClient.Create();
            uploadContextService.CreateMediaUploadSessionContextForContentPoolCompleted += (sender, e) =>
            {
                if (e.Error == null)
                {
                    UploadContextServiceClientAdapter.Hostaddress = e.Result.MediaServerAddress;
                    IJobSession transferJobsInSession = GetJobsInSession(sessionIdentifier);
                    BackgroundTransferCredentials credentials = new BackgroundTransferCredentials(e.Result);
                    m_sessionsCredentials.Add(sessionIdentifier, credentials);
                    foreach (var backgroundTransferJob in transferJobsInSession)
                    {
                        backgroundTransferJob.Credentials = credentials;
                    }

                    // Trigger sessionOpened event
                    if (SessionOpened != null)
                    {
                        SessionOpened(this, sessionIdentifier, null);
                    }
                }
                else
                {
                    string message = string.Format("BackgroundUploadManager has failed initiating the upload session. Error is {0}", e.Error);
                    LogHelper.LogError(m_logger, message);
                    responseException = e.Error;
                }
                responseAcknowledged.Set();
            };
            // Starts the content-pool request and then blocks until the callback sets the handle.
            uploadContextService.CreateMediaUploadSessionContextForContentPoolAsync(channelId, request, securityToken, sessionIdentifier);
            responseAcknowledged.WaitOne();

            responseAcknowledged.Close();
            responseAcknowledged.Dispose();

            if (responseException != null)
            {
                throw responseException;
            }
        }

        /// <summary>
        /// Asynchronously closes a transfer session. The user is responsible for subscribing to the
        /// SessionClosed events in order to know when the session was properly closed.
        /// </summary>
        /// <param name="sessionId"></param>
        public void CloseSessionAsync(Guid sessionId)
        {
            int nbrOfAttempts = 0;

            // Only sessions whose credentials are held can be closed, so an unknown or already
            // closed id fails at once.
            if (!m_sessionsCredentials.ContainsKey(sessionId))
            {
                throw new ArgumentException();
            }

            var uploadContextEndRequest = new UploadContextEndOrAbortRequest();

            // The adapter talks to the host address stored by the most recent successful open.
            var uploadContextService = new UploadContextServiceClientAdapter();
            uploadContextService.EndUploadContextCompleted += (sender, e) =>
            {
                if (e.Error == null)
                {
                    // The session has been properly closed remove its completitude from the list
                    if (m_sessionsCredentials.ContainsKey(sessionId))
                    {
                        m_sessionsCredentials.Remove(sessionId);
                    }

                    // Trigger sessionClosed event
                    if (SessionClosed != null)
                    {
                        SessionClosed(this, sessionId, null);
                    }
                }
                else
                {
                    string message = string.Format("BackTransferJobManager has failed closing transfer session. Error is {0}", e.Error);
                    LogHelper.LogError(m_logger, message);

                    // Same retry policy as the async open: only network or timeout errors retry,
                    // up to five times after the first call, and only network errors wait a minute
                    // first.
                    if (IsNetworkException(e.Error) || IsTimeOutException(e.Error))
                    {
                        if (nbrOfAttempts < MAX_NBR_ATTEMPTS)
                        {
                            message = string.Format("Error is due to a timeout or network problem. Retrying  (attempt: {0} of {1})", nbrOfAttempts, MAX_NBR_ATTEMPTS);
                            LogHelper.LogWarning(m_logger, message);
                            if (IsNetworkException(e.Error))
                            {
                                message = string.Format("Error is network problem. Waiting before retrying");
                                LogHelper.LogWarning(m_logger, message);
                                WaitBeforeRetry();
                            }
                            nbrOfAttempts++;
                            // Credentials are looked up again for each retry; nothing in this
                            // method removes them on failure.
                            uploadContextService.EndUploadContextAsync(m_sessionsCredentials[sessionId].SecurityToken, m_sessionsCredentials[sessionId].SymetricEncryptionKey, uploadContextEndRequest, sessionId);
                            return;
                        }
                    }

                    message = string.Format("Error is either not due to a timeout/network problem or max. nbr. of attempts exceeded (attempt: {0} of {1}). Giving up", nbrOfAttempts, MAX_NBR_ATTEMPTS);
                    LogHelper.LogException(m_logger, message, e.Error);

                    // Raised only when no retry is left or the error is of another kind.
                    if (SessionClosed != null)
                    {
                        SessionClosed(this, sessionId, BackgroundTransferException.GetWebResultException(e));
                    }
                }

            };
            // The end request is authenticated with the session's security token and symmetric key
            // from the stored credentials.
            uploadContextService.EndUploadContextAsync(m_sessionsCredentials[sessionId].SecurityToken, m_sessionsCredentials[sessionId].SymetricEncryptionKey, uploadContextEndRequest, sessionId);
        }

        public void CloseSession(Guid sessionId)
        {
            // Same precondition as CloseSessionAsync.
            if (!m_sessionsCredentials.ContainsKey(sessionId))
            {
                throw new ArgumentException();
            }

            var uploadContextEndRequest = new UploadContextEndOrAbortRequest();
            var uploadContextService = new UploadContextServiceClientAdapter();
            Exception responseException = null;
            var serviceResponse = new EventWaitHandle(false, EventResetMode.ManualReset);
            // Blocking close: same success handling as CloseSessionAsync, but no retry and no
            // SessionClosed event; the error is rethrown after the wait.
            uploadContextService.EndUploadContextCompleted += (sender, e) =>
             {
                 if (e.Error == null)
                 {
                     // The session has been properly closed remove its completion from the list
                     if (m_sessionsCredentials.ContainsKey(sessionId))
                     {
                         m_sessionsCredentials.Remove(sessionId);
                     }
                 }
                 else
                 {
                     string message = string.Format("BackTransferJobManager has failed closing transfer session. Error is {0}", e.Error);
                     LogHelper.LogError(m_logger, message);
                     responseException = e.Error;
                 }
                 // Set on every path so the caller's WaitOne never blocks after the service has
                 // answered.
                 serviceResponse.Set();
             };
            uploadContextService.EndUploadContextAsync(m_sessionsCredentials[sessionId].SecurityToken, m_sessionsCredentials[sessionId].SymetricEncryptionKey, uploadContextEndRequest, sessionId);

            serviceResponse.WaitOne();
            serviceResponse.Close();
            serviceResponse.Dispose();

            if (responseException != null)
            {
                throw responseException;
            }
        }

        public void AbortSessionAsync(Guid sessionId)
        {
            // Same precondition as the close methods, since the stored token and key are needed to
            // authenticate the abort.
            if (!m_sessionsCredentials.ContainsKey(sessionId))
            {
                throw new ArgumentException();
            }
            var uploadContextEndRequest = new UploadContextEndOrAbortRequest();
            var uploadContextService = new UploadContextServiceClientAdapter();
            // Unlike a close, an abort drops the credentials and detaches the jobs whatever the
            // service answered, so IsSessionOpened turns false even after a failed abort.
            uploadContextService.AbortUploadContextCompleted += (sender, e) =>
             {
                 // Log anyway if it has failed
                 LogHelper.LogAsyncArguments(m_logger, "BackTransferJobManager has failed aborting transfer session", e);

                 // Passed to SessionAborted as is; AbortSession treats a null result as success.
                 Exception failureException = BackgroundTransferException.GetWebResultException(e);

                 if (m_sessionsCredentials.ContainsKey(sessionId))
                 {
                     m_sessionsCredentials.Remove(sessionId);
                 }

                 // Jobs are no longer associated to this session
                 foreach (var job in GetJobsInSession(sessionId))
                 {
                     // The jobs stay registered, but any later open of the same session must
                     // assign new credentials to them.
                     job.Credentials = null;
                 }

                 if (SessionAborted != null)
                 {
                     SessionAborted(this, sessionId, failureException);
                 }

            };
            uploadContextService.AbortUploadContextAsync(m_sessionsCredentials[sessionId].SecurityToken, m_sessionsCredentials[sessionId].SymetricEncryptionKey, uploadContextEndRequest, sessionId);
        }

        public void AbortSession(Guid sessionId)
        {
            // Same precondition as AbortSessionAsync.
            if (!m_sessionsCredentials.ContainsKey(sessionId))
            {
                throw new ArgumentException();
            }

            var uploadContextEndRequest = new UploadContextEndOrAbortRequest();
            var uploadContextService = new UploadContextServiceClientAdapter();
            Exception responseException = null;
            var serviceResponse = new EventWaitHandle(false, EventResetMode.ManualReset);
            uploadContextService.AbortUploadContextCompleted += (sender, e) =>
            {
                // The same cleanup as AbortSessionAsync follows, but the outcome goes back to the
                // caller by rethrow instead of an event.
                Exception failureException = BackgroundTransferException.GetWebResultException(e);
                // Log anyway if it has failed
                if (failureException != null)
                {
                    LogHelper.LogException(m_logger, "BackTransferJobManager has failed aborting transfer session", failureException);
                    // The raw service error, not the converted failureException, is what gets
                    // rethrown to the caller.
                    responseException = e.Error;
                }

                if (m_sessionsCredentials.ContainsKey(sessionId))
                {
                    m_sessionsCredentials.Remove(sessionId);
                }

                // Jobs are no longer associated to this session
                foreach (var job in GetJobsInSession(sessionId))
                {
                    job.Credentials = null;
                }

                serviceResponse.Set();
            };
            // Starts the abort and then blocks until the callback has done the cleanup and set the
            // handle.
            uploadContextService.AbortUploadContextAsync(m_sessionsCredentials[sessionId].SecurityToken, m_sessionsCredentials[sessionId].SymetricEncryptionKey, uploadContextEndRequest, sessionId);

            serviceResponse.WaitOne();
            serviceResponse.Close();
            serviceResponse.Dispose();

            if (responseException != null)
            {
                throw responseException;
            }
        }

        public bool IsSessionOpened(Guid sessionId)
        {
            // True from a successful open until a successful close or any completed abort.
            return m_sessionsCredentials.ContainsKey(sessionId);
        }
        #endregion

        #region get safe url name

        /// <summary>
        /// Turns a file name into one usable in a URL path, keeping the extension. Trace: 'my
        /// clip.mp4' has the stem 'my clip', which escapes to 'my%20clip', then the '%' replacement
        /// below gives 'my_20clip', and the result is 'my_20clip.mp4'. Because '%' is replaced
        /// after all the escapes, each escape produced here ends up as '_' plus two hex digits.
        /// </summary>
        public static string GetSafeNameForWeb(string name)
        {
            // Remove extension
            string nameNoExt = Path.GetFileNameWithoutExtension(name);

            // Escape unsafe URI characters.
            nameNoExt = Uri.EscapeUriString(nameNoExt);

            // Correct these following characters.
            nameNoExt = nameNoExt.Replace(@"/", Uri.HexEscape('/'));

            // The following characters are courtesy of http://support.microsoft.com/kb/177506.
            nameNoExt = nameNoExt.Replace(@"\", Uri.HexEscape('\\'));
            nameNoExt = nameNoExt.Replace(@":", Uri.HexEscape(':'));
            nameNoExt = nameNoExt.Replace(@"*", Uri.HexEscape('*'));
            nameNoExt = nameNoExt.Replace(@"?", Uri.HexEscape('?'));
            nameNoExt = nameNoExt.Replace(@"""", Uri.HexEscape('"'));
            nameNoExt = nameNoExt.Replace(@"<", Uri.HexEscape('<'));
            nameNoExt = nameNoExt.Replace(@">", Uri.HexEscape('>'));
            nameNoExt = nameNoExt.Replace(@"|", Uri.HexEscape('|'));
            nameNoExt = nameNoExt.Replace(@"#", Uri.HexEscape('#'));
            nameNoExt = nameNoExt.Replace(@"&", Uri.HexEscape('&'));
            nameNoExt = nameNoExt.Replace(@";", Uri.HexEscape(';'));
            nameNoExt = nameNoExt.Replace(@"+", Uri.HexEscape('+'));
            // This one is to correct files with file format .. in the name (option license-.mp4 ??)
            nameNoExt = nameNoExt.Replace(@"..", Uri.HexEscape('.') + Uri.HexEscape('.'));

            ////Forbidden chars for error: #Guid walks outside of base path#
            nameNoExt = nameNoExt.Replace('£', '_');
            // These substitutions run after the '..' rewrite: the stem 'a..b' first becomes
            // 'a%2E%2Eb', then 'a_2E_2Eb' once '%' is replaced.
            nameNoExt = nameNoExt.Replace('€', '_');
            nameNoExt = nameNoExt.Replace('¦', '_');
            nameNoExt = nameNoExt.Replace('#', '_');
            // Runs last among the character swaps, so it also rewrites the '%' of every escape
            // produced above.
            nameNoExt = nameNoExt.Replace('%', '_');

            // Add extension (removed by path.getfilenamewithoutextension)
            string orginalExtension = Path.GetExtension(name);
            // The extension comes from the original name and is appended unescaped; a name without
            // one gets nothing added.
            if (!string.IsNullOrEmpty(orginalExtension))
            {
                nameNoExt += orginalExtension;
            }

            return nameNoExt;
        }
        #endregion

        #region helper method
        /// <summary>
        /// Blocks the calling thread, which in the async methods is the completion callback's
        /// thread, for WAIT_BEFORE_RETRY ms; the handle is never set, so WaitOne ends only by
        /// timing out.
        /// </summary>
        protected void WaitBeforeRetry()
        {
            var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
            waitHandle.WaitOne(WAIT_BEFORE_RETRY);
            waitHandle.Dispose();
        }
        #endregion
    }
}
