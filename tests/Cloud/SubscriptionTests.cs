using System;
using System.ServiceModel;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.WebSession;
using Xunit;

namespace Renmevik.Tests.Cloud
{
    [Collection("Cloud")]
    public class SubscriptionTests
    {
        private readonly CloudFixture m_cloud;

        public SubscriptionTests(CloudFixture cloud)
        {
            m_cloud = cloud;
        }

        private static AsyncCompletedEventArgs<T> Call<T>(Action<WebServiceClient, Action<AsyncCompletedEventArgs<T>>> call)
        {
            AsyncCompletedEventArgs<T> completion = null;
            call(WebServiceClient.Create(), e => completion = e);
            CloudFixture.WaitFor(() => completion != null);
            return completion;
        }

        [Fact]
        public void ChannelIsUnpaidAndRefusesSynchronisationUntilTestCodeSetsItPaid()
        {
            WebSessionManager session = m_cloud.SignIn("subscriber");
            long channelId = session.UserInfo.PersonalChannelId;

            ChannelStatus status = Call<ChannelStatus>((c, done) => { c.GetChannelStatusCompleted += (s, e) => done(e); c.GetChannelStatusAsync(channelId, session.SecurityToken); }).Result;
            Assert.False(status.CanSynchronize);
            Assert.Equal(ChannelStatusStateEnum.Expired, status.State);

            // The payment-required fault keeps its number as message, as the synchronisation reads it.
            Exception refusal = Call<bool>((c, done) => { c.IsSynchroRequiredCompleted += (s, e) => done(e); c.IsSynchroRequiredAsync(channelId, DateTime.UtcNow, session.SecurityToken); }).Error;
            Assert.IsAssignableFrom<FaultException>(refusal);
            Assert.Equal("31", refusal.Message);

            lock (m_cloud.Host.Service.Records.Lock)
            {
                m_cloud.Host.Service.Records.Channels[channelId].Paid = true;
            }
            status = Call<ChannelStatus>((c, done) => { c.GetChannelStatusCompleted += (s, e) => done(e); c.GetChannelStatusAsync(channelId, session.SecurityToken); }).Result;
            Assert.True(status.CanSynchronize);
            Assert.Equal(ChannelStatusStateEnum.OK, status.State);
            DateTime before = DateTime.UtcNow.AddSeconds(-1);
            m_cloud.CreateCollection(session, "Changed");
            Assert.True(Call<bool>((c, done) => { c.IsSynchroRequiredCompleted += (s, e) => done(e); c.IsSynchroRequiredAsync(channelId, before, session.SecurityToken); }).Result);
        }
    }
}
