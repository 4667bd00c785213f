/*
 * Manages Amazon S3 download jobs through one shared instance and pairs each session identifier
 * with S3 credentials obtained from a web service. A session opens either synchronously, blocking
 * until the service's completion callback runs, or asynchronously, retrying network and timeout
 * failures and reporting the result through SessionOpened. On success the credentials go into the
 * shared session table and into every job already in that session, and CreateJobInSession copies
 * them into jobs created later. Closing or aborting a session only removes its stored credentials.
 * Helpers build an S3 client and a batch delete request from those credentials, which
 * EraseTargetFilesOfSession sends on a background task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon;

using Renmevik.Component.ReporterLib;
using Renmevik.Common;

using System.ServiceModel;
using System.ComponentModel;
using System.Threading;


using System.Threading.Tasks;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Creates AmazonS3DownloadJob instances but keeps its session credentials in the same form
    /// used for uploads, so the delete helpers below read keys from upload job types.
    /// </summary>
    public class AmazonS3DownloadManager : BackgroundTransferJobManager, IBackgroundDownloadManager
    {
        // A static instance of our Transfer Manager
        private static IBackgroundDownloadManager m_singleton;

        // Task factory with a limited concurrency level
        private System.Threading.Tasks.TaskFactory m_nonConcurrentTaskFactory = null;

        // Maximum number of attempts in case of cloud opening failure
        private const int MAX_NBR_ATTEMPTS = 5;

        // Duration to wait before retrying to open the cloud session
        private const int WAIT_BEFORE_RETRY = 60 * 1000;        // = 1 min

        // Event called when a session is closed
        public event Publishing.BackgroundTransferService.SessionEventHandler SessionClosed;

        // Event called when a session is opened (asynchronous)
        public new event Publishing.BackgroundTransferService.SessionEventHandler SessionOpened;

        // Event called when a session is aborted
        public event Publishing.BackgroundTransferService.SessionEventHandler SessionAborted;


        /// <summary>
        /// Each new job receives this value when it is created, so changing it affects only jobs
        /// created afterwards. Existing jobs keep the count they were built with.
        /// </summary>
        private int m_numConcurrentRequests = 1;


        /// <summary>
        /// The constructor is private, so callers obtain the manager only through Instance.
        /// </summary>
        private AmazonS3DownloadManager()
        {
            // Nothing to do
        }

        /// <summary>
        /// Gets the instance corresponding to the singleton
        /// </summary>
        public static IBackgroundDownloadManager Instance
        {
            get
            {
                // The instance is created on the first read and reused by every later read.
                if (m_singleton == null)
                {
                    m_singleton = new AmazonS3DownloadManager();
                }
                return m_singleton;
            }
        }

        public int NumConcurrentRequests
        {
            get { return m_numConcurrentRequests; }
            set { m_numConcurrentRequests = value; }
        }




        /// <summary>
        /// Create a background transfer job.
        /// </summary>
        /// <returns></returns>
        override
        public IBackgroundTransferJob CreateJob()
        {
            // The lock serializes this insertion with other job-table changes and with the async
            // credential hand-off. Jobs created here belong to no session and get no credentials
            // from this method.
            lock (m_transferJobLock)
            {
                IBackgroundTransferJob job = new AmazonS3DownloadJob(BackgroundTransferJobManager.m_logger, m_numConcurrentRequests);
                m_backgroundTransferJobs.Add(job.Id, job);
                return job; ;
            }
        }

        /// <summary>
        /// Create a background Transfer job that belongs to a specific session.
        /// </summary>
        /// <returns></returns>
        override
        public IBackgroundTransferJob CreateJobInSession(Guid sessionId)
        {
            lock (m_transferJobLock)
            {
                IBackgroundTransferJob job = new AmazonS3DownloadJob(sessionId, BackgroundTransferJobManager.m_logger, m_numConcurrentRequests);
                m_backgroundTransferJobs.Add(job.Id, job);
                // If the session was already opened, the job inherits its credentials immediately.
                // Otherwise it receives them later, when the open completes and the stored job
                // list for the session is updated.
                if (m_sessionsCredentials.ContainsKey(sessionId))
                    job.Credentials = m_sessionsCredentials[sessionId];
                return job; ;
            }
        }


        /// <summary>
        /// Use to open a new upload session.
        /// </summary>
        public void OpenSession(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken)
        {
            OpenSession(sessionIdentifier, documentId, collectionId, securityToken, null);
        }

        public void OpenSession(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken, string remoteFolder)
        {
            // A manual-reset handle stays signalled once Set is called, so WaitOne below returns
            // even if the callback finishes before the wait begins.
            using (EventWaitHandle responseAcknowledged = new EventWaitHandle(false, EventResetMode.ManualReset))
            {
                Exception responseException = null;

                Renmevik.Library.Web.CBSUploadContextRequest uploadContextRequest = new Renmevik.Library.Web.CBSUploadContextRequest();
                uploadContextRequest.DocumentGuid = documentId;
                uploadContextRequest.RootFolder = remoteFolder;
                // The request is flagged as a direct upload, and the caller's remoteFolder,
                // possibly null, is sent as the root folder.
                uploadContextRequest.DirectUpload = true;

                Renmevik.Model.WebSession.WebServiceClient cbsServiceAsyncClient = Renmevik.Model.WebSession.WebServiceClient.Create();
                // The handler runs when the web service answers. It records any failure in
                // responseException instead of throwing, because an exception raised on the
                // callback thread would not reach the waiting caller.
                cbsServiceAsyncClient.CreateMediaUploadSessionContextCompleted += (sender, e) =>
                {
                    if (e.Error == null)
                    {
                        IJobSession jobsList = GetJobsInSession(sessionIdentifier);

                        string BucketName = e.Result.AWSBucket;
                        // A successful call without a bucket name counts as a failure. No
                        // credentials are stored, so IsSessionOpened stays false for this session.
                        if (string.IsNullOrEmpty(BucketName))
                        {
                            Exception exc = Renmevik.Component.ReporterLib.ExceptionFactory.CreateException("No AWSBucket, is the channel on the cloud?");
                            LogHelper.LogException(m_logger, exc);
                            responseException = exc;
                        }
                        else
                        {
                            // A non-empty folder supplied by the caller takes precedence. When
                            // remoteFolder is null or empty, the folder validated by the server is
                            // used instead.
                            string rootFolderName = string.IsNullOrEmpty(remoteFolder) ? e.Result.ValidatedRootFolder : remoteFolder;
                            string debugMsg = string.Format("AmazonS3UploadManager::OpenSession succeeded. Root folder name is '{0}'", rootFolderName);
                            LogHelper.LogInfo(m_logger, debugMsg);

                            RegionEndpoint endPoint = GetEndPointFromMediaServerAddress(e.Result.MediaServerAddress);

                            AmazonS3TransferCredentials cred = new AmazonS3TransferCredentials(documentId, BucketName, rootFolderName);
                            cred.AWSAccessKeyId = e.Result.AWSCredentials.AWSAccessKeyId;
                            cred.AWSSecretAccessKey = e.Result.AWSCredentials.AWSSecretAccessKey;
                            cred.AWSSessionToken = e.Result.AWSCredentials.AWSSessionToken;
                            cred.RegionEndPoint = endPoint;

                            // The credentials are stored before the current jobs are updated, so
                            // CreateJobInSession can pick them up for any job created afterwards.
                            m_sessionsCredentials[sessionIdentifier] = cred;

                            foreach (IBackgroundTransferJob job in jobsList)
                            {
                                job.Credentials = cred;
                            }
                        }
                    }
                    else
                    {
                        string errorMessage = string.Format("AmazonS3UploadManager::OpenSession has failed initiating the upload session. Error is {0}", e.Error);
                        LogHelper.LogError(m_logger, errorMessage);
                        responseException = e.Error;
                    }

                    // Set runs on every path, whether success, missing bucket or service error, so
                    // the waiting caller is always released once the callback runs.
                    responseAcknowledged.Set();
                };
                cbsServiceAsyncClient.CreateMediaUploadSessionContextAsync(collectionId, uploadContextRequest, securityToken, sessionIdentifier);

                // WaitOne has no timeout, so this call blocks until the completed handler has run.
                responseAcknowledged.WaitOne();
                responseAcknowledged.Close();
                responseAcknowledged.Dispose();
                // A failure captured in the callback is rethrown here on the caller's thread.
                if (responseException != null)
                {
                    throw responseException;
                }
            }
        }

        /// <summary>
        /// Asynchronous version of the OpenSession method.
        /// </summary>
        public void OpenSessionAsync(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken)
        {
            OpenSessionAsync(sessionIdentifier, documentId, collectionId, securityToken, null);
        }

        /// <summary>
        /// Asynchronous version of the OpenSession method.
        /// </summary>
        public void OpenSessionAsync(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken, string remoteFolder)
        {
            // The lambda captures this counter, so it persists across retries that reuse the same
            // client and handler. The first request plus at most five retries gives up to six
            // requests: after the fifth retry fails, nbrOfAttempts equals MAX_NBR_ATTEMPTS and the
            // handler gives up.
            int nbrOfAttempts = 0;
            Renmevik.Library.Web.CBSUploadContextRequest uploadContextRequest = new Renmevik.Library.Web.CBSUploadContextRequest();
            uploadContextRequest.DocumentGuid = documentId;
            uploadContextRequest.RootFolder = remoteFolder;
            uploadContextRequest.DirectUpload = true;

            // One client instance carries one handler subscription, and retries are reissued on
            // the same client so that the same handler sees their results.
            Renmevik.Model.WebSession.WebServiceClient cbsServiceAsyncClient = Renmevik.Model.WebSession.WebServiceClient.Create();
            cbsServiceAsyncClient.CreateMediaUploadSessionContextCompleted += (sender, e) =>
            {
                if (e.Error == null)
                {
                    IJobSession jobsList = GetJobsInSession(sessionIdentifier);

                    string BucketName = e.Result.AWSBucket;
                    if (string.IsNullOrEmpty(BucketName))
                    {
                        Exception exc = Renmevik.Component.ReporterLib.ExceptionFactory.CreateException("No AWSBucket, is the channel on the cloud?");
                        LogHelper.LogException(m_logger, exc);
                        // The missing-bucket case is not retried. Subscribers receive the
                        // exception, and no credentials are stored.
                        if (SessionOpened != null)
                            SessionOpened(this, sessionIdentifier, exc);
                    }
                    else
                    {
                        string rootFolderName = string.IsNullOrEmpty(remoteFolder) ? e.Result.ValidatedRootFolder : remoteFolder;

                        string debugMsg = string.Format("AmazonS3UploadManager::OpenSessionAsync succeeded. Root folder name is '{0}'", rootFolderName);
                        LogHelper.LogInfo(m_logger, debugMsg);

                        RegionEndpoint endPoint = GetEndPointFromMediaServerAddress(e.Result.MediaServerAddress);
                        AmazonS3TransferCredentials cred = new AmazonS3TransferCredentials(documentId, BucketName, rootFolderName);
                        cred.AWSAccessKeyId = e.Result.AWSCredentials.AWSAccessKeyId;
                        cred.AWSSecretAccessKey = e.Result.AWSCredentials.AWSSecretAccessKey;
                        cred.AWSSessionToken = e.Result.AWSCredentials.AWSSessionToken;
                        cred.RegionEndPoint = endPoint;

                        // The job list is read again inside the lock, so any job created through
                        // CreateJobInSession after the earlier read also receives the credentials.
                        // Jobs created after the lock is released copy them from the session
                        // table.
                        lock (m_transferJobLock)
                        {
                            m_sessionsCredentials[sessionIdentifier] = cred;
                            jobsList = GetJobsInSession(sessionIdentifier);

                            foreach (IBackgroundTransferJob job in jobsList)
                            {
                                job.Credentials = cred;
                            }
                        }

                        // A null error argument signals success to SessionOpened subscribers.
                        if (SessionOpened != null)
                        {
                            SessionOpened(this, sessionIdentifier, null);
                        }
                    }
                }
                else
                {
                    LogHelper.LogException(m_logger, "AmazonS3UploadManager::OpenSessionAsync has failed initiating the upload session", e.Error);
                    // Only errors classified as network failures or timeouts are retried, and only
                    // while fewer than MAX_NBR_ATTEMPTS retries have been made. Any other error
                    // ends the attempt at once.
                    if ((IsNetworkException(e.Error) || IsTimeOutException(e.Error)) && nbrOfAttempts < MAX_NBR_ATTEMPTS)
                    {
                        // Retry...
                        string warningMsg;
                        nbrOfAttempts++;
                        warningMsg = String.Format("Error is due to a timeout or network problem. Retrying  (attempt: {0} of {1})", nbrOfAttempts, MAX_NBR_ATTEMPTS);
                        LogHelper.LogWarning(m_logger, warningMsg);

                        // Wait a little before retrying...
                        int waitDuration = WAIT_BEFORE_RETRY;

                        // Only network errors wait WAIT_BEFORE_RETRY, which is 60,000 ms, before
                        // retrying, and the sleep blocks the callback thread. Timeouts are
                        // reissued immediately.
                        if (IsNetworkException(e.Error))
                        {
                            warningMsg = string.Format("Error is network problem. Waiting {0} before retrying...", waitDuration);
                            LogHelper.LogWarning(m_logger, warningMsg);
                            System.Threading.Thread.Sleep(waitDuration);
                        }

                        // ... Retry
                        cbsServiceAsyncClient.CreateMediaUploadSessionContextAsync(collectionId, uploadContextRequest, securityToken, sessionIdentifier);
                        // Returning here skips SessionOpened, so subscribers hear about the
                        // session only once, after a final success or failure.
                        return;
                    }
                    else
                    {
                        // End retrying and calling the event handler...   
                        string warningMsg2 = string.Format("Error is either not due to a timeout/network problem or max. nbr. of attempts exceeded (attempt: {0} of {1}). Giving up", nbrOfAttempts, MAX_NBR_ATTEMPTS);
                        LogHelper.LogException(m_logger, warningMsg2, e.Error);
                        if (SessionOpened != null)
                        {
                            // The exception handed to subscribers is built from the
                            // completed-event arguments, not passed through from e.Error directly.
                            SessionOpened(this, sessionIdentifier, BackgroundTransferException.GetWebResultException(e));
                        }
                    }
                }
            };

            // This sends the first attempt, and the method returns without waiting. The outcome
            // reaches the caller only through SessionOpened.
            cbsServiceAsyncClient.CreateMediaUploadSessionContextAsync(collectionId, uploadContextRequest, securityToken, sessionIdentifier);
        }

        /// <summary>
        /// The media server address is treated as an AWS region system name, for example
        /// "eu-west-1", and resolved through RegionEndpoint.GetBySystemName.
        /// </summary>
        Amazon.RegionEndpoint GetEndPointFromMediaServerAddress(string s)
        {
            Amazon.RegionEndpoint endpoint = Amazon.RegionEndpoint.GetBySystemName(s);
            string debugMsg = string.Format("AmazonS3UploadManager. Endpoint: '{1}' -> '{0}'", endpoint, s);
            LogHelper.LogInfo(m_logger, debugMsg);
            return endpoint;
        }

        /// <summary>
        /// Aborts the given session.
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        public void AbortSession(System.Guid sessionIdentifier)
        {
            // Aborting and closing behave the same here: both only drop the stored credentials and
            // leave the session's jobs and their credentials in place.
            CloseSession(sessionIdentifier);
        }

        /// <summary>
        /// Aborts the given session asynchronously.
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        public void AbortSessionAsync(System.Guid sessionIdentifier)
        {
            // The work runs synchronously on the calling thread, and SessionAborted is raised
            // afterwards with a null error.
            AbortSession(sessionIdentifier);
            if (SessionAborted != null)
            {
                SessionAborted(this, sessionIdentifier, null);
            }
        }

        /// <summary>
        /// Close the given session.
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        public void CloseSession(System.Guid sessionIdentifier)
        {
            // The key is checked first, so closing an unknown or already closed session does
            // nothing.
            if (m_sessionsCredentials.ContainsKey(sessionIdentifier))
                m_sessionsCredentials.Remove(sessionIdentifier);
        }

        /// <summary>
        /// Close the given session asynchronously.
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        public void CloseSessionAsync(System.Guid sessionIdentifier)
        {
            // The method completes synchronously and then raises SessionClosed with a null error.
            CloseSession(sessionIdentifier);
            if (SessionClosed != null)
            {
                SessionClosed(this, sessionIdentifier, null);
            }
        }

        /// <summary>
        /// Returns true if the given session is opened
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        /// <returns></returns>
        public bool IsSessionOpened(Guid sessionIdentifier)
        {
            // A session counts as opened only when credentials are stored for it. A failed open,
            // such as one with no bucket, leaves this false.
            return m_sessionsCredentials.ContainsKey(sessionIdentifier);
        }


        protected void EraseTargetFilesOfSession(System.Guid sessionIdentifier)
        {
            // The method returns without action if the session has no jobs, has no credentials
            // (null request), has no keys to delete, or cannot produce a client.
            if (GetJobsInSession(sessionIdentifier).Count == 0)
                return;

            DeleteObjectsRequest objectsToDelete = GetDeleteObjectsRequestFor(sessionIdentifier);
            if (objectsToDelete == null)
                return;

            LogHelper.LogInfo(m_logger, string.Format("AmazonS3UploadManager: preparing to erase {0} cloud files of session {1}", objectsToDelete.Objects.Count, sessionIdentifier));

            if (objectsToDelete.Objects.Count == 0)
            {
                // Don't call the Amazon Delete operation if there's no object to delete, it would raise an exception in the async operation below
                return;
            }

            // Get the Amazon client corresponding to this session
            AmazonS3Client amazonS3Client = GetAmazonS3ClientFor(sessionIdentifier);
            if (amazonS3Client == null)
                return;

            // The delete runs on the default task scheduler, not on NonConcurrentTaskFactory, and
            // the method returns before the request completes.
            Task<DeleteObjectsResponse> deleteCloudFilesTask = Task.Factory.StartNew(() => amazonS3Client.DeleteObjects(objectsToDelete));

            deleteCloudFilesTask.ContinueWith(e =>
            {
                // The client is created only for this call, so the continuation disposes it
                // whether the delete succeeded, failed or was cancelled.
                amazonS3Client.Dispose();
                // A fault in DeleteObjects appears here as an AggregateException, which is logged
                // instead of being rethrown.
                if (deleteCloudFilesTask.Exception != null)
                {
                    LogHelper.LogException(m_logger, string.Format("AmazonS3UploadManager: an error occured attempting to erase cloud files of session {0}", sessionIdentifier), deleteCloudFilesTask.Exception);
                }
                else if (!deleteCloudFilesTask.IsCanceled)
                {
                    if (deleteCloudFilesTask.IsCompleted)
                    {
                        DeleteObjectsResponse operationResult = deleteCloudFilesTask.Result;
                        // S3 can accept a batch while rejecting individual keys. Those rejections
                        // are counted in DeleteErrors, and only their number is logged.
                        if (operationResult.DeleteErrors.Count == 0)
                        {
                            LogHelper.LogInfo(m_logger, string.Format("AmazonS3UploadManager: erasing cloud files has completed successfully"));
                        }
                        else
                        {
                            LogHelper.LogWarning(m_logger, string.Format("AmazonS3UploadManager: erasing cloud files has completed with {0} errors", operationResult.DeleteErrors.Count));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns null when the session has no jobs or no credentials. Otherwise it returns a
        /// request for the session's bucket that may contain zero keys, which is why the caller
        /// checks Objects.Count.
        /// </summary>
        internal DeleteObjectsRequest GetDeleteObjectsRequestFor(Guid sessionIdentifier)
        {
            if (GetJobsInSession(sessionIdentifier).Count == 0)
                return null;

            DeleteObjectsRequest deleteBatch = new DeleteObjectsRequest();
            AmazonS3TransferCredentials sessionCred = GetCredentialsFor(sessionIdentifier);
            if (sessionCred == null)
                return null;
            deleteBatch.BucketName = sessionCred.BucketName;

            foreach (IBackgroundTransferJob job in GetJobsInSession(sessionIdentifier))
            {
                // Only jobs in the Done state contribute keys. Jobs still running or in other
                // states are left out of the batch.
                if (job.State == BackgroundWorkerState.Done)
                {
                    string jobCloudFileKey = null;
                    // Keys are read only from the two upload job types. Jobs of any other type,
                    // including the download jobs this manager creates, add nothing to the batch.
                    if (job is AmazonS3UploadJob)
                    {
                        jobCloudFileKey = ((AmazonS3UploadJob)job).CloudFileKey;
                    }
                    else if (job is AmazonS3PausableUploadJob )
                    {
                        jobCloudFileKey = ((AmazonS3PausableUploadJob)job).CloudFileKey;
                    }

                    // Jobs without a cloud key, either null or empty, are skipped, so they add no
                    // empty entries to the batch.
                    if (string.IsNullOrEmpty(jobCloudFileKey) == false)
                    {
                        deleteBatch.AddKey(jobCloudFileKey);
                    }
                }
            }

            return deleteBatch;
        }

        internal AmazonS3TransferCredentials GetCredentialsFor(Guid sessionIdentifier)
        {
            // Credentials stored under the identifier that are not AmazonS3TransferCredentials
            // also yield null, because of the as cast.
            return (m_sessionsCredentials.ContainsKey(sessionIdentifier))
                ? (m_sessionsCredentials[sessionIdentifier] as AmazonS3TransferCredentials)
                : null;
        }

        /// <summary>
        /// Each call builds a new client, which the caller owns and must dispose, as
        /// EraseTargetFilesOfSession does. It returns null when the session has no stored
        /// credentials.
        /// </summary>
        internal AmazonS3Client GetAmazonS3ClientFor(Guid sessionIdentifier)
        {
            AmazonS3TransferCredentials cred = GetCredentialsFor(sessionIdentifier);
            if (cred == null)
                return null;

            // Each request may take up to five minutes, and the SDK retries a failed request at
            // most twice.
            AmazonS3Config config = new AmazonS3Config()
            {
                RegionEndpoint = cred.RegionEndPoint,
                Timeout = TimeSpan.FromMinutes(5),
                MaxErrorRetry = 2
            };

            AWSCredentials credentials = null;
            // Any non-null session token, even an empty one, selects temporary session
            // credentials. Only a null token selects the key-pair-only BasicAWSCredentials.
            if (cred.AWSSessionToken != null)
            {
                credentials = new SessionAWSCredentials(cred.AWSAccessKeyId, cred.AWSSecretAccessKey, cred.AWSSessionToken);
            }
            else
            {
                credentials = new BasicAWSCredentials(cred.AWSAccessKeyId, cred.AWSSecretAccessKey);
            }

            AmazonS3Client s3Client = new AmazonS3Client(credentials, config);
            return s3Client;
        }



        #region IBackgroundTransferManager

        /// <summary>
        /// Returns true if the given scheme is supported. In this version, only the http
        /// scheme is supported
        /// </summary>
        /// <param name="scheme"></param>
        /// <returns></returns>
        public bool SupportsScheme(string scheme)
        {
            // Comparison is by lowercase, so "HTTP" and "Http" match while "https" does not. A
            // null scheme throws NullReferenceException.
            return (scheme.ToLower() == Uri.UriSchemeHttp);
        }
        #endregion

        /// <summary>
        /// Tasks queued through this factory run on a LimitedConcurrencyLevelTaskScheduler created
        /// with a level of 3.
        /// </summary>
        public System.Threading.Tasks.TaskFactory NonConcurrentTaskFactory
        {
            get
            {
                lock (m_transferJobLock)
                {
                    // The factory is created once, on first access, under the job lock. Concurrent
                    // first reads therefore share one scheduler instead of each creating its own.
                    if (m_nonConcurrentTaskFactory == null)
                    {
                        // The concurrency level is limited because of memory consumption
                        LimitedConcurrencyLevelTaskScheduler lcts = new LimitedConcurrencyLevelTaskScheduler(3);
                        m_nonConcurrentTaskFactory = new TaskFactory(lcts);
                    }
                    return m_nonConcurrentTaskFactory;
                }
            }
        }

    }
}
