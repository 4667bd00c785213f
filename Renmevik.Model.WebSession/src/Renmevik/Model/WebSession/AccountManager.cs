using System;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// The user's account with the cloud library: opens accounts, holds the user's personal
    /// channel and makes the managers of his channels. The cloud library offers no external
    /// sign-in, so an account of another identity provider is refused.
    /// </summary>
    public class AccountManager : IAccountManager
    {
        private readonly ISessionManager m_sessionManager;

        public AccountManager(ISessionManager sessionManager)
        {
            m_sessionManager = sessionManager;
            PersonalChannel = new PersonalChannel(sessionManager);
        }

        public event AccountCreationCompletedHandler AccountCreationCompleted;
        public event ExternalAccountCreationCompletedHandler ExternalAccountCreationCompleted;
        public event AccountCreationFailedHandler AccountCreationFailed;

        public IPersonalChannel PersonalChannel { get; private set; }

        public IChannelManager GetChannelManager(long channelId)
        {
            return new ChannelManager(channelId, m_sessionManager);
        }

        /// <summary>
        /// Opens an account, then signs its user in (with the automatic login id that it gets), so
        /// that he can go on with his personal channel; a status other than Successful fails it
        /// without an exception.
        /// </summary>
        public void CreateAccount(string userName, string email, string password, CreateAccountOptionalInfo optionalInfo, ClientAppInfo clientAppInfo)
        {
            WebServiceClient client = WebServiceClient.Create();
            client.CreateAccountCompleted += (sender, e) =>
            {
                Exception error = ErrorHelper.GetWCFClientResultException(e);
                if (error != null || e.Result.OperationStatus != CreateAccountOperationStatusEnum.Successful)
                {
                    AccountCreationFailed?.Invoke(this, e.Result != null ? e.Result.OperationStatus : CreateAccountOperationStatusEnum.FailureUnknown, error);
                    return;
                }
                AccountCreationCompleted?.Invoke(this, e.Result);
                m_sessionManager.Login(e.Result.AutomaticLoginId);
            };
            client.CreateAccountAsync(new CreateAccountRequest { UserName = userName, EmailAddress = email, Password = password, OptionalAccountInfo = optionalInfo, ClientAppInfo = clientAppInfo });
        }

        public void CreateAccount(ExternalLoginInfo externalLoginInfo)
        {
            AccountCreationFailed?.Invoke(this, CreateAccountOperationStatusEnum.FailureUnknown, new NotSupportedException("The cloud library offers no external sign-in."));
        }
    }
}
