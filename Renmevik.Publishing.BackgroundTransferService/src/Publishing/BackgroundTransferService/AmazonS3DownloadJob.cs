/*
 * Downloads one Amazon S3 object to a local file as a background job, driven through the
 * IBackgroundTransferJob and IBackgroundWorker members. Callers set Credentials, call Assign to
 * fix the local path and the cloud key, then call Resume. Resume validates the job, waits through
 * a 60-second retry timer while the network is down, builds a TransferUtility and starts
 * DownloadAsync. Progress callbacks update the shared AmazonS3JobProgress and raise
 * BackgroundWorkModified. When the task ends, its continuation sets the final State, raises the
 * failed or completed event and releases the utility, the request and the network subscription.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Publishing.BackgroundTransferService
{
    class AmazonS3DownloadJob : IBackgroundTransferJob, IBackgroundWorker
    {
        /// <summary>
        /// Holds the shared NetworkInformation instance, subscribed on the first full Resume and
        /// released by CleanUpResource. Null means no subscription is held.
        /// </summary>
        private NetworkInformation m_networkInformation;
        private TransferUtility m_transferUtility;
        private TransferUtilityDownloadRequest m_downloadRequest;
        /// <summary>
        /// Created once per job and never replaced. After one Cancel, the current download stops
        /// and every later Resume returns at once.
        /// </summary>
        private CancellationTokenSource m_cancellationTokenSource;
        private IComponentLogger m_logger;
        private AmazonS3JobProgress m_jobProgress;
        /// <summary>
        /// Used only to run the network check again while the network is down.
        /// </summary>
        private LastActionDispatcherTimer m_lastActionDispatcher = new LastActionDispatcherTimer();
        private string m_displayName;
        private string m_description;
        private BackgroundWorkerState m_state;
        private string m_source;
        private string m_target;

        /// <summary>
        /// Throughput bookkeeping for the progress logs. m_transferredBytes and m_progressTime mark
        /// the last logged point, and m_startTime marks the start of the current download. Each
        /// full Resume resets all three.
        /// </summary>
        private long m_transferredBytes;
        private DateTime m_startTime;
        private DateTime m_progressTime;
        private double m_totalBitrateKbitsPerSec;
        private double m_bitrateKbitsPerSec;

        #region Constructors

        /// <summary>
        /// Starts in NotStarted with a fresh Id, an empty SessionId and a WorkLoad of 1.0.
        /// NumConcurrentRequests later becomes the TransferUtility's ConcurrentServiceRequests.
        /// </summary>
        internal AmazonS3DownloadJob(IComponentLogger logger, int numConcurrentRequests)
        {
            NumConcurrentRequests = numConcurrentRequests;
            m_logger = logger;
            Id = Guid.NewGuid();
            SessionId = Guid.Empty;
            m_jobProgress = new AmazonS3JobProgress();
            m_cancellationTokenSource = new CancellationTokenSource();

            WorkLoad = 1.0f;

            State = BackgroundWorkerState.NotStarted;
        }

        /// <summary>
        /// Same as the other constructor, but it also ties the job to a session.
        /// </summary>
        internal AmazonS3DownloadJob(Guid sessionId, IComponentLogger logger, int numConcurrentRequests) :
            this(logger, numConcurrentRequests)
        {
            SessionId = sessionId;
        }

        public string CloudFileKey { get; private set; }

        public float WorkLoad { get; set; }

        public int NumConcurrentRequests { get; set; }

        /// <summary>
        /// Source is the local file path the download is written to, and target is the object path
        /// under the credentials' root folder. Credentials must already hold an
        /// AmazonS3TransferCredentials, because its ValidatedRootFolder is read here.
        /// </summary>
        public void Assign(string source, string target)
        {
            if (string.IsNullOrEmpty(source))
            {
                ArgumentNullException e = new ArgumentNullException("AmazonS3DownloadJob.Assign");
                LogHelper.LogException(m_logger, "AmazonS3DownloadJob.Assign", e);
                throw e;
            }

            try
            {
                // If the local file already exists, its length seeds BytesTotal. Otherwise
                // BytesTotal is 0 until the first progress callback reports the object's size.
                FileInfo fi = new FileInfo(source);

                // Initialize the size of the file to transfer ( required to calculate transfer progress )
                m_jobProgress.BytesTotal = fi.Exists ? (ulong)fi.Length : 0;
            }
            catch (Exception e)
            {
                BackgroundTransferException be = new BackgroundTransferException(e, BackgroundTransferExceptionCode.SourceFileError, source);
                LogHelper.LogException(m_logger, "AmazonS3DownloadJob.Assign", e);
                throw be;
            }

            m_source = source;

            AmazonS3TransferCredentials awscredentials = (AmazonS3TransferCredentials)Credentials;

            // Example: root folder "media" and target "clips/a.mp4" give the key
            // "media/clips/a.mp4". Stripping the root and the slash gives Target "clips/a.mp4"
            // again.
            CloudFileKey = awscredentials.ValidatedRootFolder + "/" + target;
            m_target = CloudFileKey.Substring(awscredentials.ValidatedRootFolder.Length + 1);

            State = BackgroundWorkerState.Assigned;
        }

        public IBackgroundTransferCredentials Credentials
        {
            get; set;
        }

        #endregion Constructors

        #region Public Properties

        public Guid Id { get; private set; }

        public Guid SessionId { get; private set; }

        /// <summary>
        /// The Name, Description and State setters ignore an unchanged value, so
        /// BackgroundWorkModified fires only on real changes.
        /// </summary>
        public string Name
        {
            get
            {
                return m_displayName;
            }
            set
            {
                if (m_displayName == value) return;
                m_displayName = value;
                NotifyTransferJobModified("DisplayName");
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
                if (m_description == value) return;
                m_description = value;
                NotifyTransferJobModified("Description");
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
                if (m_state == value) return;
                m_state = value;
                NotifyTransferJobModified("State");
            }
        }

        public bool IsRunning
        {
            get
            {
                return State == BackgroundWorkerState.Running;
            }
        }

        public bool IsAlive
        {
            get
            {
                return State == BackgroundWorkerState.Running || State == BackgroundWorkerState.Suspended;
            }
        }

        public ITransferJobProgress TransferProgress
        {
            get
            {
                return m_jobProgress;
            }
        }

        /// <summary>
        /// Percent is on a 0 to 100 scale. For example, 45 gives 0.45.
        /// </summary>
        public double Progress
        {
            get { return m_jobProgress.Percent / 100.0f; }
        }

        public Exception Error { get; private set; }

        /// <summary>
        /// Creates the transfer object request
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        private TransferUtility CreateTransferUtility(AmazonS3TransferCredentials act)
        {
            // Each request may run up to ten minutes, and the SDK client retries a failed request
            // up to 20 times before the download fails.
            AmazonS3Config config = new AmazonS3Config { RegionEndpoint = act.RegionEndPoint, Timeout = TimeSpan.FromMinutes(10), MaxErrorRetry = 20 };
            AWSCredentials awsCredentials = null;
            // A session token needs all three values. Without one, only the key pair is used.
            if (act.AWSSessionToken != null) // we have temporary security credentials from STS
            {
                awsCredentials = new SessionAWSCredentials(act.AWSAccessKeyId, act.AWSSecretAccessKey, act.AWSSessionToken);
            }
            else // we have user account credentials, use them
            {
                awsCredentials = new BasicAWSCredentials(act.AWSAccessKeyId, act.AWSSecretAccessKey);
            }
            AmazonS3Client client = new AmazonS3Client(awsCredentials, config);

            TransferUtilityConfig tuc = new TransferUtilityConfig()
            {
                ConcurrentServiceRequests = NumConcurrentRequests
            };

            // MinSizeBeforePartUpload is not set here, so the log shows the configuration's
            // default.
            LogHelper.LogInfo(m_logger, string.Format("Transfer utility configuration: ConcurrentServiceRequests = {0}, MinSizeBeforePartUpload = {1}", tuc.ConcurrentServiceRequests, tuc.MinSizeBeforePartUpload));

            return new TransferUtility(client, tuc);
        }

        #endregion Public Properties

        #region IBackgroundTransferJob Members

        public bool CanResume
        {
            get { return true; }
        }

        public int MaxAttemptsOnNetworkFault { get; set; }

        public int WaitRetryTimeOut { get; set; }

        /// <summary>
        /// Extensions are not supported: any read or write throws NotSupportedException.
        /// </summary>
        public IAggregatedObject Extension
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Starts the download, or switches a suspended job back to Running. It throws
        /// BackgroundTransferException for an empty Source or key, missing credential values, or a
        /// state other than Assigned or Suspended. Failures of the download itself are reported
        /// through State, Error and BackgroundWorkFailed rather than thrown.
        /// </summary>
        public void Resume()
        {
            if (m_cancellationTokenSource.IsCancellationRequested)
            {
                LogHelper.LogInfo(m_logger, "AmazonS3DownloadJob : transfer has been cancelled");
                return; // cancelled => do nothing
            }

            // Taken only while a transfer utility still exists, which means a download was already
            // started, and only State changes here. After a network wait the utility is null, so
            // the full start path below runs instead.
            if (State == BackgroundWorkerState.Suspended && m_transferUtility != null)
            {
                State = BackgroundWorkerState.Running;
                return;
            }
            //Source validation
            if (string.IsNullOrEmpty(Source))
            {
                BackgroundTransferException bte = new BackgroundTransferException(BackgroundTransferExceptionCode.EmptySourceFile, State.ToString(), "AmazonS3DownloadJob.Resume");
                LogHelper.LogException(m_logger, bte);
                throw bte;
            }

            // Target validation
            if (string.IsNullOrEmpty(CloudFileKey))
            {
                BackgroundTransferException bte = new BackgroundTransferException(BackgroundTransferExceptionCode.TargetFileError, State.ToString(), "AmazonS3DownloadJob.Resume");
                LogHelper.LogException(m_logger, bte);
                throw bte;
            }

            AmazonS3TransferCredentials awscredentials = (AmazonS3TransferCredentials)Credentials;
            // The cast above throws InvalidCastException for any other non-null credential type
            // before this check is reached.
            if (awscredentials == null || string.IsNullOrEmpty(awscredentials.AWSAccessKeyId) || string.IsNullOrEmpty(awscredentials.AWSSecretAccessKey))
            {
                BackgroundTransferException bte = new BackgroundTransferException(BackgroundTransferExceptionCode.InvalidCredentialsFormat, State.ToString(), "AmazonS3DownloadJob.Resume");
                m_logger.LogError(bte);
                throw bte;
            }

            // Make sure the state is appropriate.
            if (State != BackgroundWorkerState.Assigned && State != BackgroundWorkerState.Suspended)
            {
                BackgroundTransferException bte = new BackgroundTransferException(BackgroundTransferExceptionCode.InvalidState, State.ToString(), "AmazonS3DownloadJob.Resume");
                m_logger.LogError(bte);
                throw bte;
            }

            // Create network information object for testing network availablity.
            if (m_networkInformation == null)
            {
                // Subscribes once per job. CleanUpResource unsubscribes and nulls the field, so a
                // later Resume subscribes again.
                m_networkInformation = NetworkInformation.Instance;
                m_networkInformation.PropertyChanged += new PropertyChangedEventHandler(m_networkInformation_PropertyChanged);
            }

            // Network availability check.
            if (!m_networkInformation.IsNetworkAvailable)
            {
                LogHelper.LogInfo(m_logger, "AmazonS3DownloadJob: network is not available, suspending transfer");
                // The job waits in Suspended with no transfer utility, so the retry's later Resume
                // goes through the full start path rather than the Suspended shortcut.
                State = BackgroundWorkerState.Suspended;
                RetryWhenNetworkIsUnavailable();
                return;
            }

            // Start the download process.
            FileInfo fileInfo = new FileInfo(Source);
            // The FileInfo created just above is read again only by the completion log, for the
            // downloaded file's length.
            LogHelper.LogInfo(m_logger, string.Format("AmazonS3DownloadJob: preparing transfer for '{0}' (file size is {1} bytes)", Source, m_jobProgress.BytesTotal));

            // A new utility is built on every full start, because CleanUpResource disposes the
            // previous one.
            m_transferUtility = CreateTransferUtility(awscredentials);

            // A request that survives from an earlier start is reused together with its progress
            // subscription.
            if (m_downloadRequest == null)
            {
                m_downloadRequest = new TransferUtilityDownloadRequest
                {
                    BucketName = awscredentials.BucketName,
                    Key = CloudFileKey,
                    FilePath = m_source      
                };
                m_downloadRequest.WriteObjectProgressEvent += new EventHandler<WriteObjectProgressArgs>(M_downloadRequest_WriteObjectProgressEvent);
            }

            // Reset so the bitrates measure only this download attempt.
            m_transferredBytes = 0;
            m_startTime = DateTime.Now;
            m_progressTime = m_startTime;
            try
            {
                LogHelper.LogInfo(m_logger, string.Format("AmazonS3DownloadJob: Starting upload of {0} at time {1}", m_downloadRequest.FilePath, m_startTime));
                Task tk = m_transferUtility.DownloadAsync(m_downloadRequest, m_cancellationTokenSource.Token);
                // Runs however the download task ends. IsCompleted is also true for faulted and
                // cancelled tasks, so the order of the checks decides the outcome. A faulted task
                // becomes Failed, and a cancelled one becomes Cancelled without raising an event.
                // Any other ending becomes Completed. Each outcome then releases the resources.
                tk.ContinueWith(t =>
                {
                    TimeSpan ts = DateTime.Now - m_startTime;
                    if (tk.Exception != null)
                    {
                        LogHelper.LogException(m_logger, string.Format("AmazonS3DownloadJob: an error occured during download"),  tk.Exception);
                        Error = tk.Exception;
                        State = BackgroundWorkerState.Failed;
                        NotifyTransferJobFailed();

                    }
                    else if(tk.IsCanceled)
                    {
                        LogHelper.LogWarning(m_logger, string.Format("AmazonS3DownloadJob: Download task has been canceled"));
                        State = BackgroundWorkerState.Cancelled;
                    }
                    else if (tk.IsCompleted)
                    {
                        // This rate uses 1000 bits per kilobit, unlike the 1024 in the progress
                        // logs. For example, 10,000,000 bytes in 8 s give 10,000,000*8/(8*1000) =
                        // 10,000 kbps.
                        LogHelper.LogInfo(m_logger, string.Format("AmazonS3DownloadJob: Download task completed, transfer done in {0:f2} sec., {1} bytes ({2:f2} kbps)", ts.TotalSeconds, fileInfo.Length, ts.TotalSeconds==0.0?0.0 : fileInfo.Length * 8 / (ts.TotalSeconds * 1000.0)));
                        State = BackgroundWorkerState.Completed;
                        NotifyTransferJobCompleted();
                    }

                    CleanUpResource();
                });

                State = BackgroundWorkerState.Running;
            }
            catch(Exception ex)
            {
                // An exception thrown while starting the task is reported the same way as a
                // failure inside it, and is not rethrown.
                State = BackgroundWorkerState.Failed;
                Error = ex;
                NotifyTransferJobFailed();
            }
        }

        /// <summary>
        /// Only the state changes here; the download already running is not touched.
        /// </summary>
        public void Suspend()
        {
            LogHelper.LogInfo(m_logger, "AmazonS3DownloadJob.Suspend");

            State = BackgroundWorkerState.Suspended;
        }

        /// <summary>
        /// Allowed only from Assigned, Running or Suspended; any other state throws InvalidState.
        /// The job stays in Cancelling until the download's continuation sets its final state.
        /// </summary>
        public void Cancel()
        {
            LogHelper.LogInfo(m_logger, "Cancel");

            if (State != BackgroundWorkerState.Assigned && State != BackgroundWorkerState.Running &&
                State != BackgroundWorkerState.Suspended)
            {
                BackgroundTransferException bte = new BackgroundTransferException(BackgroundTransferExceptionCode.InvalidState, State.ToString(), "AmazonS3DownloadJob.Cancel");
                m_logger.LogError(bte);
                throw bte;
            }

            State = BackgroundWorkerState.Cancelling;
            m_cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// The nuke flag has no effect: either value just releases the utility, the request and the
        /// network subscription.
        /// </summary>
        public void Clear(bool nuke)
        {
            CleanUpResource();
        }

        #endregion IBackgroundTransferJob Members

        public event WorkFailedHandler BackgroundWorkFailed;

        /// <summary>
        /// These helpers raise their events synchronously on the calling thread, which for failure
        /// and completion is usually the download continuation's thread.
        /// </summary>
        private void NotifyTransferJobFailed()
        {
            if (BackgroundWorkFailed != null) BackgroundWorkFailed(this);
        }

        public event WorkCompletedHandler BackgroundWorkCompleted;

        private void NotifyTransferJobCompleted()
        {
            if (BackgroundWorkCompleted != null) BackgroundWorkCompleted(this);
        }

        public event WorkModifiedHandler BackgroundWorkModified;

        private void NotifyTransferJobModified(string propertyName)
        {
            if (BackgroundWorkModified != null) BackgroundWorkModified(this, propertyName);
        }

        #region Private Methods

        /// <summary>
        /// The SDK calls this during the download. It copies the byte counts and percent into the
        /// shared progress object and raises a Progress modification on every call.
        /// </summary>
        private void M_downloadRequest_WriteObjectProgressEvent(object sender, WriteObjectProgressArgs e)
        {
            if (m_jobProgress != null)
            {
                // Update current transfer progress data
                m_jobProgress.BytesTransferred = (ulong)e.TransferredBytes;

                // Ensure the total bytes to transfer ( size of the file to transfer ) do not change
                m_jobProgress.BytesTotal = (ulong)e.TotalBytes;

                m_jobProgress.Percent = e.PercentDone;

                // The bitrate is logged only after more than 1,000,000 new bytes since the last
                // log. Example: 2,000,000 bytes in 2 s give 2,000,000*8/(2*1024) ≈ 7812.5 Kbps. A
                // zero time span yields 0 instead of an infinite rate.
                if (e.TransferredBytes  - m_transferredBytes> 1 * 1000 * 1000) // 1MB of data transferred
                {
                    DateTime now = DateTime.Now;
                    TimeSpan deltaTimeProgr = now - m_progressTime;
                    TimeSpan deltaTimeTotal = now - m_startTime;
                    m_bitrateKbitsPerSec = deltaTimeProgr.TotalSeconds==0 ? 0: (e.TransferredBytes - m_transferredBytes) * 8 / (deltaTimeProgr.TotalSeconds * 1024);
                    m_totalBitrateKbitsPerSec = deltaTimeTotal.TotalSeconds==0.0 ? 0.0 : e.TransferredBytes * 8 / (deltaTimeTotal.TotalSeconds * 1024);
                    LogHelper.LogInfo(m_logger, string.Format("AmazonS3DownloadJob: transferred {0} of {1}, {2:f2} Kbps, total: {3:f2} Kbps", e.TransferredBytes, e.TotalBytes, m_bitrateKbitsPerSec, m_totalBitrateKbitsPerSec));
                    // Moving the mark here makes the next figure cover only the bytes and time
                    // since this log.
                    m_transferredBytes = e.TransferredBytes;
                    m_progressTime = now;
                }

                NotifyTransferJobModified("Progress");
            }
        }

        /// <summary>
        /// Resumes as soon as the network is back. Otherwise it hands the same check to the
        /// dispatcher with a 60000 value, matching the 60-second wait in the log, and repeats until
        /// the network returns.
        /// </summary>
        private void RetryWhenNetworkIsUnavailable()
        {
            if (m_networkInformation.IsNetworkAvailable)
            {
                LogHelper.LogInfo(m_logger, "Retry: Network is available, resuming transfer");
                Resume();
                return;
            }
            LogHelper.LogError(m_logger, "Retry: Network is not available, waiting 60 seconds...");
            m_lastActionDispatcher.TimedInvoke(60000, () => RetryWhenNetworkIsUnavailable());
        }

        /// <summary>
        /// Only logs the new availability; resuming after an outage is left to
        /// RetryWhenNetworkIsUnavailable.
        /// </summary>
        private void m_networkInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Boolean isNetworkAvailable = m_networkInformation.IsNetworkAvailable;
            string miscInfo = string.Format("NetworkInformation_PropertyChanged: Network is {0}", isNetworkAvailable ? "available" : "not available");
            LogHelper.LogInfo(m_logger, miscInfo);
        }

        /// <summary>
        /// Performs destruction for a properly initialized object.
        /// </summary>
        private void CleanUpResource()
        {
            // Each field is nulled after release, so a repeated call from Clear or the
            // continuation does nothing more, and a later Resume rebuilds what it needs.
            if (m_networkInformation != null)
            {
                m_networkInformation.PropertyChanged -= m_networkInformation_PropertyChanged;
                m_networkInformation = null;
            }
            if (m_downloadRequest != null)
            {
                m_downloadRequest.WriteObjectProgressEvent -= M_downloadRequest_WriteObjectProgressEvent;
                m_downloadRequest = null;
            }
            if (m_transferUtility != null)
            {
                m_transferUtility.Dispose();
                m_transferUtility = null;
            }
        }

        #endregion Private Methods
    }
}
