/*
 * Runs an automatic login through an ISessionManager as a publishing job. The constructor sets the
 * job to Pending when login info is supplied and to NotNeeded when it is not. Resume marks the job
 * Running and starts the login. Login subscribes to the manager's LoggedIn and LoginFailed events
 * and then calls Login on the manager. Whichever event fires first detaches both handlers. Success
 * copies the manager's security token and completes the job, while failure stores the exception
 * and reports the failure. Suspend is not supported, and Cancel marks the job Cancelled and clears
 * it.
 */
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Publishing.Resources;
using Renmevik.Model.Session;
using System;

namespace Renmevik.Library.Publishing
{
    internal class LoginJob : PublishingJobImp, ILoginJob
    {
        private ISessionManager m_sessionManager;
        private AutomaticLoginInfo m_automaticLoginInfo;

        public LoginJob(ISessionManager sessionManager, AutomaticLoginInfo automaticLoginInfo)
        {
            m_automaticLoginInfo = automaticLoginInfo;
            m_sessionManager = sessionManager;
            Name = "LoginJob";
            Description = this.Name;

            // Runs from the constructor, so the job's first state reflects whether login info was
            // given.
            TrySwitchToPending();
        }

        #region ILoginJob
        public AutomaticLoginInfo AutomaticLoginInfo
        {
            get { return m_automaticLoginInfo; }
            private set
            {
                if (m_automaticLoginInfo != value)
                {
                    m_automaticLoginInfo = value;
                }
            }
        }

        public string SecurityToken { get; private set; }

        /// <summary>
        /// Failures are never thrown to the caller: they are stored in Error, the state becomes
        /// Error and listeners get NotifyBackgroundWorkFailed.
        /// </summary>
        public override void Resume()
        {
            try
            {
                State = BackgroundWorkerState.Running;

                Login();
            }
            catch (Exception ex)
            {
                Error = ex;
                State = BackgroundWorkerState.Error;
                NotifyBackgroundWorkFailed();
            }
        }

        public override void Suspend()
        {
            // Suspend takes place between jobs, so should not occur on login
            throw new NotSupportedException();
        }

        public override void Clear(bool nuke)
        {
            base.Clear(nuke);
        }

        public override void Cancel()
        {
            State = BackgroundWorkerState.Cancelled;
            Clear(true);
        }
        #endregion

        #region BackgroundWorker
        protected override void DoWorkInternal()
        {
            // Should not be called by contractor
        }

        public override double Progress
        {
            // A contractor that weights this job by WorkLoad counts half of it as done while it is
            // the current sub-job. Example: with WorkLoad 4, this job adds 2 to the contractor's
            // work done until the job completes.
            get
            {
                // Login is treated as non-progressive
                return 0.5;
            }
        }
        #endregion

        #region SessionManager
        private void Login()
        {
            try
            {
                // Handlers are attached before Login is called, so a result raised during the
                // Login call itself is still handled.
                m_sessionManager.LoginFailed += new LoginoutErrorHandler(M_sessionManager_LoginFailed);
                m_sessionManager.LoggedIn += new LoginSuccessHandler(M_sessionManager_LoggedIn);
                m_sessionManager.Login(m_automaticLoginInfo);
            }
            catch (Exception ex)
            {
                Error = ex;
                State = BackgroundWorkerState.Error;
                NotifyBackgroundWorkFailed();
            }
        }

        private void M_sessionManager_LoggedIn(object sender, Renmevik.DCPSecurity.Base.CreateSecurityTokenResult loginResponse)
        {
            // Both handlers are detached on either outcome, so a later login on the same manager
            // does not reach this job.
            m_sessionManager.LoginFailed -= M_sessionManager_LoginFailed;
            m_sessionManager.LoggedIn -= M_sessionManager_LoggedIn;
            // The token is read from the session manager; loginResponse is not used.
            SecurityToken = m_sessionManager.SecurityToken;
            State = BackgroundWorkerState.Completed;
            NotifyBackgroundWorkCompleted();
        }

        private void M_sessionManager_LoginFailed(object sender, Renmevik.DCPSecurity.Base.CreateSecurityTokenResult loginResponse, Exception exception)
        {
            m_sessionManager.LoginFailed -= M_sessionManager_LoginFailed;
            m_sessionManager.LoggedIn -= M_sessionManager_LoggedIn;
            State = BackgroundWorkerState.Error;
            Error = exception;
            NotifyBackgroundWorkFailed();
        }
        #endregion

        #region Helpers
        private void TrySwitchToPending()
        {
            // Refuses to reset a job that is running or suspended.
            if (State == BackgroundWorkerState.Running || State == BackgroundWorkerState.Suspended)
            {
                throw new InvalidOperationException();
            }

            // Clears the error left by any earlier attempt before the state is set again.
            Error = null;

            if (m_automaticLoginInfo != null)
            {
                State = BackgroundWorkerState.Pending;
            }
            else
            {
                State = BackgroundWorkerState.NotNeeded;
            }
        }
        #endregion
    }
}
