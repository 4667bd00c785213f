using System;
using System.ComponentModel;

namespace Renmevik.Model.Session
{
    public delegate void LogoutSuccessHandler(object sender);
    public delegate void UserInfoRetrieveErrorHandler(object sender, Exception exception);
    public delegate void UpgradeSecurityTokenErrorHandler(object sender, Exception exception);
    public delegate void UpgradeSecurityTokenSuccessHandler(object sender);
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
        string AutomaticLoginId { get; }
        int SecurityTokenAutoRefreshIntervalInSec { get; set; }

        void RefreshToken();
        void RefreshUserInfo();
        void Login(string userName, string password);
        void Login(string automaticLoginId);
        void UpgradeSecurityToken(Guid accessId, long collectionId);
        void CreateActivation(string deviceId, string deviceName, Guid productId);
        void RevokeActivation(string deviceId, string deviceName, Guid productId);

        event LogoutSuccessHandler LoggedOut;
        event UserInfoRetrieveErrorHandler UserInfoRetrieveError;
    }
}
