using System;
using System.ComponentModel;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.Model.Session
{
    public delegate void LoginSuccessHandler(object sender, CreateSecurityTokenResult loginResponse);
    public delegate void LoginoutErrorHandler(object sender, CreateSecurityTokenResult loginResponse, Exception exception);
    public delegate void LogoutSuccessHandler(object sender);
    public delegate void SignInResponseHandler(object sender, CreateSecurityTokenResult signInResponse);
    public delegate void UserInfoRetrieveErrorHandler(object sender, Exception exception);
    public delegate void UpgradeSecurityTokenErrorHandler(object sender, Exception exception);
    public delegate void UpgradeSecurityTokenSuccessHandler(object sender);
    public delegate void CreateActivationResultHandler(object sender, bool isActivated);
    public delegate void CreateActivationErrorHandler(object sender, Exception exception);

    /// <summary>
    /// The user's session with a library: sign-in state, security token and activations.
    /// </summary>
    public interface ISessionManager : INotifyPropertyChanged
    {
        string UserName { get; }
        string Password { get; }
        string Server { get; set; }
        string ClientDomain { get; }
        string SecurityToken { get; set; }
        bool IsUserLoggedIn { get; set; }
        UserInfo UserInfo { get; set; }
        string AutomaticLoginId { get; }
        int SecurityTokenAutoRefreshIntervalInSec { get; set; }

        void RefreshToken();
        void RefreshUserInfo();
        void Login(string userName, string password);
        void Login(string automaticLoginId);
        void Login(LoginInfo loginInfo);
        void Login(AutomaticLoginInfo automaticLoginInfo);
        void Login(ExternalLoginInfo externalLoginInfo);
        void SignIn(LoginInfo loginInfo);
        void SignIn(AutomaticLoginInfo automaticLoginInfo);
        void SignIn(ExternalLoginInfo externalLoginInfo);
        void Logout(ClientAppInfo appInfo);
        void UpgradeSecurityToken(Guid accessId, long collectionId);
        void CreateActivation(string deviceId, string deviceName, Guid productId);
        void RevokeActivation(string deviceId, string deviceName, Guid productId);

        event LoginSuccessHandler LoggedIn;
        event LoginoutErrorHandler LoginFailed;
        event LogoutSuccessHandler LoggedOut;
        event LoginoutErrorHandler LogoutFailed;
        event SignInResponseHandler SignInResponse;
        event UserInfoRetrieveErrorHandler UserInfoRetrieveError;
        event CreateActivationResultHandler CreateActivationResult;
    }
}
