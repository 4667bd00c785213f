using System;
using System.Collections.Generic;
using System.IO;
using Renmevik.Library.Base;
using Renmevik.Component.MiriRia;
using Renmevik.Library.Synchronization;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.WebSession;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Publishing.MediaGenerationService;
using Renmevik.Stubs.CloudLibraryServer;
using Renmevik.Tests.Cloud;
using Renmevik.Tests.Media;
using Renmevik.Tests.LocalLibrary;
using Xunit;

namespace Renmevik.Tests.Sync
{
    /// <summary>
    /// The synchronisation as the program joins it, over the local library and the cloud stand-in
    /// (and S3) of the collection: a user signed in, the subscription over the session with its
    /// settings file, and the scheduler initialised over them. The scheduler is one per process:
    /// this is made once. The library's account is the user's during a synchronisation test only.
    /// </summary>
    internal sealed class SyncFixture
    {
        private static readonly DFSoftwareVideoComponentFactory s_media = new DFSoftwareVideoComponentFactory(null);
        private static SyncFixture s_instance;

        public static SyncFixture Of(LocalLibraryFixture library, CloudFixture cloud)
        {
            MediaConversionManager.Instance.VideoComponentFactory = s_media;
            MediaGenerationManager.Instance.VideoComponentFactory = s_media;
            if (s_instance == null)
            {
                s_instance = new SyncFixture(library, cloud);
            }
            s_instance.UseAccount(s_instance.Session.UserInfo);
            return s_instance;
        }

        private SyncFixture(LocalLibraryFixture library, CloudFixture cloud)
        {
            Cloud = cloud;
            Library = library;
            Session = new WebSessionManager();
            SettingsFile = Path.Combine(Library.Folder, "subscription.xml");
            Subscription = new myRenmevikSubscription(Session) { Settings = new myRenmevikSubscriptionSettings(SettingsFile) };
            Session.Login("syncer", "secret");
            CloudFixture.WaitFor(() => Session.IsUserLoggedIn && Subscription.IsConnectedTo);
            LifeCycle = new Publishing.PublishingTests.LifeCycle();
            Scheduler.SynchronizeOnStartup = false;
            Scheduler.Initialize(Library.Context, new WebSessionContext(Session), Subscription, LifeCycle, null, null);
            Scheduler.SynchronizationManager.ReconciliationCompleted += (withErrors, time) => { lock (Passes) Passes.Add(!withErrors); };
            Scheduler.SynchronizationManager.ReconciliationFailed += e => { lock (Passes) Passes.Add(false); };
        }

        /// <summary>The library's account and channel: the user's (null: those of no user, as the other tests have them).</summary>
        public void UseAccount(DCPSecurity.Base.UserInfo user)
        {
            TxManager.Instance.AccountId = user == null ? 0 : user.AccountId;
            TxManager.Instance.PersonalChannelId = user == null ? -1 : user.PersonalChannelId;
        }

        public CloudFixture Cloud { get; private set; }
        public LocalLibraryFixture Library { get; private set; }
        public WebSessionManager Session { get; private set; }
        public string SettingsFile { get; private set; }
        public myRenmevikSubscription Subscription { get; private set; }
        internal Publishing.PublishingTests.LifeCycle LifeCycle { get; private set; }

        /// <summary>Each reconciliation pass that ended: true when it ended without error.</summary>
        public List<bool> Passes { get; } = new List<bool>();

        public SynchronizationScheduler Scheduler
        {
            get { return SynchronizationScheduler.Instance; }
        }

        public long ChannelId
        {
            get { return Session.UserInfo.PersonalChannelId; }
        }

        public string Token
        {
            get { return Session.SecurityToken; }
        }

        public Records Records
        {
            get { return Cloud.Host.Service.Records; }
        }

        /// <summary>Paid, its status known, no synchronisation running.</summary>
        public void Ready()
        {
            SetPaid(true);
            Subscription.RefreshSubscriptionStatus();
            CloudFixture.WaitFor(() => Scheduler.CanSynchronize);
        }

        public IPresenterItemCollection NewCollection(string name)
        {
            IPresenterItemCollection collection = Library.Factory.CreateTempCollection(true, name);
            Library.Context.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(collection, false);
            return collection;
        }

        /// <summary>A match of one scene holding a short video.</summary>
        public PIMatch NewVideoMatch(string name, long collectionId)
        {
            PIMatch match = (PIMatch)Library.Factory.CreateSingleSceneDocument(collectionId);
            match.Name = name;
            string video = Path.Combine(match.MediaRootDir, "video.mp4");
            File.Copy(MediaFiles.Video, video);
            match.SceneList[0].AddDeviceTrack(new Uri(video), new MediaProperties { Width = 320, Height = 240, Duration = MediaFiles.Seconds(2) });
            match.UpdateDB(PresenterItemPropertyEnum.All);
            return match;
        }

        /// <summary>Test code alone makes the user's channel paid (or unpaid again).</summary>
        public void SetPaid(bool paid)
        {
            lock (Cloud.Host.Service.Records.Lock)
            {
                Cloud.Host.Service.Records.Channels[Session.UserInfo.PersonalChannelId].Paid = paid;
            }
        }

        /// <summary>Runs the scheduler's synchronisation (or starts it) and waits for its passes; true if all went without error.</summary>
        public bool Synchronize(Action start = null)
        {
            int before;
            lock (Passes)
            {
                before = Passes.Count;
            }
            (start ?? Scheduler.Synchronize)();
            CloudFixture.WaitFor(() => { lock (Passes) return Passes.Count - before == 2 || (Passes.Count > before && !Passes[Passes.Count - 1]); }, 180);
            CloudFixture.WaitFor(() => !Scheduler.IsSynchronizing);
            lock (Passes)
            {
                return Passes[Passes.Count - 1];
            }
        }
    }
}
