using System;
using System.ComponentModel;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// Session with the cloud library: signs in with a user name and password or with an
    /// automatic login id, keeps the security token and the user's info, and signs out. Sign-in
    /// and sign-out are asynchronous and end with LoggedIn, LoginFailed or LoggedOut.
    /// </summary>
    public class WebSessionManager : INotifyPropertyChanged
    {
        private string m_securityToken;
        private bool m_isUserLoggedIn;
        private UserInfo m_userInfo;

        public event PropertyChangedEventHandler PropertyChanged;
        public event Action<object, CreateSecurityTokenResult> LoggedIn;
        public event Action<object, CreateSecurityTokenResult, Exception> LoginFailed;
        public event Action<object> LoggedOut;

        public string UserName { get; private set; }

        public string SecurityToken
        {
            get { return m_securityToken; }
            private set { m_securityToken = value; RaisePropertyChanged("SecurityToken"); }
        }

        public bool IsUserLoggedIn
        {
            get { return m_isUserLoggedIn; }
            private set { m_isUserLoggedIn = value; RaisePropertyChanged("IsUserLoggedIn"); }
        }

        public UserInfo UserInfo
        {
            get { return m_userInfo; }
            private set { m_userInfo = value; RaisePropertyChanged("UserInfo"); }
        }

        /// <summary>Id to sign in again without a password; null when signed out.</summary>
        public string AutomaticLoginId
        {
            get { return m_userInfo != null ? m_userInfo.AutomaticLoginId : null; }
        }

        public void Login(string userName, string password)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.CreateSecurityTokenCompleted += (sender, e) => OnLoginCompleted(userName, e);
            client.CreateSecurityTokenAsync(userName, password, new ClientAppInfo());
        }

        public void Login(AutomaticLoginInfo automaticLoginInfo)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.CreateAutomaticSecurityTokenCompleted += (sender, e) => OnLoginCompleted(e.Result?.UserInfo?.UserName, e);
            client.CreateAutomaticSecurityTokenAsync(automaticLoginInfo);
        }

        public void Logout(ClientAppInfo appInfo)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.DeleteSecurityTokenCompleted += (sender, e) =>
            {
                UserName = null;
                UserInfo = null;
                SecurityToken = null;
                IsUserLoggedIn = false;
                LoggedOut?.Invoke(this);
            };
            client.DeleteSecurityTokenAsync(SecurityToken);
        }

        private void OnLoginCompleted(string userName, AsyncCompletedEventArgs<CreateSecurityTokenResult> e)
        {
            Exception error = ErrorHelper.GetWCFClientResultException(e);
            if (error == null && e.Result.OperationStatusFromInt != CreateSecurityTokenOperationStatusEnum.Successful)
            {
                error = new UnauthorizedAccessException("The cloud library has refused the sign-in: " + e.Result.OperationStatusFromInt);
            }
            if (error != null)
            {
                LoginFailed?.Invoke(this, e.Result, error);
                return;
            }
            UserName = userName;
            UserInfo = e.Result.UserInfo;
            SecurityToken = e.Result.SecurityToken.ToString();
            IsUserLoggedIn = true;
            LoggedIn?.Invoke(this, e.Result);
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
