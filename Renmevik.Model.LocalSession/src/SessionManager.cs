using System;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Session;
using Renmevik.Common;


namespace Renmevik.Model.LocalSession
{
    /// <summary>
    /// Local session manager class that only implements some
    /// local account handling or some event e.g.. 
    /// </summary>
    public class SessionManager : BindableObject, ISessionManager
    {
        #region Member Variables

        private string m_server;
        private string m_securityToken;
        private bool m_isUserLoggedIn;
        private UserInfo m_userInfo;

        #endregion


        #region Constructor

        /// <summary>
        /// Default constructor of local session that setup the local login state
        /// to be true.
        /// </summary>
        public SessionManager()
        {
            // a local session that provides not login support always has a logged in user
            // so that all media import features from external sources like dropbox are enabled
            // for e.g. a iPhone video library support, which does not provides direct file access.
            m_isUserLoggedIn = true;
        }

        #endregion


        #region Events

        /// <summary>
        /// Asynchronous event got triggered only after login was successful.
        /// </summary>
        public event LoginSuccessHandler LoggedIn;

        /// <summary>
        /// Asynchronous event got triggered when login failed for whatever reason.
        /// </summary>
        public event LoginoutErrorHandler LoginFailed;

        /// <summary>
        /// Asynchronous event got triggered whenever logout succeeded.
        /// </summary>
        public event LogoutSuccessHandler LoggedOut;

        /// <summary>
        /// Asynchronous event got triggered when logout failed for whatever reason.
        /// </summary>
        public event LoginoutErrorHandler LogoutFailed;

        /// <summary>
        /// Asynchronous event got triggered when user info cannot be retrieved.
        /// </summary>
        public event UserInfoRetrieveErrorHandler UserInfoRetrieveError;

        /// <summary>
        /// Asynchronous event got triggered when upgrading security token failed for whatever reason.
        /// </summary>
        public event UpgradeSecurityTokenErrorHandler UpgradeSecurityTokenFailed;

        /// <summary>
        /// Asynchronous event got triggered when upgrading security token failed for whatever reason.
        /// </summary>
        public event UpgradeSecurityTokenSuccessHandler UpgradeSecurityTokenSuccess;

        /// <summary>
        /// Event used to signal that we got the result of a call to CreateActivation
        /// </summary>
        public event CreateActivationResultHandler CreateActivationResult;

        /// <summary>
        /// Event used to signal that a call to CreateActivation failed
        /// </summary>
        public event CreateActivationErrorHandler CreateActivationFailed;

        #endregion


        #region Additional non-interface members

        /// <summary>
        /// Init function to initialize internal state.
        /// </summary>
        /// <param name="securityToken">A valid security token</param>
        /// <param name="isUserLoggedIn">Indicates if current access represents a logged in user or not</param>
        public void Init(string securityToken, bool isUserLoggedIn)
        {
            m_securityToken = securityToken;
            m_isUserLoggedIn = isUserLoggedIn;
        }

        #endregion


        #region ISessionManager Members

        public string UserName { get; private set; }
        public string Password { get; private set; }

        /// <summary>
        /// Name of the last server that was connected to (localhost if local).
        /// </summary>
        public string Server
        {
            get { return m_server; }
            set { m_server = value; }
        }

        /// <summary>
        /// Name of the client domain that was connected to (for local and lan server sessions 'local').
        /// </summary>
        public string ClientDomain
        {
            get { throw new NotSupportedException("ClientDomain not supported for Local session manager"); }
        }

        /// <summary>
        /// Actual security token that was used to login.
        /// </summary>
        public string SecurityToken
        {
            get { return m_securityToken; }
            set
            {
                m_securityToken = value;
                RaisePropertyChanged("SecurityToken");
            }
        }

        /// <summary>
        /// Indicates if the current user logged a valid user
        /// with the current session or not. If the current session
        /// represents and anonymous user it will return false
        /// </summary>
        /// <returns>Returns if the current user is logged in</returns>
        public bool IsUserLoggedIn
        {
            get { return m_isUserLoggedIn; }
            set
            {
                m_isUserLoggedIn = value;
                RaisePropertyChanged("IsUserLoggedIn");
            }
        }


        /// <summary>
        /// User info object that contains information about the logged on user.
        /// </summary>
        public UserInfo UserInfo
        {
            get { return m_userInfo; }
            set
            {
                m_userInfo = value;
                RaisePropertyChanged("UserInfo");
            }
        }


        /// <summary>
        /// Automatic login ID or null if not automatic logged in session
        /// </summary>
        public string AutomaticLoginId
        {
            get { return string.Empty; }
            internal set { throw new NotSupportedException("AutomaticLoginId not supported for Local session manager"); }
        }

        /// <summary>
        /// Gets the URL for browser based login. 
        /// </summary>
        /// <param name="loginMessageTypeEnum">Login message type.</param>
        /// <param name="redirectAfterLoginUrl">Redirect after login URL value.</param>
        /// <returns>Login URL string.</returns>
        public string GetLoginUrl(LoginMessageTypeEnum loginMessageTypeEnum, string redirectAfterLoginUrl)
        {
            return null;
        }

        /// <summary>
        /// Refresh security token explicitly (this may be called implicitly by
        /// the session manager whenever needed while running through single app.)
        /// </summary>       
        public void RefreshToken()
        {
            // this observer list does not make sense in the context of
            // a synchronous session
            // - it could make sene with a background thread 
            throw new NotSupportedException("RefreshToken not supported for Local session manager");
        }

        public void RefreshUserInfo()
        {
            throw new NotSupportedException("RefreshUserInfo not supported for Local session manager");
        }

       /// <summary>
        /// Login with user name and password.
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <param name="password">User password.</param>
        public void Login(string userName, string password)
        {
            // a local session will always be logged on so we do not need the login event
        }

        /// <summary>
        /// Login with login info.
        /// </summary>
        /// <param name="loginInfo">Login info which contains login credential and client information.</param>
        public void Login(LoginInfo loginInfo)
        {
            // a local session will always be logged on so we do not need the login event
        }

        /// <summary>
        /// Login with automatic login id.
        /// </summary>
        /// <param name="automaticLoginId">Automatic login id value.</param>
        public void Login(string automaticLoginId)
        {
            // a local session will always be logged on so we do not need the login event
        }

        /// <summary>
        /// Login with automatic login info.
        /// </summary>
        /// <param name="automaticLoginInfo">UserInfo which contains login credential and client info.</param>
        public void Login(AutomaticLoginInfo automaticLoginInfo)
        {
            // a local session will always be logged on so we do not need the login event
        }

        /// <summary>
        /// Login with external login info.
        /// </summary>
        /// <param name="externalLoginInfo">LoginInfo which contains login credential and client information.</param>
        public void Login(ExternalLoginInfo externalLoginInfo)
        {
            // a local session will always be logged on so we do not need the login event
        }


        /// <summary>
        /// Log out the current user; a local session always stays logged on.
        /// </summary>        
        public void Logout(ClientAppInfo appInfo)
        {
        }

        public void UpgradeSecurityToken(Guid accessId, long collectionId)
        {
        }

        public LogoutStrategy LogoutStrategy { get; set; }

        public int SecurityTokenAutoRefreshIntervalInSec
        {
            get { throw new NotSupportedException("SecurityTokenAutoRefreshIntervalInSec not supported for Local session manager"); }
            set { throw new NotSupportedException("SecurityTokenAutoRefreshIntervalInSec not supported for Local session manager"); }
        }

        public void CreateActivation(string deviceId, string deviceName, Guid productId)
        {
        }

        public void RevokeActivation(string deviceId, string deviceName, Guid productId)
        {
        }

        public event SignInResponseHandler SignInResponse;
        public void SignIn(LoginInfo loginInfo)
        {
        }

        public void SignIn(AutomaticLoginInfo automaticLoginInfo)
        {
        }

        public void SignIn(ExternalLoginInfo externalLoginInfo)
        {
        }

        #endregion
    }
}
