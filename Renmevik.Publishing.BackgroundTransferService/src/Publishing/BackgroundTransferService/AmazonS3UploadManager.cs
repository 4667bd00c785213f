using System;
using System.Collections.Generic;
using System.Linq;
using Renmevik.Common;
namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// This object will handle all upload jobs coming from the FACSS repository for a given session
    ///
    /// The SessionIdentifier map to the following classes:
    /// ExportPublishingJob::m_sessionIdentifier
    /// ExportPublishingJobSettings::SessionIdentifier
    /// ExportPublishingJobParameters::SessionManagerIdentifier
    ///
    /// A CBS upload session must be initialized before any upload jobs are added (through OpenSession() for instance).
    /// This CBS session must then be removed when either completed (CloseSession()) or aborted (AbortSession()).
    ///
    /// Note that this class uses the Singleton design pattern. To get the single instance, use the Instance property.
    ///
    /// </summary>
    public class AmazonS3UploadManager : BackgroundTransferJobManager, IBackgroundUploadManager
    {
        #region Private Members
        private static IBackgroundUploadManager m_singleton = null;
        private const int MAX_NBR_ATTEMPTS = 5;
        private const int WAIT_BEFORE_RETRY = 60000;
        #endregion

        #region Events
        public event SessionEventHandler SessionClosed;
        public event SessionEventHandler SessionOpened;
        public event SessionEventHandler SessionAborted;

        #endregion

        #region Constructor
        private AmazonS3UploadManager() : base()
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Singleton instance reference
        /// Note that the created singleton is not threads-safe 
        /// </summary>
        public static IBackgroundUploadManager Instance
        {
            get
            {
                // If the singleton was never created, create it
                if (m_singleton == null)
                {
                    m_singleton = new AmazonS3UploadManager();
                }
                return m_singleton;
            }
        }

        private int m_numConcurrentRequests = 1;
        /// <summary>
        /// Gets and sets the number of concurrent requests for upload settings
        /// </summary>
        public int NumConcurrentRequests
        {
            get
            {
                return this.m_numConcurrentRequests;
            }
            set
            {
                this.m_numConcurrentRequests = value;
            }
        }

        #endregion

        #region Methods - Jobs
        /// <summary>
        /// Create and adds a new Job to this manager
        /// The Job in entirely managed by the this class, you no longer have ownership of this instance
        /// </summary>
        /// <returns></returns>
        public override IBackgroundTransferJob CreateJob()
        {
            lock (m_transferJobLock)
            {
                // Create a new upload Job
                IBackgroundTransferJob job = new AmazonS3UploadJob(m_logger, this.m_numConcurrentRequests);
                // And add it to this manager
                m_backgroundTransferJobs.Add(job.Id, job);
                return job;
            }
        }

        public override IBackgroundTransferJob CreateJobInSession(Guid sessionId)
        {
            lock (m_transferJobLock)
            {
                // Create a new upload Job
                IBackgroundTransferJob job = new AmazonS3UploadJob(sessionId, m_logger, this.m_numConcurrentRequests);
                // And add it to this manager
                m_backgroundTransferJobs.Add(job.Id, job);
                // If the session's credentials are already present, use it
                if (m_sessionsCredentials.ContainsKey(sessionId))
                {
                    job.Credentials = m_sessionsCredentials[sessionId];
                }
                return job;
            }
        }

        #endregion

        #region Methods - Sessions

        /// <summary>
        /// Initializes a transfer session, needed by the sessions creation methods and by the service to access the credentials of the current session
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        /// <param name="securityToken"></param>
        public void OpenSession(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken)
        {
            OpenSession(sessionIdentifier, documentId, collectionId, securityToken, null);
        }

        /// <summary>
        /// Initializes a transfer session, needed by the sessions creation methods and by the service to access the credentials of the current session
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        /// <param name="securityToken"></param>
        /// <param name="remoteFolder">Overrides the documentName and allows the user-defined remote folder to be specified</param>
        public void OpenSession(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken, string remoteFolder)
        {
            // This event is used to block the execution until the web call is done
            // It is either set on completed event or on ack timeout
            var responseAcknowledged = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);

            System.Exception responseException = null;

            // From the documentid and the safe requested remote folder name, initialize a context request
            Library.Web.CBSUploadContextRequest request = new Library.Web.CBSUploadContextRequest();
            request.DocumentGuid = documentId;
            request.RootFolder = remoteFolder;

            request.DirectUpload = true;

            Renmevik.Model.WebSession.WebServiceClient cbsService = Renmevik.Model.WebSession.WebServiceClient.Create();

            cbsService.CreateMediaUploadSessionContextCompleted += (sender, e) =>
            {
                try
                {
                    if (e.Error == null)
                    {
                        // Retreive the Job belonging to that session
                        var jobs = this.GetJobsInSession(sessionIdentifier);

                        // Retrieve the AWSBucket from the response
                        var awsBucket = e.Result.AWSBucket;

                        // Check for empty bucket to prevent later crash
                        if (String.IsNullOrEmpty(awsBucket))
                        {
                            System.Exception emptyBucketEx = Renmevik.Component.ReporterLib.ExceptionFactory.CreateException("No AWSBucket, is the channel on the cloud?");
                            Renmevik.Component.ReporterLib.LogHelper.LogException(BackgroundTransferJobManager.m_logger, emptyBucketEx);
                            responseException = emptyBucketEx;
                        }
                        else
                        {
                            // Get the root folder name from the response
                            // Note that the cbs will generate a valid name if the given name was incorrect based on Amazon specification for folder naming
                            var validatedRemoteFolder = string.IsNullOrEmpty(remoteFolder) ? e.Result.ValidatedRootFolder : remoteFolder;
                            var str = $"AmazonS3UploadManager::OpenSession succeeded. Root folder name is '{validatedRemoteFolder}'";
                            Renmevik.Component.ReporterLib.LogHelper.LogInfo(m_logger, str);

                            Amazon.RegionEndpoint regionEndPoint = GetEndPointFromMediaServerAddress(e.Result.MediaServerAddress);

                            // Setup transfer credentials with AWS service
                            var credentials = new AmazonS3TransferCredentials(documentId, awsBucket, validatedRemoteFolder)
                            {
                                AWSAccessKeyId = e.Result.AWSCredentials.AWSAccessKeyId,
                                AWSSecretAccessKey = e.Result.AWSCredentials.AWSSecretAccessKey,
                                AWSSessionToken = e.Result.AWSCredentials.AWSSessionToken,
                                RegionEndPoint = regionEndPoint
                            };

                            // This is how a new session is created, register the response
                            this.m_sessionsCredentials.Add(sessionIdentifier, credentials);

                            // Inform jobs that the credentials are available
                            foreach (var job in jobs)
                            {
                                job.Credentials = credentials;
                            }
                        }
                    }
                    else
                    {
                        string str = $"AmazonS3UploadManager::OpenSession has failed initiating the upload session. Error is {e.Error}";
                        Renmevik.Component.ReporterLib.LogHelper.LogError(m_logger, str);
                        responseException = e.Error;
                    }
                }
                catch (Exception ketch)
                {
                    string str = $"AmazonS3UploadManager::OpenSession has failed initiating the upload session. An exception was thrown while handling the response: {ketch}";
                    Renmevik.Component.ReporterLib.LogHelper.LogError(m_logger, str);
                    responseException = ketch;
                }
                responseAcknowledged.Set();
            };

            cbsService.CreateMediaUploadSessionContextAsync(collectionId, request, securityToken, sessionIdentifier);

            responseAcknowledged.WaitOne();
            responseAcknowledged.Close();
            responseAcknowledged.Dispose();

            // Check if an exception was thrown and throw it up the stack if needed
            if (responseException != null)
            {
                throw responseException;
            }
        }

        /// <summary>
        /// Initializes a transfer session, needed by the sessions creation methods and by the service to access the credentials of the current session
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        /// <param name="securityToken"></param>
        public void OpenSessionAsync(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken)
        {
            OpenSessionAsync(sessionIdentifier, documentId, collectionId, securityToken, null);
        }

        /// <summary>
        /// Initializes a transfer session, needed by the sessions creation methods and by the service to access the credentials of the current session
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        /// <param name="securityToken"></param>
        /// <param name="remoteFolder">Overrides the documentName and allows the user-defined remote folder to be specified</param>
        public void OpenSessionAsync(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken, string remoteFolder)
        {
            int nbrOfAttempts = 0;

            Library.Web.CBSUploadContextRequest request = new Library.Web.CBSUploadContextRequest();
            request.DocumentGuid = documentId;
            request.RootFolder = remoteFolder;

            // Must be true because it is not known at this point if direct upload will succeed
            request.DirectUpload = true;

            Renmevik.Model.WebSession.WebServiceClient cbsService =Renmevik.Model.WebSession.WebServiceClient.Create();

            cbsService.CreateMediaUploadSessionContextCompleted += (sender, e) =>
            {
                try
                {
                    if (e.Error == null)
                    {
                        // Retreive the Job belonging to that session
                        var jobs = this.GetJobsInSession(sessionIdentifier);

                        // Retrieve the AWSBucket from the response
                        var awsBucket = e.Result.AWSBucket;

                        // Check for empty bucket to prevent later crash
                        if (String.IsNullOrEmpty(awsBucket))
                        {
                            System.Exception emptyBucketEx = Renmevik.Component.ReporterLib.ExceptionFactory.CreateException("No AWSBucket, is the channel on the cloud?");
                            Renmevik.Component.ReporterLib.LogHelper.LogException(BackgroundTransferJobManager.m_logger, emptyBucketEx);
                            if (SessionOpened != null)
                            {
                                SessionOpened(this, sessionIdentifier, emptyBucketEx);
                            }
                        }
                        else
                        {
                            // Get the root folder name from the response
                            // Note that the cbs will generate a valid name if the given name was incorrect based on Amazon specification for folder naming
                            var validatedRemoteFolder = string.IsNullOrEmpty(remoteFolder) ? e.Result.ValidatedRootFolder : remoteFolder;
                            var message = $"AmazonS3UploadManager::OpenSessionAsync succeeded. Root folder name is '{validatedRemoteFolder}'";
                            Renmevik.Component.ReporterLib.LogHelper.LogInfo(m_logger, message);

                            Amazon.RegionEndpoint regionEndPoint = GetEndPointFromMediaServerAddress(e.Result.MediaServerAddress);

                            // Setup transfer credentials with AWS service
                            var credentials = new AmazonS3TransferCredentials(documentId, awsBucket, validatedRemoteFolder)
                            {
                                AWSAccessKeyId = e.Result.AWSCredentials.AWSAccessKeyId,
                                AWSSecretAccessKey = e.Result.AWSCredentials.AWSSecretAccessKey,
                                AWSSessionToken = e.Result.AWSCredentials.AWSSessionToken,
                                RegionEndPoint = regionEndPoint
                            };

                            // This is how a new session is created, register the response
                            lock (m_transferJobLock)
                            {
                                this.m_sessionsCredentials.Add(sessionIdentifier, credentials);
                                jobs = this.GetJobsInSession(sessionIdentifier);
                            }

                            // Inform jobs that the credentials are available
                            foreach (var job in jobs)
                            {
                                job.Credentials = credentials;
                            }


                            if (SessionOpened != null)
                            {
                                SessionOpened(this, sessionIdentifier, null);
                            }
                        }
                    }
                    else
                    {
                        int errorCode = -1;
                        if (TryGetFaultExceptionErrorCode(e.Error, out errorCode))
                        {
                            Renmevik.Component.ReporterLib.LogHelper.LogException(BackgroundTransferJobManager.m_logger, $"AmazonS3UploadManager::OpenSessionAsync: CreateMediaUploadSessionContextAsync generated an exception, error code = {errorCode}", e.Error);
                        }
                        else
                        {
                            Renmevik.Component.ReporterLib.LogHelper.LogException(BackgroundTransferJobManager.m_logger, "AmazonS3UploadManager::OpenSessionAsync: CreateMediaUploadSessionContextAsync generated an exception", e.Error);
                        }

                        // Retry if necessary
                        if (IsNetworkException(e.Error) || IsTimeOutException(e.Error))
                        {
                            // Attempt to retry or abort
                            if (nbrOfAttempts < MAX_NBR_ATTEMPTS)
                            {
                                int waitInterval;
                                waitInterval = WAIT_BEFORE_RETRY;
                                nbrOfAttempts++;

                                // Wait a bit longer in case of network issue
                                if (IsNetworkException(e.Error))
                                {
                                    var waitMessage = $"Error is network problem. Waiting {waitInterval} before retrying...";
                                    Renmevik.Component.ReporterLib.LogHelper.LogWarning(m_logger, waitMessage);
                                    System.Threading.Thread.Sleep(waitInterval);
                                }
                                var retryMessage = $"Error is due to a timeout or network problem. Retrying... (attempt: {nbrOfAttempts} of {MAX_NBR_ATTEMPTS})";
                                Renmevik.Component.ReporterLib.LogHelper.LogWarning(m_logger, retryMessage);
                                cbsService.CreateMediaUploadSessionContextAsync(collectionId, request, securityToken, sessionIdentifier);
                            }
                            else
                            {
                                var givingUpMessage = $"Error max nbr. of attempts exceeded (attempt: {nbrOfAttempts} of {MAX_NBR_ATTEMPTS}). Giving up";
                                Renmevik.Component.ReporterLib.LogHelper.LogException(BackgroundTransferJobManager.m_logger, givingUpMessage, e.Error);
                                if (SessionOpened != null)
                                {
                                    SessionOpened(this, sessionIdentifier, BackgroundTransferException.GetWebResultException(e));
                                }
                            }
                        }
                        else
                        {
                            // Prevent looping
                            Renmevik.Component.ReporterLib.LogHelper.LogException(BackgroundTransferJobManager.m_logger, "Error is neither due to a timeout nor network problem.", e.Error);

                            if (SessionOpened != null)
                            {
                                SessionOpened(this, sessionIdentifier, BackgroundTransferException.GetWebResultException(e));
                            }
                        }
                    }
                }
                catch (Exception geese)
                {
                    Renmevik.Component.ReporterLib.LogHelper.LogException(BackgroundTransferJobManager.m_logger, "AmazonS3UploadManager::OpenSessionAsync: An exception was thrown during the handling of the response", geese);
                    if (SessionOpened != null)
                    {
                        SessionOpened(this, sessionIdentifier, geese);
                    }
                }
            };

            // Call the service that will respond by triggering the above event
            cbsService.CreateMediaUploadSessionContextAsync(collectionId, request, securityToken, sessionIdentifier);
        }

        public void OpenSessionForContentPool(Guid sessionIdentifier, Guid documentId, long channelId, string securityToken)
        {
            // This event is used to block the execution until the web call is done
            // It is either set on completed event or on ack timeout
            var responseAcknowledged = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);

            System.Exception responseException = null;

            Library.Web.CBSUploadContextRequest request = new Library.Web.CBSUploadContextRequest();
            request.DocumentGuid = documentId;

            request.DirectUpload = true;

            Renmevik.Model.WebSession.WebServiceClient cbsService =Renmevik.Model.WebSession.WebServiceClient.Create();

            cbsService.CreateMediaUploadSessionContextForContentPoolCompleted += (sender, e) =>
            {
                try
                {
                    if (e.Error == null)
                    {
                        // Retreive the Job belonging to that session
                        var jobs = this.GetJobsInSession(sessionIdentifier);

                        // Retrieve the AWSBucket from the response
                        var awsBucket = e.Result.AWSBucket;

                        // Check for empty bucket to prevent later crash
                        if (String.IsNullOrEmpty(awsBucket))
                        {
                            System.Exception emptyBucketEx = Renmevik.Component.ReporterLib.ExceptionFactory.CreateException("No AWSBucket, is the channel on the cloud?");
                            Renmevik.Component.ReporterLib.LogHelper.LogException(BackgroundTransferJobManager.m_logger, emptyBucketEx);
                            responseException = emptyBucketEx;
                        }
                        else
                        {
                            // Get the root folder name from the response
                            // Note that the cbs will generate a valid name if the given name was incorrect based on Amazon specification for folder naming
                            var validatedRemoteFolder =e.Result.ValidatedRootFolder;
                            var str = $"AmazonS3UploadManager::OpenSessionForContentPool succeeded. Root folder name is '{validatedRemoteFolder}'";
                            Renmevik.Component.ReporterLib.LogHelper.LogInfo(m_logger, str);

                            Amazon.RegionEndpoint regionEndPoint = GetEndPointFromMediaServerAddress(e.Result.MediaServerAddress);

                            // Setup transfer credentials with AWS service
                            var credentials = new AmazonS3TransferCredentials(documentId, awsBucket, validatedRemoteFolder)
                            {
                                AWSAccessKeyId = e.Result.AWSCredentials.AWSAccessKeyId,
                                AWSSecretAccessKey = e.Result.AWSCredentials.AWSSecretAccessKey,
                                AWSSessionToken = e.Result.AWSCredentials.AWSSessionToken,
                                RegionEndPoint = regionEndPoint
                            };

                            // This is how a new session is created, register the response
                            this.m_sessionsCredentials.Add(sessionIdentifier, credentials);

                            // Inform jobs that the credentials are available
                            foreach (var job in jobs)
                            {
                                job.Credentials = credentials;
                            }
                        }
                    }
                    else
                    {
                        string str = $"AmazonS3UploadManager::OpenSessionForContentPool has failed initiating the upload session. Error is {e.Error}";
                        Renmevik.Component.ReporterLib.LogHelper.LogError(m_logger, str);
                        responseException = e.Error;
                    }
                }
                catch (Exception ketch)
                {
                    string str = $"AmazonS3UploadManager::OpenSessionForContentPool has thrown an exception while handling the response. Error is {ketch}";
                    Renmevik.Component.ReporterLib.LogHelper.LogError(m_logger, str);
                    responseException = ketch;
                }
                responseAcknowledged.Set();
            };

            cbsService.CreateMediaUploadSessionContextForContentPoolAsync(channelId, request, securityToken, sessionIdentifier);

            responseAcknowledged.WaitOne();
            responseAcknowledged.Close();
            responseAcknowledged.Dispose();

            // Check if an exception was thrown and throw it up the stack if necessary
            if (responseException != null)
            {
                throw responseException;
            }


        }

        private Amazon.RegionEndpoint GetEndPointFromMediaServerAddress(string p)
        {
            Amazon.RegionEndpoint regionEndpoint = Amazon.RegionEndpoint.GetBySystemName(p);

            var str = $"AmazonS3UploadManager. Endpoint: '{p}' -> '{regionEndpoint}'";
            Renmevik.Component.ReporterLib.LogHelper.LogInfo(m_logger, str);

            return regionEndpoint;
        }

        /// <summary>
        /// Abort a transfer session, needed by the service to access the credentials of the current session
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        public void AbortSession(Guid sessionIdentifier)
        {
            this.CloseSession(sessionIdentifier);
        }

        /// <summary>
        /// Aborts a transfer session, needed by the service to access the credentials of the current session
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        public void AbortSessionAsync(Guid sessionIdentifier)
        {
            this.AbortSession(sessionIdentifier);

            // Raise aborted event
            if (SessionAborted != null)
            {
                SessionAborted(this, sessionIdentifier, null);
            }
        }

        /// <summary>
        /// Closes the transfer session 
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        public void CloseSession(Guid sessionIdentifier)
        {
            // Release the credentials of that session
            if (this.m_sessionsCredentials.ContainsKey(sessionIdentifier))
            {
                this.m_sessionsCredentials.Remove(sessionIdentifier);
            }
        }

        /// <summary>
        /// Closes the transfer session 
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        public void CloseSessionAsync(Guid sessionIdentifier)
        {
            this.CloseSession(sessionIdentifier);

            // Raise closed event
            if (SessionClosed != null)
            {
                SessionClosed(this, sessionIdentifier, null);
            }
        }

        /// <summary>
        /// Is a transfer session open?
        /// </summary>
        /// <param name="sessionIdentifier"></param>
        /// <returns></returns>
        public bool IsSessionOpened(Guid sessionIdentifier)
        {
            return (this.m_sessionsCredentials.ContainsKey(sessionIdentifier));
        }
        #endregion

        #region Methods - Cloud file management
        protected void EraseTargetFilesOfSession(Guid sessionIdentifier)
        {
            if (this.GetJobsInSession(sessionIdentifier).Count == 0)
            {
                // Nothing to erase, we are done
                return;
            }

            var awsDeleteObjectsRequest = GetDeleteObjectsRequestFor(sessionIdentifier);

            if (awsDeleteObjectsRequest == null)
            {
                // Nothing to erase, we are done
                return;
            }

            Renmevik.Component.ReporterLib.LogHelper.LogInfo(m_logger, $"AmazonS3UploadManager: preparing to erase {awsDeleteObjectsRequest.Objects.Count} cloud files of session {sessionIdentifier}");

            if (awsDeleteObjectsRequest.Objects.Count == 0)
            {
                // Nothing to erase, we are done
                return;
            }

            var amazonS3Client = GetAmazonS3ClientFor(sessionIdentifier);

            if (amazonS3Client == null)
            {
                return;
            }

            // Start the erase process now, in a separate thread
            var newTask = System.Threading.Tasks.Task.Factory.StartNew(() => amazonS3Client.DeleteObjects(awsDeleteObjectsRequest));

            // And on complete, report the success/failure of the operation
            newTask.ContinueWith((e) =>
            {
                if (newTask.Exception != null)
                {
                    Renmevik.Component.ReporterLib.LogHelper.LogException(m_logger, $"AmazonS3UploadManager: an error occured attempting to erase cloud files of session {sessionIdentifier}", newTask.Exception);
                    return;
                }

                if (!newTask.IsCanceled && newTask.IsCompleted)
                {
                    var deleteObjectsResponse = newTask.Result;

                    if (deleteObjectsResponse.DeleteErrors.Count == 0)
                    {
                        Renmevik.Component.ReporterLib.LogHelper.LogInfo(m_logger, $"AmazonS3UploadManager: erasing cloud files has completed successfully");
                        return;
                    }

                    Renmevik.Component.ReporterLib.LogHelper.LogWarning(m_logger, $"AmazonS3UploadManager: erasing cloud files has completed with {deleteObjectsResponse.DeleteErrors.Count} errors");
                }
            }).ContinueWith((t) => amazonS3Client.Dispose());
        }

        internal Amazon.S3.Model.DeleteObjectsRequest GetDeleteObjectsRequestFor(Guid sessionIdentifier)
        {
            if (this.GetJobsInSession(sessionIdentifier).Count == 0)
            {
                return null;
            }

            var awsDeleteObjectsRequest = new Amazon.S3.Model.DeleteObjectsRequest();

            // This is the common bucket name for all transfers
            var sessionCredentials = this.GetCredentialsFor(sessionIdentifier);
            if (sessionCredentials == null)
            {
                return null;
            }
            awsDeleteObjectsRequest.BucketName = sessionCredentials.BucketName;

            foreach (var job in this.GetJobsInSession(sessionIdentifier))
            {
                if (job.State == Common.BackgroundWorkerState.Completed)
                {
                    string cloudFileKey = null;

                    if (job is AmazonS3UploadJob)
                    {
                        cloudFileKey = (job as AmazonS3UploadJob).CloudFileKey;
                    }
                    else
                    {
                        if (job is AmazonS3PausableUploadJob)
                        {
                            cloudFileKey = (job as AmazonS3PausableUploadJob).CloudFileKey;
                        }
                    }

                    if (!String.IsNullOrEmpty(cloudFileKey))
                    {
                        awsDeleteObjectsRequest.AddKey(cloudFileKey);
                    }
                }
            }

            return awsDeleteObjectsRequest;
        }

        internal AmazonS3TransferCredentials GetCredentialsFor(Guid sessionIdentifier)
        {
            if (!this.m_sessionsCredentials.ContainsKey(sessionIdentifier))
            {
                return null;
            }

            return this.m_sessionsCredentials[sessionIdentifier] as AmazonS3TransferCredentials;
        }

        internal Amazon.S3.AmazonS3Client GetAmazonS3ClientFor(Guid sessionIdentifier)
        {
            var credentials = GetCredentialsFor(sessionIdentifier);
            if (credentials == null)
            {
                return null;
            }

            var awsConfig = new Amazon.S3.AmazonS3Config()
            {
                RegionEndpoint = credentials.RegionEndPoint,
                Timeout=TimeSpan.FromMinutes(5),
                MaxErrorRetry=2
            };

            Amazon.Runtime.AWSCredentials awsCredentials = null;
            if (credentials.AWSSessionToken != null)
            {
                awsCredentials = new Amazon.Runtime.SessionAWSCredentials(credentials.AWSAccessKeyId, credentials.AWSSecretAccessKey, credentials.AWSSessionToken);
            }
            else
            {
                awsCredentials = new Amazon.Runtime.BasicAWSCredentials(credentials.AWSAccessKeyId, credentials.AWSSecretAccessKey);
            }

            return new Amazon.S3.AmazonS3Client(awsCredentials, awsConfig);
        }
        #endregion
    }
}
