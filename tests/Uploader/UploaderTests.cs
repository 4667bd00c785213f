using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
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
    }
}
