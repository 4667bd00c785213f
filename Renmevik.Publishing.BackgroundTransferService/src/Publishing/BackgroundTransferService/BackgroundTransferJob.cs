using Renmevik.MediaServerUploadService.Core;
using System;
using System.Linq;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Represents an abstract transfer job. Items in queue async update are associated to classes that inherits from this class.
    /// </summary>
    internal abstract class BackgroundTransferJob : BackgroundWorker, IBackgroundTransferJob
    {
        // The number of frame to skip while calling the progress notification method
        private const int skipFramesCount = 2;

        protected string m_source;
        protected string m_target;
        protected BackgroundTransferCredentials m_backgroundTransferCredential;
        protected TransferJobProgress m_jobProgress;


        // MaxAttemptsOnNetworkFault is the number of attempts to perform in case the first call leads to a network failure.
        // IF the call is succesfull, the count is reset. If the call has exceeded the number of attempts, the execption is thrown.
        private const int MAXNBR_OF_ATTEMPTS = 5;


        public BackgroundTransferJob(IComponentLogger logger)
        {
            Logger = logger;
            m_jobProgress = new TransferJobProgress();
            this.MaxAttemptsOnNetworkFault = MAXNBR_OF_ATTEMPTS;
            this.WaitRetryTimeOut = 30 * 1000; // 30 seconds by default
        }

        internal BackgroundTransferJob(Guid sessionId, IComponentLogger logger)
            : base(sessionId)
        {
            Logger = logger;
            m_jobProgress = new TransferJobProgress();
            this.MaxAttemptsOnNetworkFault = MAXNBR_OF_ATTEMPTS;
            this.WaitRetryTimeOut = 30 * 1000; // 30 seconds by default
        }

        /// <summary>
        /// Gets or sets the remote host credentials
        /// </summary>
        public virtual IBackgroundTransferCredentials Credentials
        {
            set
            {
                // authorize null value in the event the credentials are not available prior to assigning the work. 
                if (value != null && !(value is BackgroundTransferCredentials))
                {
                    Exception error = new BackgroundTransferException(BackgroundTransferExceptionCode.InvalidCredentialsFormat);
                    LogError(error);
                    throw error;
                }
                m_backgroundTransferCredential = value as BackgroundTransferCredentials;
                if (value != null && m_source != null)
                {
                    State = BackgroundWorkerState.Assigned;
                }
            }
            get
            {
                return m_backgroundTransferCredential;
            }
        }

        /// <summary>
        /// Assigns a work to the job. Work includes the source uri, and the target file.
        /// </summary>
        /// <param name="source">Uri for an existing file</param>
        /// <param name="target">Absolute path of the resulting file</param>
        public virtual void Assign(string source, string target)
        {
            // throw if not in the correct state to transition to the assign state
            if (State != BackgroundWorkerState.Empty && State != BackgroundWorkerState.Assigned)
            {
                Exception error = new BackgroundTransferException(BackgroundTransferExceptionCode.InvalidState, new string[] { State.ToString(), "BackgroundTransferJob.Assign" });
                LogError(error);
                throw error;
            }
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(target))
            {
                System.ArgumentNullException error = new System.ArgumentNullException("BackgroundTransferJob.Assign");
                LogError(error);
                throw error;
            }
            m_source = source;
            m_target = target;

            // if the credentials are already set here --> bound to the state "Assigned"
            if (Credentials != null)
            {
                State = BackgroundWorkerState.Assigned;
            }
        }

        /// <summary>
        /// Gets the transfer source
        /// </summary>
        public virtual string Source
        {
            get
            {
                return m_source;
            }
        }

        /// <summary>
        /// Gets the resulting transfer destination.
        /// </summary>
        public virtual string Target
        {
            get
            {
                return m_target;
            }
            protected set
            {
                m_target = value;
            }
        }

        public virtual ITransferJobProgress TransferProgress
        {
            get
            {
                return m_jobProgress;
            }
        }

        public override double Progress
        {
            get
            {
                return m_jobProgress.Percent / 100.0f;
            }
        }

        public int MaxAttemptsOnNetworkFault { get; set; }

        public virtual IComponentLogger Logger { get; private set; }

        #region Log Methods

        protected override void LogError(Exception ex)
        {
            LogHelper.LogException(Logger, ex, skipFramesCount);
        }

        protected override void LogError(string msg, Exception ex)
        {
            LogHelper.LogException(Logger, msg, ex, skipFramesCount);
        }

        protected override void LogError(string msg)
        {
            LogHelper.LogError(Logger, msg, skipFramesCount);
        }

        protected override void LogWarning(string msg)
        {
            LogHelper.LogWarning(Logger, msg, skipFramesCount);
        }
        protected override void LogInfo(string msg)
        {
            LogHelper.LogInfo(Logger, msg, skipFramesCount);
        }
        protected override void LogVerbose(string msg)
        {
            LogHelper.LogVerbose(Logger, msg, skipFramesCount);
        }

        #endregion
    }
}
