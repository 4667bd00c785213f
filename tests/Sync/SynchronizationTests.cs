using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using Amazon.S3.Model;
using Renmevik.Library.Base;
using Renmevik.Library.Synchronization;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.WebSession;
using Renmevik.Stubs.CloudLibraryServer;
using Renmevik.Tests.Cloud;
using Renmevik.Tests.LocalLibrary;
using Renmevik.Tests.Media;
using Xunit;

namespace Renmevik.Tests.Sync
{
    /// <summary>
    /// S1-S3: the scheduler, the manager and the jobs between the local library and the cloud
    /// library stand-in. "Another device" changes the cloud library through the service's calls.
    /// </summary>
    [Collection("LocalLibrary")]
    public class SynchronizationTests : IDisposable
    {
        private readonly SyncFixture m_sync;

        public SynchronizationTests(LocalLibraryFixture library, CloudFixture cloud)
        {
            m_sync = SyncFixture.Of(library, cloud);
        }

        public void Dispose()
        {
            m_sync.UseAccount(null);
        }

        [Fact]
        public void S1_StandInAsItIsRefusesSynchronisationUntilPaid()
        {
            m_sync.SetPaid(false);
            m_sync.Subscription.RefreshSubscriptionStatus();
            CloudFixture.WaitFor(() => !m_sync.Subscription.IsValid && m_sync.Subscription.IsConnectedTo);

            Assert.True(m_sync.Subscription.HasExpired);
            Assert.False(m_sync.Scheduler.CanSynchronize);
            Assert.Equal(Precondition.UserValidSubscription, m_sync.Scheduler.MissingPrecondition);
            Assert.Throws<InvalidOperationException>(() => m_sync.Scheduler.Synchronize());
            m_sync.Scheduler.ScheduleSynchronization();
            Assert.True(m_sync.Scheduler.IsSynchronizationScheduled);
            Assert.False(m_sync.Scheduler.IsSynchronizing);

            // Once paid (by test code), the refreshed status lets the scheduled synchronisation run.
            Assert.True(m_sync.Synchronize(() =>
            {
                m_sync.SetPaid(true);
                m_sync.Subscription.RefreshSubscriptionStatus();
            }));
            Assert.False(m_sync.Scheduler.IsSynchronizationScheduled);
            Assert.True(m_sync.Scheduler.CanSynchronize);
            Assert.False(m_sync.LifeCycle.PreventDeviceSleep);
        }

        [Fact]
        public void S1_TwoWayReconciliation()
        {
            m_sync.Ready();
            IPresenterItemCollection teamA = m_sync.NewCollection("Team A");
            PIMatch matchA = m_sync.NewVideoMatch("Match A", teamA.Id);

            // Created here: the collection, the document and its video go to the cloud.
            Assert.True(m_sync.Synchronize());
            CollectionRecord remoteTeamA = RemoteCollection("Team A");
            DocumentRecord remoteA = RemoteDocument(matchA.RemoteDBId);
            Assert.Equal(new[] { remoteTeamA.Id }, remoteA.CollectionIds);
            Assert.Equal("Match A", Body(remoteA).Element("n").Value);
            string folder = Body(remoteA).Element("mr").Value;
            Assert.Contains(m_sync.Cloud.S3().ListObjects(CloudFixture.MediaBucket).S3Objects, o => o.Key.StartsWith(folder) && o.Key.EndsWith(".mp4"));

            // A video added here joins the first in the document's cloud folder; both can be fetched from the body.
            string added = Path.Combine(matchA.MediaRootDir, "added.mp4");
            File.Copy(MediaFiles.Video, added);
            matchA.SceneList[0].AddDeviceTrack(new Uri(added), new MediaProperties { Width = 320, Height = 240, Duration = MediaFiles.Seconds(2) });
            matchA.UpdateDB(PresenterItemPropertyEnum.All);
            Assert.True(m_sync.Synchronize());
            Assert.Equal(folder, Body(remoteA).Element("mr").Value);
            using (WebClient web = new WebClient())
            {
                Assert.Equal(2, Body(remoteA).Descendants("lo").Count(link => web.DownloadData(link.Value).Length != 0));
            }

            // Created in the cloud by another device (a copy of the document): they come here.
            long remoteCloudB = Other<CollUploadUpdateSynchData>((c, done) => { c.AddSynchronizedCollectionCompleted += (s, e) => done(e); c.AddSynchronizedCollectionAsync(m_sync.ChannelId, new CollUploadSynchData { Name = "Cloud B", CreationDate = DateTime.UtcNow, ModifiedDate = DateTime.UtcNow }, m_sync.Token); }).RemoteDBId;
            long remoteB = CopyInCloud(remoteA.Id, "Match B", remoteCloudB);
            long remoteC = CopyInCloud(remoteA.Id, "Match C", remoteCloudB, "ftp://elsewhere/video.mp4");
            Assert.True(m_sync.Synchronize());
            IPresenterItemCollection cloudB = LocalCollection("Cloud B");
            PIMatch matchB = cloudB.MatchList.OfType<PIMatch>().Single(m => m.RemoteDBId == remoteB);
            Assert.Equal("Match B", matchB.Name);
            Assert.Equal(2, TxManager.Instance.GetMatch(matchB.Id).Medias.Count(m => File.Exists(m_sync.Library.Context.MediaManager.GetFullPath(m.LocalURL))));
            Assert.Equal(folder, TxManager.Instance.GetMatch(matchB.Id).MediaRootDirRemote);
            // A file it cannot fetch (no download for its address) is left in the cloud.
            PIMatch matchC = cloudB.MatchList.OfType<PIMatch>().Single(m => m.RemoteDBId == remoteC);
            Assert.All(TxManager.Instance.GetMatch(matchC.Id).Medias, m => Assert.Null(m.LocalURL));

            // Updated and linked on both sides: each side takes the other's changes.
            teamA.Name = "Team A1";
            matchA.Name = "Match A1";
            matchA.UpdateDB(PresenterItemPropertyEnum.Name);
            matchA.MoveToCollection(teamA.Id, cloudB.Id, false);
            XElement bodyB = XDocument.Parse(Other<string>((c, done) => { c.GetDocumentForSynchronizationCompleted += (s, e) => done(e); c.GetDocumentForSynchronizationAsync(remoteB, m_sync.Token); })).Root;
            bodyB.Element("n").Value = "Match B1";
            Other<DocUploadUpdateSynchData>((c, done) => { c.SynchronizeDocumentCompleted += (s, e) => done(e); c.SynchronizeDocumentAsync(Stamp(bodyB), m_sync.Token, true); });
            Other((c, done) => { c.SynchronizeCollectionCompleted += (s, e) => done(e); c.SynchronizeCollectionAsync(remoteCloudB, new CollUploadSynchData { Name = "Cloud B1", ModifiedDate = DateTime.UtcNow }, m_sync.Token); });
            CollDocLinksUpdateSynchInfo links = new CollDocLinksUpdateSynchInfo { LastSynchTSRemoteUtc = DateTime.UtcNow };
            links.SetLinks(null, new Dictionary<long, List<long>> { { remoteB, new List<long> { remoteTeamA.Id } } });
            Other((c, done) => { c.SynchronizeDocumentCollectionLinksCompleted += (s, e) => done(e); c.SynchronizeDocumentCollectionLinksAsync(links, m_sync.Token); });
            Assert.True(m_sync.Synchronize());
            Assert.Equal("Team A1", remoteTeamA.Name);
            Assert.Equal("Match A1", Body(RemoteDocument(matchA.RemoteDBId)).Element("n").Value);
            Assert.Equal(new[] { remoteCloudB }, RemoteDocument(matchA.RemoteDBId).CollectionIds);
            Assert.Equal("Cloud B1", cloudB.Name);
            Assert.Equal("Match B1", TxManager.Instance.GetMatch(matchB.Id).Name);
            Assert.Equal(new[] { cloudB.Id, teamA.Id }.OrderBy(id => id), TxManager.Instance.GetCollectionIdMappingForDocument(matchB.Id).Keys.OrderBy(id => id));

            // Deleted on both sides: the document here, the collection in the cloud.
            long remoteIdA = matchA.RemoteDBId;
            matchA.DeleteMatch();
            Other((c, done) => { c.DeleteSynchronizedCollectionCompleted += (s, e) => done(e); c.DeleteSynchronizedCollectionAsync(remoteTeamA.Id, m_sync.Token, DateTime.UtcNow); });
            Assert.True(m_sync.Synchronize());
            lock (m_sync.Records.Lock)
            {
                Assert.False(m_sync.Records.Documents.ContainsKey(remoteIdA));
            }
            Assert.DoesNotContain(TxManager.Instance.GetAllCollection(), c => c.Id == teamA.Id);
            Assert.Equal(new long[] { cloudB.Id }, TxManager.Instance.GetCollectionIdMappingForDocument(matchB.Id).Keys);
            Assert.Equal(new[] { remoteCloudB }, RemoteDocument(remoteB).CollectionIds);
        }

        [Fact]
        public void S2_CloudChangeDetection()
        {
            m_sync.Ready();
            Assert.True(m_sync.Synchronize());
            Assert.False(m_sync.Scheduler.IsOutdated);
            Assert.False(DetectCloudChange());

            // Another device changes the cloud library after this synchronisation.
            CloudFixture.WaitFor(() => DateTime.Now > m_sync.Scheduler.LastReconciliationTime);
            Other<CollUploadUpdateSynchData>((c, done) => { c.AddSynchronizedCollectionCompleted += (s, e) => done(e); c.AddSynchronizedCollectionAsync(m_sync.ChannelId, new CollUploadSynchData { Name = "Changed", CreationDate = DateTime.UtcNow, ModifiedDate = DateTime.UtcNow }, m_sync.Token); });
            Assert.True(DetectCloudChange());
            Assert.True(m_sync.Synchronize());
            Assert.False(m_sync.Scheduler.IsOutdated);

            // A change here is told to the scheduler.
            m_sync.Scheduler.CollectionCreated(m_sync.NewCollection("Created here"));
            Assert.True(m_sync.Scheduler.IsOutdated);
        }

        [Fact]
        public void S2_SubscriptionStatusRefreshedOnRefusalAndCachedOffline()
        {
            m_sync.Ready();
            CloudFixture.WaitFor(() => new myRenmevikSubscriptionSettings(m_sync.SettingsFile).IsValid);

            // The channel stops being paid: the cloud refuses the pass ("31"), the status is asked again.
            m_sync.SetPaid(false);
            Assert.True(m_sync.Scheduler.CanSynchronize);
            Assert.False(m_sync.Synchronize());
            CloudFixture.WaitFor(() => !new myRenmevikSubscriptionSettings(m_sync.SettingsFile).IsValid);
            Assert.False(m_sync.Subscription.IsValid);
            Assert.Equal(Precondition.UserValidSubscription, m_sync.Scheduler.MissingPrecondition);
            Assert.False(m_sync.LifeCycle.PreventDeviceSleep);

            // After a restart without the cloud library, the status is the one kept in the settings.
            myRenmevikSubscription offline = new myRenmevikSubscription(new WebSessionManager()) { Settings = new myRenmevikSubscriptionSettings(m_sync.SettingsFile) };
            Assert.True(offline.HasSubscription);
            Assert.Equal(m_sync.ChannelId, offline.ChannelId);
            Assert.False(offline.IsConnectedTo);
            Assert.False(offline.IsValid);
            Assert.True(offline.HasExpired);
            m_sync.Ready();
        }

        [Fact]
        public void S2_SubscriptionRefreshedOfflineKeepsTheCachedStatus()
        {
            m_sync.Ready();
            CloudFixture.WaitFor(() => new myRenmevikSubscriptionSettings(m_sync.SettingsFile).IsValid);

            // Started without the cloud library (no user info): a refresh asks nothing and keeps the status saved in the settings.
            myRenmevikSubscription offline = new myRenmevikSubscription(new WebSessionManager()) { Settings = new myRenmevikSubscriptionSettings(m_sync.SettingsFile) };
            offline.RefreshSubscriptionStatus();
            Assert.True(offline.HasSubscription);
            Assert.False(offline.IsConnectedTo);
            Assert.True(offline.IsValid);
        }

        [Fact]
        public void S3_CancelAndSignOutEndThePass()
        {
            m_sync.Ready();
            IPresenterItemCollection collection = m_sync.NewCollection("Cancelled");
            PIMatch match = m_sync.NewVideoMatch("Cancelled", collection.Id);
            m_sync.Scheduler.CollectionCreated(collection);
            DateTime lastReconciliation = m_sync.Scheduler.LastReconciliationTime;

            // Cancelled while the document goes to the cloud (its job shown on the match).
            Assert.False(m_sync.Synchronize(() =>
            {
                m_sync.Scheduler.Synchronize();
                CloudFixture.WaitFor(() => match.JobStatus != null);
                Assert.Equal(PresenterItemJobType.RemoteDocumentToCreate, match.JobStatus.JobType);
                m_sync.Scheduler.SynchronizationJobScheduler.Cancel();
            }));
            Assert.Equal(0, m_sync.Scheduler.SynchronizationJobScheduler.PendingJobsCount);
            Assert.Equal(lastReconciliation, m_sync.Scheduler.LastReconciliationTime);
            Assert.True(m_sync.Scheduler.IsOutdated);

            Assert.False(m_sync.Synchronize(() =>
            {
                m_sync.Scheduler.Synchronize();
                CloudFixture.WaitFor(() => m_sync.Scheduler.SynchronizationJobScheduler.State == SchedulerState.Running);
                m_sync.Session.Logout(new DCPSecurity.Base.ClientAppInfo());
            }));
            CloudFixture.WaitFor(() => !m_sync.Session.IsUserLoggedIn);
            Assert.Equal(0, m_sync.Scheduler.SynchronizationJobScheduler.PendingJobsCount);
            Assert.True((m_sync.Scheduler.MissingPrecondition & Precondition.UserLoggedIn) != 0);
            m_sync.Session.Login("syncer", "secret");
            CloudFixture.WaitFor(() => m_sync.Session.IsUserLoggedIn);
            m_sync.Ready();
            Assert.True(m_sync.Synchronize());
            Assert.Equal("Cancelled", Body(RemoteDocument(match.RemoteDBId)).Element("n").Value);
        }

        [Fact]
        public void S3_RetryRules()
        {
            m_sync.Ready();
            IPresenterItemCollection collection = m_sync.NewCollection("Retried");
            PIMatch match = m_sync.NewVideoMatch("Retried", collection.Id);
            Assert.True(m_sync.Synchronize());
            int mostFailures = 0;
            PropertyChangedEventHandler countFailures = (sender, e) =>
            {
                foreach (JobItem job in m_sync.Scheduler.SynchronizationJobScheduler.SynchronizationJobs.ToList())
                {
                    mostFailures = System.Math.Max(mostFailures, job.NbrOfFailures);
                }
            };
            m_sync.Scheduler.SynchronizationJobScheduler.PropertyChanged += countFailures;
            try
            {
                // A document locked here is tried again while it stays locked, past the failures any other error is allowed.
                match.Name = "Retried and renamed";
                match.UpdateDB(PresenterItemPropertyEnum.Name);
                Assert.True(match.TryAcquireLock2());
                Assert.True(m_sync.Synchronize(() =>
                {
                    m_sync.Scheduler.Synchronize();
                    CloudFixture.WaitFor(() => mostFailures >= 3);
                    match.ReleaseLock2();
                }));
                Assert.Equal("Retried and renamed", Body(RemoteDocument(match.RemoteDBId)).Element("n").Value);

                // A document whose cloud collection is gone is not tried again.
                Other((c, done) => { c.DeleteSynchronizedCollectionCompleted += (s, e) => done(e); c.DeleteSynchronizedCollectionAsync(RemoteCollection("Retried").Id, m_sync.Token, DateTime.UtcNow); });
                m_sync.NewVideoMatch("Retried late", collection.Id);
                mostFailures = 0;
                Assert.False(m_sync.Synchronize());
                Assert.Equal(0, mostFailures);
            }
            finally
            {
                m_sync.Scheduler.SynchronizationJobScheduler.PropertyChanged -= countFailures;
            }
        }

        [Fact]
        public void S3_AvailableOfflineSwitchDownloadsAndRemovesTheVideo()
        {
            // A match made here and synchronised: its video is in the cloud folder of its document.
            m_sync.Ready();
            PIMatch match = m_sync.NewVideoMatch("Offline", m_sync.NewCollection("Offline").Id);
            Assert.True(m_sync.Synchronize());
            Library.IMedia media = TxManager.Instance.GetMatch(match.Id).Medias.Single();
            byte[] cloudVideo = m_sync.Cloud.ReadObject(CloudFixture.MediaBucket, new Uri(media.LocalURLRemote).AbsolutePath.Substring(CloudFixture.MediaBucket.Length + 2));
            string video = m_sync.Library.Context.MediaManager.GetFullPath(media.LocalURL);

            m_sync.Scheduler.SynchronizationManager.SetAvailableOffLine(match, false);
            CloudFixture.WaitFor(() => !File.Exists(video));
            Assert.False(TxManager.Instance.GetMatch(match.Id).MediaAreLocal);

            m_sync.Scheduler.SynchronizationManager.SetAvailableOffLine(match, true);
            CloudFixture.WaitFor(() => TxManager.Instance.GetMatch(match.Id).MediaAreLocal);
            Assert.Equal(cloudVideo, File.ReadAllBytes(m_sync.Library.Context.MediaManager.GetFullPath(TxManager.Instance.GetMatch(match.Id).Medias.Single().LocalURL)));
        }

        #region Helpers
        /// <summary>Asks the cloud library whether it changed since the last synchronisation.</summary>
        private bool DetectCloudChange()
        {
            bool answered = false;
            PropertyChangedEventHandler handler = (sender, e) => answered |= e.PropertyName == "IsOutdated";
            m_sync.Scheduler.PropertyChanged += handler;
            m_sync.Scheduler.ScheduleCloudChangeDetection();
            CloudFixture.WaitFor(() => answered);
            m_sync.Scheduler.PropertyChanged -= handler;
            return m_sync.Scheduler.IsOutdated;
        }

        private CollectionRecord RemoteCollection(string name)
        {
            lock (m_sync.Records.Lock)
            {
                return m_sync.Records.Collections.Values.Single(c => c.Name == name);
            }
        }

        private DocumentRecord RemoteDocument(long id)
        {
            lock (m_sync.Records.Lock)
            {
                return m_sync.Records.Documents[id];
            }
        }

        private IPresenterItemCollection LocalCollection(string name)
        {
            long id = TxManager.Instance.GetAllCollection().Single(c => c.Name == name).Id;
            return (IPresenterItemCollection)m_sync.Library.Context.GlobalCacheManager.PresenterDataGlobalCache.FindOrCreatePresenterItem(new DCPReference(-1, id));
        }

        /// <summary>Another device adds a copy of a document to a collection.</summary>
        private long CopyInCloud(long remoteId, string name, long remoteCollectionId, string video = null)
        {
            XElement body = Body(RemoteDocument(remoteId));
            body.Element("gu").Value = Guid.NewGuid().ToString();
            body.Element("n").Value = name;
            body.Element("mrr")?.Remove(); // as another device sends a document first: its cloud folder is "mr"
            foreach (XElement link in body.Descendants("lo").Concat(body.Descendants("pd")).Where(e => video != null))
            {
                link.Value = video;
            }
            return Other<DocUploadUpdateSynchData>((c, done) => { c.AddDocumentToCollectionsWithSynchCompleted += (s, e) => done(e); c.AddDocumentToCollectionsWithSynchAsync(new[] { remoteCollectionId }, Stamp(body), m_sync.Token, true); }).RemoteDBId;
        }

        private XElement Body(DocumentRecord document)
        {
            lock (m_sync.Records.Lock)
            {
                return XDocument.Parse(document.Body).Root;
            }
        }

        /// <summary>The body as another device sends it: modified now.</summary>
        private static string Stamp(XElement body)
        {
            body.Element("md").Value = XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc);
            return body.ToString();
        }

        private static T Other<T>(Action<WebServiceClient, Action<AsyncCompletedEventArgs<T>>> call)
        {
            AsyncCompletedEventArgs<T> completion = null;
            call(WebServiceClient.Create(), e => completion = e);
            CloudFixture.WaitFor(() => completion != null);
            Assert.Null(completion.Error);
            return completion.Result;
        }

        private static void Other(Action<WebServiceClient, Action<System.ComponentModel.AsyncCompletedEventArgs>> call)
        {
            System.ComponentModel.AsyncCompletedEventArgs completion = null;
            call(WebServiceClient.Create(), e => completion = e);
            CloudFixture.WaitFor(() => completion != null);
            Assert.Null(completion.Error);
        }
        #endregion
    }
}
