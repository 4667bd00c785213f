using System;
using System.IO;
using System.Linq;
using System.Web.Services.Protocols;
using System.Xml;
using Renmevik.Library;
using Renmevik.DCPSecurity.Base;
using Renmevik.Stubs.CloudLibraryServer;
using Renmevik.Tests.Cloud;
using RemoteLibrary;
using RemoteSecurity;
using Xunit;

namespace Renmevik.Tests.Native
{
    /// <summary>
    /// N1: RemoteLibrary's SOAP proxies (CBS login, library accessor, upload notifier) against the cloud library
    /// stand-in, their Url set to its loopback address.
    /// </summary>
    [Collection("Cloud")]
    public class RemoteLibraryTests
    {
        private readonly CloudFixture m_cloud;
        private readonly BasicHttpBinding_ICBSAccessor m_accessor;

        public RemoteLibraryTests(CloudFixture cloud)
        {
            m_cloud = cloud;
            m_accessor = new BasicHttpBinding_ICBSAccessor { Url = Address(CloudLibraryService.AccessorPath) };
        }

        private string Address(string path)
        {
            return new Uri(m_cloud.Host.BaseAddress, path).ToString();
        }

        private SessionSecurityToken SignIn(string userName)
        {
            CBSAccessInfo info = new BasicHttpBinding_ILogin { Url = Address(CloudLibraryService.LoginPath) }.GetCBSAccessInfo(userName, "secret");
            return info == null ? null : new SessionSecurityToken { Id = info.SecurityToken };
        }

        private ContentPoolUploadInfo OnlyPool(SessionSecurityToken token)
        {
            int count;
            bool specified;
            m_accessor.CountUploadableContentPoolInfo(token, out count, out specified);
            Assert.Equal(1, count);
            return m_accessor.GetUploadableContentPoolList(0, true, count, true, token).Single();
        }

        private bool IsTokenStillValid(SessionSecurityToken token)
        {
            bool valid;
            bool specified;
            m_accessor.IsTokenStillValid(token, out valid, out specified);
            return valid;
        }

        private bool IsQuotaExceeded(long poolId, SessionSecurityToken token)
        {
            bool exceeded;
            bool specified;
            m_accessor.IsMediaSizeQuotaExceeded(poolId, true, token, out exceeded, out specified);
            return exceeded;
        }

        [Fact]
        public void LoginGivesATokenThatTheAccessorHoldsValid()
        {
            SessionSecurityToken token = SignIn("n1-login");
            Assert.True(IsTokenStillValid(token));

            Assert.Null(SignIn(""));
            Assert.False(IsTokenStillValid(new SessionSecurityToken { Id = Guid.NewGuid().ToString() }));
        }

        [Fact]
        public void AccessorListsTheStandInsMatchesAndCollectionsAssignsAMatchAndChecksTheQuota()
        {
            SessionSecurityToken token = SignIn("n1-owner");
            ContentPoolUploadInfo pool = OnlyPool(token);
            CloudLibraryService service = m_cloud.Host.Service;
            long season = service.CreateCollection(new CreateCollectionRequest { ChannelId = pool.Id, CollectionName = "Season" }, token.Id).CollectionId;
            long archive = service.CreateCollection(new CreateCollectionRequest { ChannelId = pool.Id, CollectionName = "Archive" }, token.Id).CollectionId;
            IDocument document = Factory.Document.CreateDocument();
            document.Name = "Final";
            using (StringWriter body = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(body))
                {
                    ((Renmevik.Library.Data.Document)document).WriteXml(writer);
                }
                service.AddDocumentToCollection(season, body.ToString(), token.Id, false);
            }

            int count;
            bool specified;
            m_accessor.CountPoolCollectionUploadInfo(new[] { pool.Id }, token, out count, out specified);
            Assert.Equal(2, count);
            Assert.Equal(new[] { "Season", "Archive" }, m_accessor.GetPoolCollectionUploadInfo(new[] { pool.Id }, 0, true, count, true, token).Select(c => c.Name));
            MatchInfo match = m_accessor.GetMatchesInfo(pool.Name, "Season", token).Single();
            Assert.Equal("Final", match.Name);

            m_accessor.AssignMatchToCollection(archive, true, match.Id, true, token);
            Assert.Empty(m_accessor.GetMatchesInfo(pool.Name, "Season", token));
            Assert.Equal(match.Id, m_accessor.GetMatchesInfo(pool.Name, "Archive", token).Single().Id);
            Assert.Equal("Archive", m_accessor.GetCollectionInfoFromId(archive, true, token).Name);

            Assert.False(IsQuotaExceeded(pool.Id, token));
            lock (service.Records.Lock)
            {
                service.Records.Channels[pool.Id].MaximalQuotaInMB = 0;
            }
            Assert.True(IsQuotaExceeded(pool.Id, token));
        }

        [Fact]
        public void AccessorAndNotifierRefuseAnotherUsersPool()
        {
            long otherPool = OnlyPool(SignIn("n1-other")).Id;
            SessionSecurityToken token = SignIn("n1-stranger");
            Assert.ThrowsAny<SoapException>(() => IsQuotaExceeded(otherPool, token));
            Assert.ThrowsAny<SoapException>(() => new BasicHttpBinding_IUploadNotifier { Url = Address(CloudLibraryService.UploadNotifierPath) }
                .Notify("n1-stranger", "secret", otherPool, true, "Final", UploadStatus.Completed, true, null));
        }

        [Fact]
        public void UploadNotifierIsRecordedByTheStandIn()
        {
            long pool = OnlyPool(SignIn("n1-uploader")).Id;
            new BasicHttpBinding_IUploadNotifier { Url = Address(CloudLibraryService.UploadNotifierPath) }
                .Notify("n1-uploader", "secret", pool, true, "Final", UploadStatus.Completed, true, new UploadNotificationContent { Message = "Uploaded" });

            CloudLibraryService service = m_cloud.Host.Service;
            lock (service.Records.Lock)
            {
                UploadNotificationRecord notification = service.UploadNotifications.Single(n => n.UserName == "n1-uploader");
                Assert.Equal(new object[] { pool, "Final", "Completed", "Uploaded" }, new object[] { notification.ContentPoolId, notification.GameName, notification.Status.ToString(), notification.Message });
            }
        }
    }
}
