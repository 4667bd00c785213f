using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Renmevik.Library.Base;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Xunit;

namespace Renmevik.Tests.LocalLibrary
{
    /// <summary>
    /// L1-L9: the local library through PresenterData and the local presenter's classes.
    /// </summary>
    [Collection("LocalLibrary")]
    public class LocalLibraryTests
    {
        private readonly LocalLibraryFixture m_library;

        public LocalLibraryTests(LocalLibraryFixture library)
        {
            m_library = library;
        }

        [Fact]
        public void L1_OpenLibrary()
        {
            Assert.True(File.Exists(Path.Combine(m_library.Session.DocumentBasePath, "Library.db")));
            var local = m_library.Context.GlobalCacheManager.PresenterDataGlobalCache.FindPresenterItem(new DCPReference(-1, -1)) as PICollection;
            Assert.NotNull(local);
            Assert.Equal("Local", local.Name);
            Assert.True(m_library.Context.SessionManager.IsUserLoggedIn);
        }

        [Fact]
        public void L2_CreateMatchWithSegments()
        {
            IPresenterItemMatch match = m_library.CreateVideoMatch("L2 match");
            IPresenterItemScene scene = match.SceneList[0];
            IPresenterItemSegment segment = m_library.Factory.CreateSegment(scene, 10000000, 50000000, "Goal");
            segment.AddKeyword(LocalLibraryFixture.Keyword("Team", "Red"));
            match.UpdateDB(PresenterItemPropertyEnum.All);

            Assert.True(match.Id > 0);
            Library.IDocument stored = TxManager.Instance.GetMatch(match.Id);
            Assert.Equal("L2 match", stored.Name);
            Assert.Equal(1, stored.Scenes.Count);
            Assert.Equal(60, (int)stored.Scenes[0].CueOut.TotalSeconds);
            Library.ISegment storedSegment = stored.Segments.Single();
            Assert.Equal("Goal", storedSegment.Name);
            Assert.Equal(50000000, storedSegment.CueOut.Ticks);
            Assert.Same(stored.Scenes[0], storedSegment.Scene);
            Assert.Equal("Red", storedSegment.Keywords.Single()[1]);
        }
    }
}
