using System;
using System.IO;
using System.Threading;
using Renmevik.Library.Base;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.LocalSession;
using Renmevik.Model.Presenter;
using Xunit;

namespace Renmevik.Tests.LocalLibrary
{
    /// <summary>
    /// One local library per test process, as the program opens it: a Heimdall (database) session
    /// on folders of a temporary directory (whose name has a space, as a user's may), PresenterData
    /// over it, Init. TxManager takes one library session per process, so every local library test
    /// shares this one.
    /// </summary>
    public sealed class LocalLibraryFixture : IDisposable
    {
        public LocalLibraryFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "rlib " + Guid.NewGuid().ToString("N"));
            Session = new LibraryCoreHeimdallSession
            {
                DocumentBasePath = Path.Combine(Folder, "Documents"),
                MediaBasePath = Path.Combine(Folder, "Media"),
                CachedMediaBasePath = Path.Combine(Folder, "Media"),
                DataCaptureTemplateBasePath = Path.Combine(Folder, "Templates")
            };
            Context = new PresenterData("en", new[] { "en" }, Session);
            Context.Init();
            TxManager.Instance.StartSession();
        }

        public string Folder { get; private set; }
        public LibraryCoreHeimdallSession Session { get; private set; }
        public PresenterData Context { get; private set; }

        public IPresenterItemFactory Factory
        {
            get { return Context.GlobalCacheManager.PresenterItemFactory; }
        }

        /// <summary>
        /// A match of one scene holding a small video file (its bytes do not matter: the media
        /// properties are given, as a media component would give them).
        /// </summary>
        public IPresenterItemMatch CreateVideoMatch(string name, long collectionId = -1, long durationTicks = 600000000)
        {
            IPresenterItemMatch match = Factory.CreateSingleSceneDocument(collectionId);
            match.Name = name;
            string video = Path.Combine(match.MediaRootDir, name + ".mp4");
            File.WriteAllBytes(video, new byte[] { 0, 0, 0, 24, 102, 116, 121, 112 });
            match.SceneList[0].AddDeviceTrack(new Uri(video), new MediaProperties { Width = 640, Height = 360, Duration = durationTicks });
            match.UpdateDB(PresenterItemPropertyEnum.All);
            return match;
        }

        /// <summary>
        /// Waits for an asynchronous answer (the retrievers answer from background workers).
        /// </summary>
        public static T Wait<T>(Action<Action<T>> start) where T : class
        {
            T result = null;
            using (var done = new ManualResetEventSlim())
            {
                start(value => { result = value; done.Set(); });
                Assert.True(done.Wait(TimeSpan.FromSeconds(20)), "no answer");
            }
            return result;
        }

        public static Keyword Keyword(params string[] terms)
        {
            var keyword = new Keyword();
            keyword.CreateFromStringList(terms);
            return keyword;
        }

        public void Dispose()
        {
            TxManager.Instance.StopSession();
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// The publishing tests join the local library to the cloud stand-in; they run after the
    /// parallel collections, so that the cloud fixture (its settings are the process's) and the
    /// network notices they give are theirs alone.
    /// </summary>
    [CollectionDefinition("LocalLibrary", DisableParallelization = true)]
    public class LocalLibraryCollection : ICollectionFixture<LocalLibraryFixture>, ICollectionFixture<Cloud.CloudFixture>
    {
    }
}
