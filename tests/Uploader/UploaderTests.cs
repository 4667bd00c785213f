using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Grenadine;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Renmevik.Component.ReporterLib;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.WebSession;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Publishing.MediaGenerationService;
using Renmevik.Stubs.CloudLibraryServer;
using Renmevik.Tests.Cloud;
using Renmevik.Tests.LocalLibrary;
using Renmevik.Tests.Media;
using Xunit;

namespace Renmevik.Tests.Uploader
{
    using Publisher = Grenadine.Publisher;

    /// <summary>
    /// U1-U3: the uploader's workers (Grenadine) as the program's start joins them, on the local
    /// library and the cloud stand-in (S3 on moto), and the start itself as a program.
    /// </summary>
    [Collection("LocalLibrary")]
    public class UploaderTests
    {
        private static readonly DFSoftwareVideoComponentFactory s_media = new DFSoftwareVideoComponentFactory(null);
        private readonly LocalLibraryFixture m_library;
        private readonly CloudFixture m_cloud;
        private readonly Log m_log = new Log();

        public UploaderTests(LocalLibraryFixture library, CloudFixture cloud)
        {
            m_library = library;
            m_cloud = cloud;
            MediaConversionManager.Instance.VideoComponentFactory = s_media;
            MediaGenerationManager.Instance.VideoComponentFactory = s_media;
        }

        /// <summary>A log that keeps what the workers write.</summary>
        private class Log : IComponentLogger, INotifyProgress
        {
            public readonly List<string> Lines = new List<string>();
            public Action<NotifyProgressArgs> Progress = args => { };

            public void LogInfo(string message) { lock (Lines) Lines.Add(message); }
            public void LogWarning(string message) { LogInfo(message); }
            public void LogError(string message) { LogInfo(message); }
            public void LogVerbose(string message) { LogInfo(message); }
            public void LogException(string message, Exception exception) { LogInfo(message + ": " + exception); }
            public void OnProgress(NotifyProgressArgs args) { Progress(args); }
        }

        /// <summary>A match of the library with a scene of generated video for each name.</summary>
        private IPresenterItemMatch CreateMatch(string name, params string[] sceneNames)
        {
            IPresenterItemFactory factory = m_library.Factory;
            IPresenterItemMatch match = factory.CreateSingleSceneDocument(-1);
            match.Name = name;
            for (int i = 0; i < sceneNames.Length; i++)
            {
                IPresenterItemScene scene = i == 0 ? match.SceneList[0] : (IPresenterItemScene)factory.CreateTempScene(true);
                if (i != 0)
                {
                    match.AddScene(scene);
                }
                scene.Name = sceneNames[i];
                string video = Path.Combine(match.MediaRootDir, "scene" + i + ".mp4");
                File.Copy(MediaFiles.Video, video, true);
                using (IMediaPropertiesRetriever retriever = s_media.CreateMediaPropertiesRetriever())
                {
                    scene.AddDeviceTrack(new Uri(video), retriever.GetMediaProperties(video));
                }
            }
            match.MediaAreLocal = true;
            match.UpdateDB(PresenterItemPropertyEnum.All);
            return match;
        }

        private Publisher Publisher(WebSessionManager owner, IPresenterItemMatch match, string collectionName, bool create)
        {
            return new Publisher
            {
                UploaderSettings = m_cloud.Host.UploaderSettings,
                RemotePresenterContext = new WebSessionContext(new WebSessionManager()),
                PresenterContext = m_library.Context,
                MediaManager = m_library.Context.MediaManager,
                Document = match,
                ChannelId = owner.UserInfo.PersonalChannelId,
                TargetCollectionName = collectionName,
                CreateTargetCollection = create,
                AutomaticLoginId = owner.AutomaticLoginId,
                ClientAppInfo = new ClientAppInfo(),
                PublishingDocPath = Path.Combine(m_cloud.Storage, Guid.NewGuid().ToString("N") + ".dfp"),
                NotifyProgress = m_log
            };
        }

        [Fact]
        public void U1_TheScenesAreConvertedToAFolderAndTheirVideosNamedAfterThem()
        {
            // A match with the clip file of its first scene's video, given as a .dfp file.
            IPresenterItemMatch created = CreateMatch("U1 match", "First half", "Second: half");
            string clip = Path.Combine(created.MediaRootDir, "scene0.mp4.dartclip");
            File.WriteAllText(clip, "clip of the first half");
            created.AddAttachedFile(new FileInfo(clip));
            string folder = Path.Combine(m_cloud.Storage, "U1");
            string given = Path.Combine(m_cloud.Storage, "U1 given.dfp");
            m_library.Factory.SaveMatch(created, given);
            IPresenterItemMatch match = m_library.Factory.LoadMatch(given, false);

            new Converter
            {
                UploaderSettings = m_cloud.Host.UploaderSettings,
                PresenterContext = m_library.Context,
                MediaManager = m_library.Context.MediaManager,
                Document = match,
                OutputPath = folder,
                ProcessingDocPath = Path.Combine(folder, "U1.dfp"),
                OverrideSceneLabel = true
            }.Execute(new ManualResetEvent(false), m_log);

            Assert.Equal(new[] { "First half.mp4", "First half.mp4.dartclip", "Second  half.mp4", "U1.dfp" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            Assert.Equal(Path.Combine(folder, "Second  half.mp4"), match.SceneList[1].MediaPath);
            Assert.Equal(540L, MediaFiles.Probe(match.SceneList[0].MediaPath)[1]);
            Assert.Equal("clip of the first half", File.ReadAllText(Path.Combine(folder, "First half.mp4.dartclip")));
            Assert.Equal("First half.mp4.dartclip", match.AttachedFileList.Single().OriginalFilename);
            Assert.Contains("Second  half.mp4", File.ReadAllText(Path.Combine(folder, "U1.dfp")));
        }
        [Fact]
        public void U2_TheDocumentIsPublishedToTheNamedCollectionMadeOnceThenFound()
        {
            WebSessionManager owner = m_cloud.SignIn("u2-publisher");
            long channel = owner.UserInfo.PersonalChannelId;
            Records records = m_cloud.Host.Service.Records;
            NotifyProgressArgs last = null;
            m_log.Progress = args => last = args;
            IPresenterItemMatch first = CreateMatch("U2 first", "Match");
            Publisher publisher = Publisher(owner, first, "Équipe première", true);
            publisher.Execute(new ManualResetEvent(false), m_log);

            CollectionRecord collection = records.Collections.Values.Single(c => c.ChannelId == channel);
            Assert.Equal("Équipe première", collection.Name);
            Assert.Equal(collection.Id, Publishing.PublishingTests.ReferenceOf(first.WebUrl).CollectionId);
            Assert.Equal(100, last.Percent);
            Assert.True(File.Exists(publisher.PublishingDocPath));

            // The same name without its accents finds the collection.
            IPresenterItemMatch second = CreateMatch("U2 second", "Match");
            Publisher(owner, second, "Equipe premiere", false).Execute(new ManualResetEvent(false), m_log);
            Assert.Equal(collection.Id, Publishing.PublishingTests.ReferenceOf(second.WebUrl).CollectionId);
            Assert.Single(records.Collections.Values, c => c.ChannelId == channel);

            // A collection that does not exist is made only when asked.
            Exception missing = Assert.Throws<SystemException>(() => Publisher(owner, CreateMatch("U2 third", "Match"), "Reserves", false).Execute(null, m_log));
            Assert.Contains("does not exist", missing.Message);
        }

        [Fact]
        public void U2_AnAbortedPublicationEndsItsJobAndLeavesNothingInTheCloud()
        {
            WebSessionManager owner = m_cloud.SignIn("u2-aborted");
            ManualResetEvent abort = new ManualResetEvent(false);
            m_log.Progress = args => abort.Set();
            Publisher publisher = Publisher(owner, CreateMatch("U2 aborted", "Match"), "Aborted", true);

            Assert.Throws<BackgroundWorkerException>(() => publisher.Execute(abort, m_log));
            Assert.Contains("Aborted.", m_log.Lines);
            Assert.DoesNotContain(m_cloud.Host.Service.Records.Documents.Values, d => d.ChannelId == owner.UserInfo.PersonalChannelId);
            Assert.False(File.Exists(publisher.PublishingDocPath));
        }
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void U3_TheStartConvertsAndPublishesAVideoItIsGivenAndSynchronisesWhenPaid(bool paid)
        {
            WebSessionManager owner = m_cloud.SignIn("u3-uploader-" + paid);
            // Test code alone makes the channel paid; the stand-in answers unpaid otherwise.
            lock (m_cloud.Host.Service.Records.Lock)
            {
                m_cloud.Host.Service.Records.Channels[owner.UserInfo.PersonalChannelId].Paid = paid;
            }
            string folder = Path.Combine(m_cloud.Storage, "U3" + paid);
            Directory.CreateDirectory(folder);
            // The program beside its settings, pointed at the stand-in and the test's account; the
            // S3 endpoint comes from the environment.
            string bin = Path.GetDirectoryName(typeof(Start.Program).Assembly.Location);
            string program = Path.Combine(folder, "Renmevik.exe");
            File.Copy(Path.Combine(bin, "Renmevik.exe"), program);
            XDocument config = XDocument.Load(Path.Combine(bin, "Renmevik.exe.config"));
            Dictionary<string, string> settings = new Dictionary<string, string>
            {
                { "Renmevik.CloudLibrary.ServerBaseUrl", m_cloud.Host.BaseAddress.ToString() },
                { "Renmevik.Uploader.AutomaticLoginId", owner.AutomaticLoginId },
                { "Renmevik.Uploader.ChannelId", owner.UserInfo.PersonalChannelId.ToString() },
                { "Renmevik.Uploader.TargetCollectionName", "U3" }
            };
            foreach (XElement setting in config.Descendants("add").Where(e => settings.ContainsKey((string)e.Attribute("key"))))
            {
                setting.SetAttributeValue("value", settings[(string)setting.Attribute("key")]);
            }
            config.Save(program + ".config");

            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + program + "\" \"" + MediaFiles.Video + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = folder
            };
            start.EnvironmentVariables["MONO_PATH"] = bin;
            string output, errors;
            int exitCode;
            using (Process process = Process.Start(start))
            {
                var errorsRead = process.StandardError.ReadToEndAsync();
                output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(180000), "the start did not end");
                errors = errorsRead.Result;
                exitCode = process.ExitCode;
            }

            Assert.True(exitCode == 0, output + errors);
            string converted = Path.Combine(folder, "RenmevikOutput", "video", "video.mp4");
            Assert.Equal(540L, MediaFiles.Probe(converted)[1]);
            DocumentRecord published = m_cloud.Host.Service.Records.Documents.Values.Single(d => d.ChannelId == owner.UserInfo.PersonalChannelId);
            Assert.Equal("U3", m_cloud.Host.Service.Records.Collections[published.CollectionId].Name);
            Assert.Contains("Published " + MediaFiles.Video, output);
            // Unpaid, the synchronisation does not run, and the start says why.
            Assert.Contains(paid ? "Synchronised" : "Not synchronised, missing: UserValidSubscription", output);
        }
    }
}
