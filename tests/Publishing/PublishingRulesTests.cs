using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library;
using Renmevik.Library.Publishing;
using Renmevik.Model.Presenter;
using Renmevik.Model.WebSession;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Tests.Cloud;
using Renmevik.Tests.LocalLibrary;
using Xunit;
using Base = Renmevik.Library.Base;

namespace Renmevik.Tests.Publishing
{
    /// <summary>
    /// The rules that the publishing jobs rest on: the scheduler and the program's state, the
    /// sign-in, documents without media, local media removal, transfers that the server refuses.
    /// </summary>
    [Collection("LocalLibrary")]
    public class PublishingRulesTests
    {
        private readonly PublishingTests m_publishing;
        private readonly LocalLibraryFixture m_library;
        private readonly CloudFixture m_cloud;

        public PublishingRulesTests(LocalLibraryFixture library, CloudFixture cloud)
        {
            m_publishing = new PublishingTests(library, cloud);
            m_library = library;
            m_cloud = cloud;
        }

        [Fact]
        public void SchedulerSuspendsThePublicationWhileTheProgramIsInTheBackgroundAndSignsInAgainWhenTheTokenIsGone()
        {
            DocumentPublisherScheduler scheduler = m_publishing.Scheduler();
            WebSessionManager user = PublishingTests.SchedulerUser;
            long collection = m_cloud.CreateCollection(user, "In the background");
            Guid id = scheduler.SchedulePublishingFor(PublishingTests.DocumentOf(m_publishing.CreateMatch("Background match")), collection, user.UserInfo.PersonalChannelId, null);
            PublishingJobItem item = scheduler.PublishingJobs.Single(j => j.Id == id);
            // Once its first step is done, the publication runs through its chain of jobs.
            CloudFixture.WaitFor(() => item.Progress > 0 && item.State == BackgroundWorkerState.Running);
            try
            {
                PublishingTests.LifeCycleOfTheProgram.IsInBackground = true;
                CloudFixture.WaitFor(() => item.State == BackgroundWorkerState.Suspended);
                Assert.Equal(SchedulerState.Paused, scheduler.State);
                System.Threading.Thread.Sleep(1000);
                Assert.Equal(BackgroundWorkerState.Suspended, item.State);
            }
            finally
            {
                PublishingTests.LifeCycleOfTheProgram.IsInBackground = false;
            }
            CloudFixture.WaitFor(() => item.State == BackgroundWorkerState.Completed, 120);
            Assert.NotNull(item.RemoteUrl);

            // The token is gone (the session ended): the scheduler's publisher signs in with the automatic login id.
            user.SecurityToken = null;
            id = scheduler.SchedulePublishingFor(PublishingTests.DocumentOf(m_publishing.CreateMatch("Signed out match")), collection, user.UserInfo.PersonalChannelId, null);
            item = scheduler.PublishingJobs.Single(j => j.Id == id);
            CloudFixture.WaitFor(() => item.State == BackgroundWorkerState.Completed, 120);
            Assert.False(string.IsNullOrEmpty(user.SecurityToken));
        }

        [Fact]
        public void APublicationWhoseAutomaticLoginIsRefusedFails()
        {
            WebSessionManager owner = m_cloud.SignIn("refused-login");
            DocumentPublisher publisher = m_publishing.Publisher(owner, m_cloud.CreateCollection(owner, "Refused"), m_publishing.CreateMatch("Refused match"));
            publisher.AutomaticLoginInfo = new AutomaticLoginInfo { AutomaticLoginId = "unknown", ClientAppInfo = new ClientAppInfo() };

            Assert.False(PublishingTests.Run(publisher));
            Assert.IsType<UnauthorizedAccessException>(publisher.Error);
        }

        [Fact]
        public void AMatchWithoutMediaIsPublishedWithItsSilentAudioCommentAndItsMediaFolder()
        {
            WebSessionManager owner = m_cloud.SignIn("no-media");
            IPresenterItemMatch match = m_library.Factory.CreateSingleSceneDocument(-1);
            match.Name = "No media";
            m_library.Factory.CreateSegment(match.SceneList[0], 0, 10000000, "Talk");
            Base.Document document = PublishingTests.DocumentOf(match);
            Base.AudioComment comment = document.Factory.CreateAudioComment();
            comment.NameOrDescription = "Not recorded";
            document.Segments[0].AudioComments.Add(comment);
            DocumentPublisher publisher = m_publishing.Publisher(owner, m_cloud.CreateCollection(owner, "No media"), match);

            Assert.True(PublishingTests.Run(publisher), publisher.Error?.ToString());

            XElement body = XElement.Parse(m_cloud.Host.Service.Records.Documents[PublishingTests.ReferenceOf(publisher.RemoteDocumentURL).MatchId].Body);
            Assert.Equal("Not recorded", body.Descendants("ac").Single().Element("n").Value);
            Assert.Equal(document.MediaRootDir, body.Element("mr").Value);
        }

        [Fact]
        public void RemovingLocalMediaDeletesTheVideoUnderAFolderWithASpaceAndKeepsThePictures()
        {
            string folder = Path.Combine(m_cloud.Storage, "media folder");
            Directory.CreateDirectory(folder);
            // A document that came from the cloud library (its id there, "fi").
            IDocument document = m_library.Context.LibrarySession.CreateFreeDocumentFromCoreBaseString("<dd><fi>7</fi></dd>");
            document.MediaRootDir = folder;
            IMedia video = Factory.Document.CreateMedia();
            video.LocalURL = Path.Combine(folder, "match video.mp4");
            video.VideoProperties = new Base.MediaProperties { Width = 320, Height = 240 };
            IMedia picture = Factory.Document.CreateMedia();
            picture.LocalURL = Path.Combine(folder, "board.png");
            // A video of a neighbouring folder whose name starts with this folder's name.
            Directory.CreateDirectory(folder + "2");
            IMedia neighbour = Factory.Document.CreateMedia();
            neighbour.LocalURL = Path.Combine(folder + "2", "other video.mp4");
            neighbour.VideoProperties = new Base.MediaProperties { Width = 320, Height = 240 };
            document.Medias.Add(video);
            document.Medias.Add(picture);
            document.Medias.Add(neighbour);
            File.WriteAllText(video.LocalURL, "video");
            File.WriteAllText(picture.LocalURL, "picture");
            File.WriteAllText(neighbour.LocalURL, "other video");

            Assert.True(PublishingTests.Run(new LocalMediaRemover(document, m_library.Context.MediaManager)));

            Assert.Null(video.LocalURL);
            Assert.False(File.Exists(Path.Combine(folder, "match video.mp4")));
            Assert.True(File.Exists(picture.LocalURL));
            Assert.True(File.Exists(Path.Combine(folder + "2", "other video.mp4")));
        }

        [Fact]
        public void AMediaServerUploadThatTheServerRefusesEndsAsAFailure()
        {
            WebSessionManager session = m_cloud.SignIn("refused-upload");
            IBackgroundUploadManager manager = BackgroundUploadManager.Instance;
            Guid sessionId = Guid.NewGuid();
            Guid documentId = Guid.NewGuid();
            manager.OpenSession(sessionId, documentId, m_cloud.CreateCollection(session, "Refused upload"), session.SecurityToken);
            IBackgroundTransferJob job = manager.CreateJobInSession(sessionId);
            job.Assign(m_cloud.MakeFile("clip.mp4", 1024), "clip.mp4");
            lock (m_cloud.Host.Service.Records.Lock)
            {
                m_cloud.Host.Service.Records.UploadContexts.Values.Single(c => c.DocumentGuid == documentId).Ended = true;
            }

            Assert.False(PublishingTests.Run(job));
            Assert.NotNull(job.Error);
        }
    }
}
