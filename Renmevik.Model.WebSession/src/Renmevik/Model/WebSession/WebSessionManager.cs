using System;
using System.ComponentModel;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// Session with the cloud library: signs in with a user name and password or with an
    /// automatic login id, keeps the security token and the user's info, and signs out. Sign-in
    /// and sign-out are asynchronous and end with LoggedIn, LoginFailed, LoggedOut or LogoutFailed;
    /// a SignIn also answers with SignInResponse. The cloud library offers no external sign-in,
    /// token refresh or upgrade, user info query or device activation.
    /// </summary>
    public class WebSessionManager : ISessionManager
    {
        private string m_securityToken;
        private bool m_isUserLoggedIn;
        private UserInfo m_userInfo;

        public event PropertyChangedEventHandler PropertyChanged;
        public event LoginSuccessHandler LoggedIn;
        public event LoginoutErrorHandler LoginFailed;
        public event LogoutSuccessHandler LoggedOut;
        public event LoginoutErrorHandler LogoutFailed;
        public event SignInResponseHandler SignInResponse;
        public event UserInfoRetrieveErrorHandler UserInfoRetrieveError;
        public event CreateActivationResultHandler CreateActivationResult;

        public string UserName { get; private set; }

        public string Password { get; private set; }

        /// <summary>
        /// Base address of the cloud library (WebServiceClient.ServerBaseUrl).
        /// </summary>
        public string Server
        {
            get { return WebServiceClient.ServerBaseUrl; }
            set { WebServiceClient.ServerBaseUrl = value; }
        }

        /// <summary>
        /// Host name of the cloud library.
        /// </summary>
        public string ClientDomain
        {
            get { return new Uri(Server).Host; }
        }

        public string SecurityToken
        {
            get { return m_securityToken; }
            set { m_securityToken = value; RaisePropertyChanged("SecurityToken"); }
        }

        public bool IsUserLoggedIn
        {
            get { return m_isUserLoggedIn; }
            set { m_isUserLoggedIn = value; RaisePropertyChanged("IsUserLoggedIn"); }
        }

        public UserInfo UserInfo
        {
            get { return m_userInfo; }
            set { m_userInfo = value; RaisePropertyChanged("UserInfo"); }
        }

        /// <summary>Id to sign in again without a password; null when signed out.</summary>
        public string AutomaticLoginId
        {
            get { return m_userInfo != null ? m_userInfo.AutomaticLoginId : null; }
        }

        public int SecurityTokenAutoRefreshIntervalInSec { get; set; }

        public void Login(string userName, string password)
        {
            Login(new LoginInfo { UserName = userName, Password = password, ClientAppInfo = new ClientAppInfo() });
        }

        public void Login(string automaticLoginId)
        {
            Login(new AutomaticLoginInfo { AutomaticLoginId = automaticLoginId, ClientAppInfo = new ClientAppInfo() });
        }

        public void Login(LoginInfo loginInfo)
        {
            SignIn(loginInfo, false);
        }

        public void Login(AutomaticLoginInfo automaticLoginInfo)
        {
            SignIn(automaticLoginInfo, false);
        }

        public void Login(ExternalLoginInfo externalLoginInfo)
        {
            SignIn(externalLoginInfo, false);
        }

        public void SignIn(LoginInfo loginInfo)
        {
            SignIn(loginInfo, true);
        }

        public void SignIn(AutomaticLoginInfo automaticLoginInfo)
        {
            SignIn(automaticLoginInfo, true);
        }

        public void SignIn(ExternalLoginInfo externalLoginInfo)
        {
            SignIn(externalLoginInfo, true);
        }

        public void Logout(ClientAppInfo appInfo)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.DeleteSecurityTokenCompleted += (sender, e) =>
            {
                Exception error = ErrorHelper.GetWCFClientResultException(e);
                if (error != null)
                {
                    LogoutFailed?.Invoke(this, null, error);
                    return;
                }
                UserName = null;
                Password = null;
                UserInfo = null;
                SecurityToken = null;
                IsUserLoggedIn = false;
                LoggedOut?.Invoke(this);
            };
            client.DeleteSecurityTokenAsync(SecurityToken);
        }

        public void RefreshToken()
        {
            throw new NotSupportedException("The cloud library does not refresh security tokens.");
        }

        public void RefreshUserInfo()
        {
            throw new NotSupportedException("The cloud library gives the user info at sign-in only.");
        }

        public void UpgradeSecurityToken(Guid accessId, long collectionId)
        {
            throw new NotSupportedException("The cloud library does not upgrade security tokens.");
        }

        public void CreateActivation(string deviceId, string deviceName, Guid productId)
        {
            throw new NotSupportedException("The cloud library does not activate devices.");
        }

        public void RevokeActivation(string deviceId, string deviceName, Guid productId)
        {
            throw new NotSupportedException("The cloud library does not activate devices.");
        }

        private void SignIn(LoginInfo loginInfo, bool answer)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.CreateSecurityTokenCompleted += (sender, e) => OnLoginCompleted(loginInfo.UserName, loginInfo.Password, e, answer);
            client.CreateSecurityTokenAsync(loginInfo.UserName, loginInfo.Password, loginInfo.ClientAppInfo);
        }

        private void SignIn(AutomaticLoginInfo automaticLoginInfo, bool answer)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.CreateAutomaticSecurityTokenCompleted += (sender, e) => OnLoginCompleted(e.Result?.UserInfo?.UserName, null, e, answer);
            client.CreateAutomaticSecurityTokenAsync(automaticLoginInfo);
        }

        private void SignIn(ExternalLoginInfo externalLoginInfo, bool answer)
        {
            Exception error = new NotSupportedException("The cloud library offers no external sign-in.");
            OnLoginCompleted(null, null, new AsyncCompletedEventArgs<CreateSecurityTokenResult>(null, error, false, null), answer);
        }

        private void OnLoginCompleted(string userName, string password, AsyncCompletedEventArgs<CreateSecurityTokenResult> e, bool answer)
        {
            Exception error = ErrorHelper.GetWCFClientResultException(e);
            if (error == null && e.Result.OperationStatusFromInt != CreateSecurityTokenOperationStatusEnum.Successful)
            {
                error = new UnauthorizedAccessException("The cloud library has refused the sign-in: " + e.Result.OperationStatusFromInt);
            }
            if (error != null)
            {
                LoginFailed?.Invoke(this, e.Result, error);
            }
            else
            {
                UserName = userName;
                Password = password;
                UserInfo = e.Result.UserInfo;
                SecurityToken = e.Result.SecurityToken.ToString();
                IsUserLoggedIn = true;
                LoggedIn?.Invoke(this, e.Result);
            }
            if (answer)
            {
                SignInResponse?.Invoke(this, e.Result);
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
