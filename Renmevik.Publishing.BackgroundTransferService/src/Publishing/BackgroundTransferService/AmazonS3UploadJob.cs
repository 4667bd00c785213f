/*
 * Uploads one local file to an Amazon S3 bucket with the AWS SDK TransferUtility and reports its
 * state, progress and outcome through three events. Assign records the source file and its size,
 * and the Credentials setter turns the target into an S3 key; the two may run in either order, and
 * the job becomes Assigned once both are present. Resume checks inputs and the network, builds a
 * fresh TransferUtility and starts an upload whose continuation sets the final state and releases
 * resources. Suspend and Cancel each cancel their own token source, and the two sources are linked
 * into the upload's token. While the network is down, Resume rechecks every 60 seconds.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Job states move from Invalid to Assigned, then InProgress or Paused, and end as Completed,
    /// Failed, Canceling or Canceled; every change of State, Name, Description or progress raises
    /// BackgroundWorkModified.
    /// </summary>
    internal class AmazonS3UploadJob : IBackgroundTransferJob
    {
        #region Public events
        public event WorkFailedHandler BackgroundWorkFailed;
        public event WorkCompletedHandler BackgroundWorkCompleted;
        public event WorkModifiedHandler BackgroundWorkModified;
        #endregion

        #region Private members
        NetworkInformation m_networkInformation;
        private AmazonS3TransferCredentials m_amazonTransferCredential;
        private TransferUtility m_transferUtility = null;
        private TransferUtilityUploadRequest m_uploadRequest = null;
        /// <summary>
        /// Created once per job and never replaced, so after Cancel every later Resume returns at
        /// once without uploading.
        /// </summary>
        private CancellationTokenSource m_cancellationTokenSource = null;
        private CancellationTokenSource m_suspendTokenSource = null; // stops the running upload on Suspend
        private Task m_uploadTask = null; // the running upload, with its conclusion
        private IComponentLogger m_logger;
        private AmazonS3JobProgress m_jobProgress;
        private string m_displayName;
        private string m_description;
        BackgroundWorkerState m_state;
        private string m_source; // Full path of the source file
        private string m_target; // File to be uploaded - relative path from the root folder (app_id/session_id)

        /// <summary>
        /// Byte count at the last progress log line; a new line is written only after more than
        /// 1,000,000 further bytes.
        /// </summary>
        private long m_transferredBytes = 0;
        /// <summary>
        /// Set when each upload starts; used for the whole-run bitrate and the completion duration.
        /// </summary>
        private DateTime m_startTime;
        /// <summary>
        /// Time of the last progress log line, used for the bitrate since that line.
        /// </summary>
        private DateTime m_progressTime;
        private double m_totalBitrateKbitsPerSec = 0D;
        private double m_bitrateKbitsPerSec = 0D;
        /// <summary>
        /// Runs the delayed network recheck in RetryWhenNetworkIsUnavailable.
        /// </summary>
        private LastActionDispatcherTimer m_lastActionDispatcher = new LastActionDispatcherTimer();

        #endregion

        #region Constructor & Destructor
        /// <summary>
        /// The job starts Invalid with an empty session id. It stays Invalid until both Assign and
        /// the Credentials setter have run.
        /// </summary>
        internal AmazonS3UploadJob(IComponentLogger logger, int numConcurrentRequests)
        {
            NumConcurrentRequests = numConcurrentRequests;
            m_logger = logger;
            Id = Guid.NewGuid();
            SessionId = Guid.Empty;
            m_jobProgress = new AmazonS3JobProgress();
            m_cancellationTokenSource = new System.Threading.CancellationTokenSource();
            WorkLoad = 1.0f;
            State = BackgroundWorkerState.Invalid;
        }

        internal AmazonS3UploadJob(Guid sessionId, IComponentLogger logger, int numConcurrentRequests) :
            this(logger, numConcurrentRequests)
        {
            SessionId = sessionId;
        }
        #endregion

        #region Public Properties
        public string CloudFileKey { get; private set; }  // Key to the file target in AmazonS3

        public float WorkLoad { get; set; }

        public int NumConcurrentRequests { get; set; }

        /// <summary>
        /// Throws ArgumentNullException for a null or empty source. If the file cannot be read, it
        /// wraps the error as SourceFileError. Otherwise it stores the file size as the initial
        /// BytesTotal.
        /// </summary>
        public void Assign(string source, string target)
        {
            if (string.IsNullOrEmpty(source))
            {
                var e = new ArgumentNullException("AmazonS3UploadJob.Assign");
                LogHelper.LogException(m_logger, "AmazonS3UploadJob.Assign", e);
                throw e;
            }

            // Check that the sourceFile exist
            try
            {
                var info = new System.IO.FileInfo(source);
                m_jobProgress.BytesTotal = (ulong)info.Length;
            }
            catch (Exception ex)
            {
                BackgroundTransferException exception = new BackgroundTransferException(ex, BackgroundTransferExceptionCode.SourceFileError, source);
                LogHelper.LogException(m_logger, "AmazonS3UploadJob.Assign", ex);
                throw exception;
            }

            m_source = source;
            // Without credentials the raw target is kept here, and the Credentials setter converts
            // it later.
            m_target = target;
            if (Credentials != null)
            {
                AmazonS3TransferCredentials credentials = (AmazonS3TransferCredentials)Credentials;
                // The part of the key after the validated root folder and one more character
                // becomes Target. For example, with a root folder of 11 characters, the first 12
                // characters of the key are dropped.
                CloudFileKey = credentials.GenerateCloudKeyForFile(target);
                m_target = CloudFileKey.Substring(credentials.ValidatedRootFolder.Length + 1);
                State = BackgroundWorkerState.Assigned;
            }

        }

        /// <summary>
        /// Only AmazonS3TransferCredentials or null are accepted; any other credentials type throws
        /// InvalidCredentialsFormat. Setting null clears the credentials and leaves the key and
        /// state as they are.
        /// </summary>
        public IBackgroundTransferCredentials Credentials
        {
            get
            {
                return m_amazonTransferCredential;
            }
            set
            {
                if (value != null && !(value is AmazonS3TransferCredentials))
                {
                    throw new BackgroundTransferException(BackgroundTransferExceptionCode.InvalidCredentialsFormat);
                }

                m_amazonTransferCredential = value as AmazonS3TransferCredentials;

                // This runs only if Assign has already stored a source. Then the key is built from
                // the current m_target, the same way Assign does it.
                if (value != null && m_source != null)
                {
                    // set again the target here as it depends on the credentials which have been
                    // set after the assign has been done
                    AmazonS3TransferCredentials credentials = (AmazonS3TransferCredentials)Credentials;
                    CloudFileKey = credentials.GenerateCloudKeyForFile(m_target);
                    m_target = CloudFileKey.Substring(credentials.ValidatedRootFolder.Length + 1);
                    State = BackgroundWorkerState.Assigned;
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds a new S3 client for each Resume. Each request has a 10-minute timeout and up to
        /// 20 retries on error. A session token selects temporary session credentials; otherwise
        /// the access key pair is used on its own. NumConcurrentRequests sets how many requests the
        /// multipart upload may run at once.
        /// </summary>
        private TransferUtility CreateTransferUtility(AmazonS3TransferCredentials act)
        {
            AmazonS3Config configuration = new AmazonS3Config();
            configuration.RegionEndpoint = act.RegionEndPoint;
            configuration.Timeout = TimeSpan.FromMinutes(10);
            configuration.MaxErrorRetry = 20;

            AWSCredentials credentials = null;

            if (act.AWSSessionToken != null)
            {
                credentials = new SessionAWSCredentials(act.AWSAccessKeyId, act.AWSSecretAccessKey, act.AWSSessionToken);
            }
            else
            {
                credentials = new BasicAWSCredentials(act.AWSAccessKeyId, act.AWSSecretAccessKey);
            }

            AmazonS3Client client = new AmazonS3Client(credentials, configuration);

            var transferUtilityConfig = new Amazon.S3.Transfer.TransferUtilityConfig
            {
                ConcurrentServiceRequests = NumConcurrentRequests
            };

            LogHelper.LogInfo(m_logger, $"Transfer utility configuration: ConcurrentServiceRequests = {transferUtilityConfig.ConcurrentServiceRequests}, MinSizeBeforePartUpload = {transferUtilityConfig.MinSizeBeforePartUpload}");

            return new TransferUtility(client, transferUtilityConfig);
        }

        #region IBackgroundTransferJob interface methods

        #region Common IBackgroundWorker interface
        public Guid Id { get; private set; }
        public Guid SessionId { get; private set; }

        public string Name
        {
            get
            {
                return m_displayName;
            }

            set
            {
                if (m_displayName != value)
                {
                    m_displayName = value;
                    NotifyTransferJobModified("DisplayName");
                }
            }
        }

        public string Description
        {
            get
            {
                return m_description;
            }

            set
            {
                if (m_description != value)
                {
                    m_description = value;
                    NotifyTransferJobModified("Description");
                }
            }
        }

        public string Source
        {
            get
            {
                return m_source;
            }
        }

        public string Target
        {
            get
            {
                return m_target;
            }
        }

        public BackgroundWorkerState State
        {
            get
            {
                return m_state;
            }
            private set
            {
                if (m_state != value)
                {
                    m_state = value;
                    NotifyTransferJobModified("State");
                }
            }
        }

        public bool IsRunning
        {
            get
            {
                return State == BackgroundWorkerState.InProgress;
            }
        }

        public bool IsAlive
        {
            get
            {
                return State == BackgroundWorkerState.InProgress ||
                        State == BackgroundWorkerState.Paused;
            }
        }

        public ITransferJobProgress TransferProgress
        {
            get
            {
                return m_jobProgress;
            }
        }

        public virtual Renmevik.Common.IAggregatedObject Extension
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns progress as a fraction, not a percentage: a Percent of 50 gives 0.5.
        /// </summary>
        public double Progress
        {
            get
            {
                return m_jobProgress.Percent / 100.0F;
            }
        }

        /// <summary>
        /// Holds the upload exception on failure, or a UserCancelRequest exception after a cancel.
        /// </summary>
        public Exception Error
        {
            get;
            private set;
        }
        #endregion

        #region IRetriable interface
        /// <summary>
        /// Reports true whatever the state, but Resume itself still accepts only the Assigned and
        /// Paused states.
        /// </summary>
        public bool CanResume
        {
            get
            {
                return true;
            }
        }

        public int MaxAttemptsOnNetworkFault { get; set; }
        public int WaitRetryTimeOut { get; set; }

        /// <summary>
        /// The checks run in this order: cancelled, source, key, credentials, state, network. Each
        /// failed check except the first logs and throws a BackgroundTransferException. A cancelled
        /// job only logs and returns.
        /// </summary>
        public void Resume()
        {
            if (m_cancellationTokenSource.IsCancellationRequested)
            {
                LogHelper.LogInfo(m_logger, "AmazonS3UploadJob : transfer has been cancelled");
                return;
            }

            if (string.IsNullOrEmpty(Source))
            {
                Exception exception = new BackgroundTransferException(BackgroundTransferExceptionCode.EmptySourceFile, State.ToString(), "AmazonS3UploadJob.Resume");
                LogHelper.LogException(m_logger, exception);
                throw exception;
            }

            if (string.IsNullOrEmpty(CloudFileKey))
            {
                Exception exception = new BackgroundTransferException(BackgroundTransferExceptionCode.TargetFileError, State.ToString(), "AmazonS3UploadJob.Resume");
                LogHelper.LogException(m_logger, exception);
                throw exception;
            }

            var act = (AmazonS3TransferCredentials)Credentials;
            if (act == null || string.IsNullOrEmpty(act.AWSAccessKeyId) || string.IsNullOrEmpty(act.AWSSecretAccessKey))
            {
                Exception exception = new BackgroundTransferException(BackgroundTransferExceptionCode.InvalidCredentialsFormat, State.ToString(), "AmazonS3UploadJob.Resume");
                m_logger.LogError(exception);
                throw exception;
            }

            if (State != BackgroundWorkerState.Assigned && State != BackgroundWorkerState.Paused)
            {
                Exception exception = new BackgroundTransferException(BackgroundTransferExceptionCode.InvalidState, State.ToString(), "AmazonS3UploadJob.Resume");
                m_logger.LogError(exception);
                throw exception;
            }

            // Subscribes to network changes once per run; CleanUpResource unsubscribes and clears
            // this field, so the next Resume subscribes again.
            if (m_networkInformation == null)
            {
                m_networkInformation = NetworkInformation.Instance;
                m_networkInformation.PropertyChanged += m_networkInformation_PropertyChanged;
            }

            // With no network, the job goes Paused and retries itself later. Pausing here also
            // keeps the later Resume call inside the allowed states.
            if (!m_networkInformation.IsNetworkAvailable)
            {
                LogHelper.LogInfo(m_logger, "AmazonS3UploadJob: network is not available, suspending transfer");
                State = BackgroundWorkerState.Paused;
                RetryWhenNetworkIsUnavailable();
                return;
            }

            System.IO.FileInfo fileInfo = new System.IO.FileInfo(Source);
            LogHelper.LogInfo(m_logger, $"AmazonS3UploadJob: preparing transfer for '{Source}' (file size is {fileInfo.Length} bytes)");

            m_transferUtility = CreateTransferUtility(act);

            // The request is built again after each run, because the continuation's
            // CleanUpResource sets it to null. The progress handler is attached only when the
            // request is created, so it is never attached twice.
            if (m_uploadRequest == null)
            {
                m_uploadRequest = new TransferUtilityUploadRequest();
                m_uploadRequest.BucketName = act.BucketName;
                m_uploadRequest.Key = CloudFileKey;
                m_uploadRequest.FilePath = m_source;
                m_uploadRequest.StorageClass = S3StorageClass.Standard;
                m_uploadRequest.UploadProgressEvent += m_uploadRequest_UploadProgressEvent;
            }

            // Resetting this makes the first progress log line count from zero for this run.
            m_transferredBytes = 0;
            m_startTime = DateTime.Now;
            m_progressTime = m_startTime;
            try
            {
                LogHelper.LogInfo(m_logger, $"AmazonS3UploadJob: Starting upload of {m_uploadRequest.FilePath} at time {m_startTime}");
                // Each run gets a fresh suspend source. The linked token stops the upload when
                // either Cancel or Suspend fires.
                m_suspendTokenSource = new CancellationTokenSource();
                var uploadTokenSource = CancellationTokenSource.CreateLinkedTokenSource(m_cancellationTokenSource.Token, m_suspendTokenSource.Token);
                Task task = m_transferUtility.UploadAsync(m_uploadRequest, uploadTokenSource.Token);
                m_uploadTask = task.ContinueWith(e =>
                {

                    TimeSpan duration = DateTime.Now - m_startTime;
                    // The cancel check must come before the suspend check. Cancel wins even if
                    // both tokens fired, and Cancel leaves the state at Canceling for EndCanceled
                    // to finish.
                    if (task.Status != TaskStatus.RanToCompletion && m_cancellationTokenSource.IsCancellationRequested)
                    {
                        LogHelper.LogWarning(m_logger, $"AmazonS3UploadJob: Upload task has been canceled");
                        EndCanceled();
                    }
                    else if (task.Status != TaskStatus.RanToCompletion && m_suspendTokenSource.IsCancellationRequested)
                    {
                        LogHelper.LogInfo(m_logger, $"AmazonS3UploadJob: Upload task has been suspended");
                    }
                    else if (task.Exception != null)
                    {
                        LogHelper.LogException(m_logger, $"AmazonS3UploadJob: an error occured during upload", task.Exception);
                        Error = task.Exception;
                        State = BackgroundWorkerState.Failed;
                        NotifyTransferJobFailed();
                    }
                    else if (task.IsCanceled)
                    {
                        LogHelper.LogWarning(m_logger, $"AmazonS3UploadJob: Upload task has been canceled");
                        EndCanceled();
                    }
                    else if (task.IsCompleted)
                    {
                        // This figure uses 1000 bits per kbit, while the progress log uses 1024.
                        // For example, 10,000,000 bytes in 10 s gives 80,000,000 / 10,000 = 8000
                        // kbps.
                        LogHelper.LogInfo(m_logger, $"AmazonS3UploadJob: Upload task completed, transfer done in {duration.TotalSeconds:f2} sec., {fileInfo.Length} bytes ({(duration.TotalSeconds != 0 ? fileInfo.Length * 8 / (duration.TotalSeconds * 1000.0) : 0):f2} kbps)");
                        State = BackgroundWorkerState.Completed;
                        NotifyTransferJobCompleted();
                    }
                    // Runs after every outcome, including suspend, so a later Resume rebuilds the
                    // client, request and network subscription.
                    CleanUpResource();
                    uploadTokenSource.Dispose();
                });
                // InProgress is set only after UploadAsync has returned a task. If starting the
                // upload throws synchronously, the catch below marks the job Failed instead.
                State = BackgroundWorkerState.InProgress;
            }
            catch (Exception e)
            {
                State = BackgroundWorkerState.Failed;
                this.Error = e;
                NotifyTransferJobFailed();
            }
        }

        /// <summary>
        /// Does nothing unless the job is InProgress. Paused is set before the token is cancelled
        /// so that the continuation takes the suspend branch. Waiting on the continuation means
        /// resources are released by the time Suspend returns.
        /// </summary>
        public void Suspend()
        {
            LogHelper.LogInfo(m_logger, "AmazonS3UploadJob.Suspend");
            if (State != BackgroundWorkerState.InProgress)
            {
                return;
            }
            // Stop the running upload; Resume starts it again.
            State = BackgroundWorkerState.Paused;
            m_suspendTokenSource.Cancel();
            // The continuation catches nothing itself, so this catch only swallows an exception
            // thrown from inside the continuation.
            try { m_uploadTask.Wait(); } catch (AggregateException) { }
        }

        #endregion

        #region ICancellable interface
        /// <summary>
        /// Cancel is allowed only while the job is Assigned, InProgress or Paused. During an
        /// upload, the continuation reports the cancel when the token stops it. In the other states
        /// no upload is running, so the job ends at once.
        /// </summary>
        public void Cancel()
        {
            LogHelper.LogInfo(m_logger, "Cancel");

            if (State != BackgroundWorkerState.Assigned &&
                State != BackgroundWorkerState.InProgress &&
                State != BackgroundWorkerState.Paused)
            {
                Exception exception = new BackgroundTransferException(BackgroundTransferExceptionCode.InvalidState, State.ToString(), "AmazonS3UploadJob.Cancel");
                m_logger.LogError(exception);
                throw exception;
            }

            bool isUploading = State == BackgroundWorkerState.InProgress;
            // Canceling is set before the token fires, so a continuation that runs straight away
            // still takes the cancel branch.
            State = BackgroundWorkerState.Canceling;
            m_cancellationTokenSource.Cancel();
            if (!isUploading)
            {
                EndCanceled();
            }
        }

        /// <summary>
        /// A cancelled upload ends as a failure whose error is the user's request.
        /// </summary>
        private void EndCanceled()
        {
            Error = new BackgroundTransferException(BackgroundTransferExceptionCode.UserCancelRequest);
            State = BackgroundWorkerState.Canceled;
            NotifyTransferJobFailed();
        }
        #endregion

        #region IClearable interface
        /// <summary>
        /// Ignores nuke and only releases the client, request and network subscription; state and
        /// events are untouched.
        /// </summary>
        public void Clear(bool nuke)
        {
            CleanUpResource();
        }
        #endregion

        #endregion

        #region NotifyTransferJob functions

        /// <summary>
        /// Raised on upload errors, on start failures and on cancellation, so handlers must check
        /// State or Error to tell these apart.
        /// </summary>
        private void NotifyTransferJobFailed()
        {
            if (BackgroundWorkFailed != null)
            {
                BackgroundWorkFailed(this);
            }
        }

        private void NotifyTransferJobCompleted()
        {
            if (BackgroundWorkCompleted != null)
            {
                BackgroundWorkCompleted(this);
            }
        }

        private void NotifyTransferJobModified(string propertyName)
        {
            if (BackgroundWorkModified != null)
            {
                BackgroundWorkModified(this, propertyName);
            }
        }

        #endregion

        /// <summary>
        /// Progress is copied into m_jobProgress on every SDK callback, and a Progress notification
        /// is raised each time. Bitrates are computed and logged only after more than 1,000,000 new
        /// bytes. For example, 2,000,000 bytes in 2 s gives 16,000,000 / 2048 ≈ 7812.5 Kbps.
        /// </summary>
        private void m_uploadRequest_UploadProgressEvent(object sender, UploadProgressArgs e)
        {
            if (m_jobProgress != null)
            {
                m_jobProgress.BytesTransferred = (ulong)e.TransferredBytes;
                // The SDK's total replaces the file size that Assign recorded.
                m_jobProgress.BytesTotal = (ulong)e.TotalBytes;
                m_jobProgress.Percent = e.PercentDone;

                if (e.TransferredBytes - m_transferredBytes > 1000000)
                {
                    DateTime now = DateTime.Now;
                    TimeSpan duration = now - m_progressTime;
                    TimeSpan totalDuration = now - m_startTime;
                    // A zero elapsed time gives a rate of 0 rather than a division by zero.
                    m_bitrateKbitsPerSec = duration.TotalSeconds != 0 ? ((e.TransferredBytes - m_transferredBytes) * 8) / (duration.TotalSeconds * 1024.0) : 0;
                    m_totalBitrateKbitsPerSec = totalDuration.TotalSeconds != 0 ? (e.TransferredBytes * 8) / (totalDuration.TotalSeconds * 1024.0) : 0;
                    LogHelper.LogInfo(m_logger, $"AmazonS3UploadJob: transferred {e.TransferredBytes} of {e.TotalBytes}, {m_bitrateKbitsPerSec:f2} Kbps, total: {m_totalBitrateKbitsPerSec:f2} Kbps");
                    m_transferredBytes = e.TransferredBytes;
                    m_progressTime = now;
                }

                NotifyTransferJobModified("Progress");
            }
        }

        /// <summary>
        /// When the network is back, this calls Resume, which is accepted because the state is
        /// Paused. Otherwise it asks the dispatcher to run this same check again after 60000 ms.
        /// The loop continues until the network returns.
        /// </summary>
        private void RetryWhenNetworkIsUnavailable()
        {
            if (m_networkInformation.IsNetworkAvailable)
            {
                LogHelper.LogInfo(m_logger, "Retry: Network is available, resuming transfer");
                Resume();
            }
            else
            {
                LogHelper.LogError(m_logger, "Retry: Network is not available, waiting 60 seconds...");
                m_lastActionDispatcher.TimedInvoke(60000, () => { this.RetryWhenNetworkIsUnavailable(); });
            }
        }

        /// <summary>
        /// Only logs the change. Restarting a paused transfer is left to the timed recheck.
        /// </summary>
        private void m_networkInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool isNetworkAvailable = m_networkInformation.IsNetworkAvailable;
            string info = $"NetworkInformation_PropertyChanged: Network is {(isNetworkAvailable ? "available" : "not available")}";
            LogHelper.LogInfo(m_logger, info);
        }

        /// <summary>
        /// Each step is guarded against null, so this may be called more than once, as happens with
        /// Clear after a run has ended.
        /// </summary>
        private void CleanUpResource()
        {
            if (m_networkInformation != null)
            {
                m_networkInformation.PropertyChanged -= m_networkInformation_PropertyChanged;
                m_networkInformation = null;
            }
            if (m_uploadRequest != null)
            {
                m_uploadRequest.UploadProgressEvent -= m_uploadRequest_UploadProgressEvent;
                m_uploadRequest = null;
            }
            if (m_transferUtility != null)
            {
                m_transferUtility.Dispose();
                m_transferUtility = null;
            }
        }
    }
}
