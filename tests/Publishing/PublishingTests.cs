using System;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Amazon.S3;
using Amazon.S3.Model;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.WebSession;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Publishing.MediaGenerationService;
using Renmevik.Tests.Cloud;
using Renmevik.Tests.LocalLibrary;
using Renmevik.Tests.Media;
using Xunit;

namespace Renmevik.Tests.Publishing
{
    /// <summary>
    /// P1-P6: publishing matches of the local library to the cloud stand-in (S3 on moto), with the
    /// media services set up as the program's start sets them.
    /// </summary>
    [Collection("LocalLibrary")]
    public class PublishingTests
    {
        private static readonly DFSoftwareVideoComponentFactory s_media = new DFSoftwareVideoComponentFactory(null);
        private readonly LocalLibraryFixture m_library;
        private readonly CloudFixture m_cloud;

        public PublishingTests(LocalLibraryFixture library, CloudFixture cloud)
        {
            m_library = library;
            m_cloud = cloud;
            MediaConversionManager.Instance.VideoComponentFactory = s_media;
            MediaGenerationManager.Instance.VideoComponentFactory = s_media;
        }

        /// <summary>A match of the library: a scene of a video made with ffmpeg and a segment.</summary>
        internal IPresenterItemMatch CreateMatch(string name)
        {
            IPresenterItemMatch match = m_library.Factory.CreateSingleSceneDocument(-1);
            match.Name = name;
            string video = Path.Combine(match.MediaRootDir, "video.mp4");
            File.Copy(MediaFiles.Video, video, true);
            using (IMediaPropertiesRetriever retriever = s_media.CreateMediaPropertiesRetriever())
            {
                match.SceneList[0].AddDeviceTrack(new Uri(video), retriever.GetMediaProperties(video));
            }
            IPresenterItemSegment segment = m_library.Factory.CreateSegment(match.SceneList[0], 5000000, 15000000, "Goal");
            segment.UpdateDB(PresenterItemPropertyEnum.SegmentList, new LocalDocumentFastUpdateHintFactory().CreateSegmentAddedHint(segment));
            match.MediaAreLocal = true;
            match.UpdateDB(PresenterItemPropertyEnum.All);
            return match;
        }

        internal static Document DocumentOf(IPresenterItemMatch match)
        {
            return (Document)((PIMatch)match).Match;
        }

        /// <summary>Runs a job to its end (doing then what is given): true when it completed, false when it failed.</summary>
        internal static bool Run(IBackgroundWorker job, Action then = null, int seconds = 120)
        {
            bool completed = false;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                job.BackgroundWorkCompleted += worker => { completed = true; done.Set(); };
                job.BackgroundWorkFailed += worker => done.Set();
                job.Resume();
                then?.Invoke();
                Assert.True(done.Wait(TimeSpan.FromSeconds(seconds)), "the job did not end");
            }
            return completed;
        }

        internal DocumentPublisher Publisher(WebSessionManager owner, long collection, IPresenterItemMatch match)
        {
            return new DocumentPublisher
            {
                BackgroundUploadManager = AmazonS3UploadManager.Instance,
                Document = DocumentOf(match),
                MediaManager = m_library.Context.MediaManager,
                LibrarySession = m_library.Context.LibrarySession,
                SessionManager = new WebSessionManager(),
                TargetCollection = collection,
                ChannelId = owner.UserInfo.PersonalChannelId,
                AutomaticLoginInfo = new AutomaticLoginInfo { AutomaticLoginId = owner.AutomaticLoginId, ClientAppInfo = new ClientAppInfo() }
            };
        }

        /// <summary>The content reference of a share address: its parameter CR.</summary>
        internal static DCPReference ReferenceOf(string url)
        {
            return new DCPReference(new Uri(url).Query.Substring("?CR=".Length));
        }

        /// <summary>The conversion service, keeping the jobs it was asked for.</summary>
        private class ConversionJobs : IMediaConversionManager
        {
            public readonly System.Collections.Generic.List<IMediaConversionJob> Created = new System.Collections.Generic.List<IMediaConversionJob>();

            public IMediaConversionJob CreateJobInSession(Guid sessionId, MediaType mediaType)
            {
                IMediaConversionJob job = MediaConversionManager.Instance.CreateJobInSession(sessionId, mediaType);
                Created.Add(job);
                return job;
            }

            public IConversionJobSession GetJobsInSession(Guid sessionId) { return MediaConversionManager.Instance.GetJobsInSession(sessionId); }
            public void RemoveJobsOfSession(Guid sessionId) { MediaConversionManager.Instance.RemoveJobsOfSession(sessionId); }
            public IVideoComponentFactory VideoComponentFactory { set { } }
        }

        /// <summary>The program's life cycle as the start hands it to the scheduler.</summary>
        internal class LifeCycle : BindableObject, IApplicationLifeCycle
        {
            private bool m_isInBackground;

            public bool IsInBackground
            {
                get { return m_isInBackground; }
                set { m_isInBackground = value; RaisePropertyChanged("IsInBackground"); }
            }

            public bool PreventDeviceSleep { get; set; }
        }

        internal static readonly LifeCycle LifeCycleOfTheProgram = new LifeCycle();
        internal static WebSessionManager SchedulerUser;

        /// <summary>The scheduler, initialized once as the program's start does, for one signed-in user.</summary>
        internal DocumentPublisherScheduler Scheduler()
        {
            if (SchedulerUser == null)
            {
                SchedulerUser = m_cloud.SignIn("scheduler-user");
                SetNetwork(true);
                DocumentPublisherScheduler.Instance.Initialize(m_library.Context, new WebSessionContext(SchedulerUser), LifeCycleOfTheProgram);
            }
            return DocumentPublisherScheduler.Instance;
        }

        /// <summary>Gives the scheduler the notice the system gives when the network comes or goes.</summary>
        private static void SetNetwork(bool available)
        {
            NetworkInformation network = NetworkInformation.Instance;
            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(NetworkInformation).GetField("m_isNetworkAvailable", Private).SetValue(network, available);
            ((PropertyChangedEventHandler)typeof(NetworkInformation).GetField("PropertyChanged", Private).GetValue(network))?.Invoke(network, new PropertyChangedEventArgs("IsNetworkAvailable"));
        }

        [Fact]
        public void P1_PublishingSignsInAutomaticallyAndLeavesTheDocumentAndItsMediaInTheCloud()
        {
            WebSessionManager owner = m_cloud.SignIn("p1-publisher");
            long collection = m_cloud.CreateCollection(owner, "P1");
            IPresenterItemMatch match = CreateMatch("P1 match");
            DocumentPublisher publisher = Publisher(owner, collection, match);

            Assert.Equal(BackgroundWorkerState.Ready, publisher.State);
            Assert.True(Run(publisher), publisher.Error?.ToString());

            DCPReference reference = ReferenceOf(publisher.RemoteDocumentURL);
            Assert.Equal(collection, reference.CollectionId);
            XElement body = XElement.Parse(m_cloud.Host.Service.Records.Documents[reference.MatchId].Body);
            string video = body.Descendants("lo").Single().Value;
            string thumbnail = body.Descendants("ses").Single().Descendants("th").Single().Value;
            using (WebClient web = new WebClient())
            {
                Assert.NotEmpty(web.DownloadData(video));
                Assert.NotEmpty(web.DownloadData(thumbnail));
            }
            Assert.EndsWith("video.mp4", DocumentOf(match).Medias[0].LocalURL);
        }

        [Fact]
        public void P2_TheSchedulerQueuesWhileTheNetworkIsAwayAndReportsCompletionAndFailure()
        {
            DocumentPublisherScheduler scheduler = Scheduler();
            long collection = m_cloud.CreateCollection(SchedulerUser, "P2");
            long channel = SchedulerUser.UserInfo.PersonalChannelId;
            IDocumentPublisher completed = null;
            Exception failure = null;
            ManualResetEventSlim ended = new ManualResetEventSlim();
            PublishingJobCompletedHandler onCompleted = job => { completed = job; ended.Set(); };
            PublishingJobFailedHandler onFailed = (job, error) => { failure = error; ended.Set(); };
            scheduler.PublishingJobCompleted += onCompleted;
            scheduler.PublishingJobFailed += onFailed;
            try
            {
                SetNetwork(false);
                Assert.Equal(SchedulerState.Paused, scheduler.State);
                Guid id = scheduler.SchedulePublishingFor(DocumentOf(CreateMatch("P2 match")), collection, channel, null);
                PublishingJobItem item = scheduler.PublishingJobs.Single(j => j.Id == id);
                Assert.Equal(BackgroundWorkerState.Ready, item.State);

                SetNetwork(true);
                Assert.True(ended.Wait(TimeSpan.FromMinutes(2)));
                Assert.Equal(id, completed.Id);
                Assert.NotNull(item.RemoteUrl);

                // To a collection that does not exist.
                ended.Reset();
                scheduler.SchedulePublishingFor(DocumentOf(CreateMatch("P2 lost")), collection + 1000, channel, null);
                Assert.True(ended.Wait(TimeSpan.FromMinutes(2)));
                Assert.NotNull(failure);
            }
            finally
            {
                SetNetwork(true);
                scheduler.PublishingJobCompleted -= onCompleted;
                scheduler.PublishingJobFailed -= onFailed;
            }
        }

        [Fact]
        public void P3_APublishedDocumentIsImportedAsALocalMatchWithItsMedia()
        {
            WebSessionManager owner = m_cloud.SignIn("p3-importer");
            DocumentPublisher publisher = Publisher(owner, m_cloud.CreateCollection(owner, "P3"), CreateMatch("P3 match"));
            Assert.True(Run(publisher), publisher.Error?.ToString());

            // As the publisher's import (MultiDocumentImporter) does it.
            PIMatch imported = (PIMatch)m_library.Factory.CreateTempMatch(true, DateTime.Now, -1);
            DocumentImporter importer = new DocumentImporter(ReferenceOf(publisher.RemoteDocumentURL), (Document)imported.Match, m_library.Context.MediaManager, owner);
            Assert.True(Run(importer), importer.Error?.ToString());
            m_library.Context.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(imported, false);
            imported.CreateFromDownloadedDocument(imported.Match);
            imported.WebUrl = importer.SourceUrl;
            imported.MediaAreLocal = true;
            imported.UpdateDB(PresenterItemPropertyEnum.AllProperties);

            Library.IDocument stored = TxManager.Instance.GetMatch(imported.Id);
            Assert.Equal("P3 match", stored.Name);
            Assert.Equal("Goal", stored.Segments.Single().Name);
            Assert.Equal(publisher.RemoteDocumentURL, importer.SourceUrl);
            string video = m_library.Context.MediaManager.GetFullPath(stored.Medias.Single().LocalURL);
            Assert.Equal(540L, MediaFiles.Probe(video)[1]);
        }

        [Fact]
        public void P4_ATaggingTemplateIsUploadedToAChannelWithItsThumbnail()
        {
            WebSessionManager owner = m_cloud.SignIn("p4-coach");
            long channel = owner.UserInfo.PersonalChannelId;
            PITaggingTemplate template = (PITaggingTemplate)m_library.Factory.CreateTempTaggingTemplate(true);
            template.Name = "P4 panel";
            m_library.Context.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(template, false);
            string image = Path.Combine(template.MediaRootDir, "panel.png");
            File.Copy(MediaFiles.RedImage, image, true);
            template.SetThumbnail(new Uri(image));
            template.UpdateDB(PresenterItemPropertyEnum.TaggingPanel);

            // As the publisher's template upload does it: a copy of the template.
            Library.ITaggingTemplate copy = template.TaggingTemplate.Clone();
            TaggingTemplateUploader uploader = new TaggingTemplateUploader(copy, m_library.Context.MediaManager, channel, owner.SecurityToken);
            Assert.True(Run(uploader), uploader.Error?.ToString());

            Assert.Contains("P4 panel", m_cloud.Host.Service.Records.Documents.Values.Single(d => d.ChannelId == channel && d.CollectionId == -1).Body);
            Assert.Equal(File.ReadAllBytes(image), m_cloud.ReadObject(CloudFixture.MediaBucket, copy.MediaRootDir + "/" + copy.Thumbnail));
        }

        /// <summary>The downloader, its transfers waiting little between their attempts.</summary>
        private class ImpatientDownloader : LocalMediaDownloader
        {
            public ImpatientDownloader(Document document, Model.Session.IMediaManager mediaManager) : base(document, mediaManager) { }

            protected override void QueueTransferJobs()
            {
                base.QueueTransferJobs();
                foreach (IBackgroundTransferJob job in m_backgroundTransferManager.GetJobsInSession(m_transferJobSessionId))
                {
                    job.WaitRetryTimeOut = 10;
                }
            }
        }

        [Fact]
        public void P5_TheVideoOfAMatchIsMadeLocalFromTheCloudThenRemoved()
        {
            Document document = DocumentOf(CreateMatch("P5 match"));
            Library.IMedia media = (Library.IMedia)document.Medias[0];
            string local = m_library.Context.MediaManager.GetFullPath(media.LocalURL);

            // A match never sent to the cloud keeps its video, its only copy.
            Assert.True(Run(new LocalMediaRemover((Library.IDocument)document, m_library.Context.MediaManager)));
            Assert.True(File.Exists(local));

            // A match whose video is in the cloud only, as a synchronised match that is not kept offline
            // (its cloud id recorded as a synchronisation records it, one that no cloud record has).
            m_library.Context.LibrarySession.UpdateDocumentWithSynchData((Library.IDocument)document, new DocUploadUpdateSynchData { RemoteDBId = long.MaxValue, ModifiedDate = DateTime.UtcNow });
            using (AmazonS3Client s3 = m_cloud.S3())
            {
                s3.PutObject(new PutObjectRequest { BucketName = CloudFixture.MediaBucket, Key = "p5/video.mp4", FilePath = local });
            }
            string folder = Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL_S3") + "/" + CloudFixture.MediaBucket + "/p5/";
            media.LocalURLRemote = folder + "video.mp4";
            media.LocalURL = null;
            File.Delete(local);

            Assert.True(Run(new LocalMediaDownloader(document, m_library.Context.MediaManager)));
            string downloaded = m_library.Context.MediaManager.GetFullPath(media.LocalURL);
            Assert.Equal(File.ReadAllBytes(MediaFiles.Video), File.ReadAllBytes(downloaded));

            Assert.True(Run(new LocalMediaRemover((Library.IDocument)document, m_library.Context.MediaManager)));
            Assert.Null(media.LocalURL);
            Assert.False(File.Exists(downloaded));

            // Its file missing in the cloud: the download ends with an error, or at once when the user cancels it.
            media.LocalURLRemote = folder + "missing.mp4";
            LocalMediaDownloader failed = new ImpatientDownloader(document, m_library.Context.MediaManager);
            Assert.False(Run(failed));
            Assert.IsType<BackgroundTransferException>(failed.Error);
            LocalMediaDownloader cancelled = new LocalMediaDownloader(document, m_library.Context.MediaManager);
            Assert.False(Run(cancelled, () =>
            {
                CloudFixture.WaitFor(() => cancelled.State == BackgroundWorkerState.Working);
                cancelled.Cancel();
            }, 10));
        }

        [Fact]
        public void P6_TheMediaOfADocumentAreConvertedToAFolderWithTheCopyrightSignature()
        {
            Document document = DocumentOf(CreateMatch("P6 match"));
            string folder = Path.Combine(m_cloud.Storage, "P6");
            Directory.CreateDirectory(folder);
            ConversionJobs service = new ConversionJobs();
            DocumentMediaConverter converter = new DocumentMediaConverter(document, m_library.Context.MediaManager, service)
            {
                EncodingProfiles = m_cloud.Host.UploaderSettings.EncodingProfiles,
                ThumbnailSettings = m_cloud.Host.UploaderSettings.ThumbnailSettings,
                ConvertThumbnails = true,
                DestinationFolder = folder,
                IsEndOfChain = true,
                SoftwareCopyrightSignature = "Renmevik"
            };
            Assert.True(Run(converter), converter.Error?.ToString());

            Assert.Equal(Path.Combine(folder, "video.mp4"), document.Medias[0].LocalURL);
            Assert.Equal(540L, MediaFiles.Probe(document.Medias[0].LocalURL)[1]);
            Assert.Equal("Renmevik", ((XMLVideoAudioEncodingProfile)service.Created.Single().EncodingProfile).SoftwareCopyrightSignature);
        }

        [Fact]
        public void P6_ADocumentOverTheChannelQuotaIsRefused()
        {
            WebSessionManager owner = m_cloud.SignIn("p6-over-quota");
            IPresenterItemMatch match = CreateMatch("P6 big match");
            DocumentOf(match).OveralMediaSizeInBytes = 3L * 1024 * 1024 * 1024;
            DocumentPublisher publisher = Publisher(owner, m_cloud.CreateCollection(owner, "P6"), match);

            Assert.False(Run(publisher));
            Assert.Contains("only 2048 MB", publisher.Error.Message);
            Assert.DoesNotContain(m_cloud.Host.Service.Records.Documents.Values, d => d.ChannelId == owner.UserInfo.PersonalChannelId);
        }

        [Fact]
        public void P6_ADocumentLessThanAMegabyteOverTheChannelQuotaIsRefused()
        {
            WebSessionManager owner = m_cloud.SignIn("p6-just-over-quota");
            IPresenterItemMatch match = CreateMatch("P6 just over");
            DocumentOf(match).OveralMediaSizeInBytes = 2048L * 1024 * 1024 + 1;
            DocumentPublisher publisher = Publisher(owner, m_cloud.CreateCollection(owner, "P6 just over"), match);

            Assert.False(Run(publisher));
            Assert.Contains("only 2048 MB", publisher.Error.Message);
        }
    }
}
