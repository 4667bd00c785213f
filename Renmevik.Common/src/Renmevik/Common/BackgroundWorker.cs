using System;
using System.Threading;

namespace Renmevik.Common
{
    /// <summary>
    /// Base of the jobs that run on a thread of their own. Resume starts the thread, which runs
    /// PrepareWork, DoWorkInternal and ConcludeWork; the work calls CheckUserRequest where it may
    /// stop for a suspension or a cancellation. An exception on the thread ends in
    /// HandleAsyncException, which reports the failure (or the cancellation).
    /// </summary>
    public abstract class BackgroundWorker : IBackgroundWorker
    {
        private const int DEFAULT_WAIT_RETRY_TIMEOUT = 5000;
        // How long WaitAsyncCallResponse waits before it lets its caller look at user requests.
        private const int ASYNC_CALL_POLL_TIMEOUT = 1000;
        // Attempts of a transfer step that fails on the network.
        protected const int TransferRetryCount = 3;

        protected Thread m_workerThread;
        protected ManualResetEvent m_resumeEvent = new ManualResetEvent(true);
        protected ManualResetEvent m_suspendEvent = new ManualResetEvent(false);
        protected ManualResetEvent m_cancelEvent = new ManualResetEvent(false);
        private ManualResetEvent m_asyncCallResponse = new ManualResetEvent(false);

        private BackgroundWorkerState m_state;
        private double m_progress;
        private string m_name;
        private string m_description;

        protected BackgroundWorker()
            : this(Guid.Empty)
        {
        }

        protected BackgroundWorker(Guid sessionId)
        {
            Id = Guid.NewGuid();
            SessionId = sessionId;
            WorkLoad = 1.0f;
            WaitRetryTimeOut = DEFAULT_WAIT_RETRY_TIMEOUT;
        }

        #region Events
        public event WorkCompletedHandler BackgroundWorkCompleted;
        public event WorkFailedHandler BackgroundWorkFailed;
        public event WorkModifiedHandler BackgroundWorkModified;
        #endregion

        #region Properties
        public Guid Id { get; private set; }

        public Guid SessionId { get; private set; }

        public virtual string Name
        {
            get { return m_name; }
            set
            {
                if (m_name != value)
                {
                    m_name = value;
                    NotifyBackgroundWorkModified("Name");
                }
            }
        }

        public virtual string Description
        {
            get { return m_description; }
            set
            {
                if (m_description != value)
                {
                    m_description = value;
                    NotifyBackgroundWorkModified("Description");
                }
            }
        }

        public BackgroundWorkerState State
        {
            get { return m_state; }
            protected set
            {
                if (m_state != value)
                {
                    m_state = value;
                    NotifyBackgroundWorkModified("State");
                }
            }
        }

        public virtual double Progress
        {
            get { return m_progress; }
            protected set
            {
                m_progress = value;
                NotifyBackgroundWorkModified("Progress");
            }
        }

        public float WorkLoad { get; set; }

        public Exception Error { get; protected set; }

        /// <summary>
        /// True while the work runs on its thread; false once it has ended (Completed, Cancelled or
        /// Error), even while its thread still reports that end, as the S3 transfer jobs answer it.
        /// </summary>
        public bool IsAlive
        {
            get { return m_workerThread != null && m_workerThread.IsAlive && State != BackgroundWorkerState.Completed && State != BackgroundWorkerState.Cancelled && State != BackgroundWorkerState.Error; }
        }

        public bool IsRunning
        {
            get { return IsAlive && State == BackgroundWorkerState.Running; }
        }

        public virtual bool CanResume
        {
            get { return true; }
        }

        /// <summary>
        /// Milliseconds WaitBeforeRetry waits before a new attempt.
        /// </summary>
        public int WaitRetryTimeOut { get; set; }

        public virtual IAggregatedObject Extension { get; set; }
        #endregion

        #region Control
        /// <summary>
        /// Starts the work on a new thread, or lets a suspended work go on.
        /// </summary>
        public virtual void Resume()
        {
            if (IsAlive)
            {
                if (State == BackgroundWorkerState.Suspending || State == BackgroundWorkerState.Suspended)
                {
                    m_suspendEvent.Reset();
                    State = BackgroundWorkerState.Running;
                    m_resumeEvent.Set();
                }
                return;
            }

            m_cancelEvent.Reset();
            m_suspendEvent.Reset();
            m_resumeEvent.Set();
            Error = null;
            State = BackgroundWorkerState.Running;
            m_workerThread = new Thread(DoWork) { IsBackground = true, Name = GetType().Name };
            m_workerThread.Start();
        }

        public virtual void Suspend()
        {
            if (!IsAlive)
            {
                State = BackgroundWorkerState.Suspended;
                return;
            }
            State = BackgroundWorkerState.Suspending;
            m_resumeEvent.Reset();
            m_suspendEvent.Set();
        }

        public virtual void Cancel()
        {
            if (!IsAlive)
            {
                State = BackgroundWorkerState.Cancelled;
                Clear(true);
                return;
            }
            State = BackgroundWorkerState.Cancelling;
            m_cancelEvent.Set();
        }

        /// <summary>
        /// Releases what the work holds; nuke also drops what it produced.
        /// </summary>
        public virtual void Clear(bool nuke)
        {
        }
        #endregion

        #region Work
        private void DoWork()
        {
            try
            {
                PrepareWork();
                DoWorkInternal();
                CheckUserRequest();
                ConcludeWork();
            }
            catch (Exception ex)
            {
                HandleAsyncException(ex);
            }
        }

        protected virtual void PrepareWork()
        {
        }

        protected abstract void DoWorkInternal();

        protected virtual void ConcludeWork()
        {
            Clear(false);
            State = BackgroundWorkerState.Completed;
            NotifyBackgroundWorkCompleted();
        }

        /// <summary>
        /// Ends the work after an exception on its thread: a cancellation leaves the state
        /// Cancelled, any other error the state Error; both are reported as a failure.
        /// </summary>
        protected virtual void HandleAsyncException(Exception ex)
        {
            if (Error == null)
            {
                Error = ex;
            }
            Clear(false);
            State = BackgroundWorkerException.IsUserCancelException(ex) ? BackgroundWorkerState.Cancelled : BackgroundWorkerState.Error;
            NotifyBackgroundWorkFailed();
        }

        /// <summary>
        /// Throws on a cancellation; waits while the work is suspended.
        /// </summary>
        protected virtual void CheckUserRequest()
        {
            if (m_cancelEvent.WaitOne(0))
            {
                throw new BackgroundWorkerException("The user has cancelled the work.");
            }
            if (m_suspendEvent.WaitOne(0))
            {
                State = BackgroundWorkerState.Suspended;
                WaitHandle.WaitAny(new WaitHandle[] { m_resumeEvent, m_cancelEvent });
                CheckUserRequest();
            }
        }
        #endregion

        #region Asynchronous calls
        protected void ResetAsyncCallResponse()
        {
            m_asyncCallResponse.Reset();
        }

        protected void AcknowledgeAsyncCallResponse()
        {
            m_asyncCallResponse.Set();
        }

        /// <summary>
        /// Waits for AcknowledgeAsyncCallResponse. Waiting infinitely ends only with the response or
        /// a cancellation, which throws; otherwise the wait also ends after a short time, so that
        /// the caller can look at user requests. A response that comes with Error set throws it.
        /// </summary>
        protected void WaitAsyncCallResponse(bool waitInfinitely = false)
        {
            WaitHandle[] handles = new WaitHandle[] { m_asyncCallResponse, m_cancelEvent };
            int signalled = WaitHandle.WaitAny(handles, waitInfinitely ? Timeout.Infinite : ASYNC_CALL_POLL_TIMEOUT);
            if (signalled == 0 && Error != null)
            {
                throw Error;
            }
            if (signalled == 1 && waitInfinitely)
            {
                throw new BackgroundWorkerException("The user has cancelled the work.");
            }
        }

        /// <summary>
        /// Runs the action again while shouldRetry accepts its exception, at most maxRetries more
        /// times; waits WaitRetryTimeOut first when shouldWait accepts it.
        /// </summary>
        protected void RetryOnExceptionType(Action action, Func<Exception, bool> shouldRetry, Func<Exception, bool> shouldWait, int maxRetries = 3)
        {
            RetryOnExceptionType<object>(() => { action(); return null; }, shouldRetry, shouldWait, maxRetries);
        }

        protected T RetryOnExceptionType<T>(Func<T> function, Func<Exception, bool> shouldRetry, Func<Exception, bool> shouldWait, int maxRetries = 3)
        {
            int attempt = 0;
            while (true)
            {
                try
                {
                    return function();
                }
                catch (Exception ex) when (!BackgroundWorkerException.IsUserCancelException(ex) && shouldRetry != null && shouldRetry(ex) && attempt < maxRetries)
                {
                    attempt++;
                    LogWarning(string.Format("Attempt {0} of {1} failed, retrying: {2}", attempt, maxRetries, ex.Message));
                    if (shouldWait != null && shouldWait(ex))
                    {
                        WaitBeforeRetry();
                    }
                    CheckUserRequest();
                }
            }
        }

        /// <summary>
        /// Waits WaitRetryTimeOut milliseconds, less if the work is cancelled.
        /// </summary>
        protected void WaitBeforeRetry()
        {
            m_cancelEvent.WaitOne(WaitRetryTimeOut);
        }
        #endregion

        #region Notifications
        protected void NotifyBackgroundWorkCompleted()
        {
            BackgroundWorkCompleted?.Invoke(this);
        }

        protected void NotifyBackgroundWorkFailed()
        {
            BackgroundWorkFailed?.Invoke(this);
        }

        protected void NotifyBackgroundWorkModified(string propertyName)
        {
            BackgroundWorkModified?.Invoke(this, propertyName);
        }
        #endregion

        #region Logging
        protected virtual void LogError(Exception ex)
        {
        }

        protected virtual void LogError(string msg, Exception ex)
        {
        }

        protected virtual void LogError(string msg)
        {
        }

        protected virtual void LogWarning(string msg)
        {
        }

        protected virtual void LogInfo(string msg)
        {
        }

        protected virtual void LogVerbose(string msg)
        {
        }
        #endregion
    }
}
