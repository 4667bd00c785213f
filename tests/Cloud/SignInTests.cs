using System;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using Xunit;

namespace Renmevik.Tests.Cloud
{
    [Collection("Cloud")]
    public class SignInTests
    {
        private readonly CloudFixture m_cloud;

        public SignInTests(CloudFixture cloud)
        {
            m_cloud = cloud;
        }

        [Fact]
        public void SignsInThroughTheSessionManagerWithPasswordAndWithTheAutomaticLoginIdThenRefusesAnUnknownIdAndSignsOut()
        {
            WebSessionManager session = m_cloud.SignIn("alice");
            Assert.False(string.IsNullOrEmpty(session.SecurityToken));
            Assert.NotEqual(-1, session.UserInfo.PersonalChannelId);
            string automaticLoginId = session.AutomaticLoginId;
            Assert.False(string.IsNullOrEmpty(automaticLoginId));

            ISessionManager automatic = new WebSessionManager();
            CreateSecurityTokenResult loggedIn = null;
            automatic.LoggedIn += (sender, result) => loggedIn = result;
            automatic.Login(new AutomaticLoginInfo { AutomaticLoginId = automaticLoginId, ClientAppInfo = new ClientAppInfo() });
            CloudFixture.WaitFor(() => loggedIn != null);
            Assert.Equal("alice", automatic.UserName);
            Assert.Equal(session.UserInfo.AccountId, automatic.UserInfo.AccountId);
            Assert.NotEqual(session.SecurityToken, automatic.SecurityToken);

            ISessionManager refused = new WebSessionManager();
            Exception failure = null;
            CreateSecurityTokenResult refusal = null;
            refused.LoginFailed += (sender, result, error) => failure = error;
            refused.SignInResponse += (sender, response) => refusal = response;
            refused.SignIn(new AutomaticLoginInfo { AutomaticLoginId = Guid.NewGuid().ToString("N") });
            CloudFixture.WaitFor(() => failure != null && refusal != null);
            Assert.Equal(CreateSecurityTokenOperationStatusEnum.InvalidAutomaticLoginId, refusal.OperationStatusFromInt);
            Assert.False(refused.IsUserLoggedIn);
            Assert.Null(refused.SecurityToken);

            bool loggedOut = false;
            automatic.LoggedOut += sender => loggedOut = true;
            automatic.Logout(new ClientAppInfo());
            CloudFixture.WaitFor(() => loggedOut);
            Assert.False(automatic.IsUserLoggedIn);
            Assert.Null(automatic.SecurityToken);
        }
    }
}
