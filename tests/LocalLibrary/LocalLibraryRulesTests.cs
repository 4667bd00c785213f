using System;
using System.IO;
using System.Linq;
using Renmevik.Library.Base;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Xunit;

namespace Renmevik.Tests.LocalLibrary
{
    /// <summary>
    /// Rules the local library jobs rest on: locks, search, loading state, failed loads, events
    /// nobody listens to, references, rights.
    /// </summary>
    [Collection("LocalLibrary")]
    public class LocalLibraryRulesTests
    {
        private readonly LocalLibraryFixture m_library;

        public LocalLibraryRulesTests(LocalLibraryFixture library)
        {
            m_library = library;
        }

        [Fact]
        public void DocumentLockIsExclusiveUntilReleased()
        {
            IPresenterItemMatch match = m_library.CreateVideoMatch("Locked");
            match.IsLocked = true;
            Assert.True(match.IsLocked);
            Assert.False(TxManager.Instance.LibrarySession.TryLockDocument(match.Id));
            match.IsLocked = false;
            Assert.True(TxManager.Instance.LibrarySession.TryLockDocument(match.Id));
            TxManager.Instance.LibrarySession.UnlockAllDocuments();
            Assert.True(TxManager.Instance.LibrarySession.TryLockDocument(match.Id));
            TxManager.Instance.LibrarySession.UnlockDocument(match.Id);
        }

        [Fact]
        public void SearchSortsPagesAndFiltersByCollection()
        {
            IPresenterItemCollection collection = m_library.Factory.CreateTempCollection(true, "Search");
            m_library.Context.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(collection, false);
            IPresenterItemMatch beta = m_library.CreateVideoMatch("Search beta", collection.Id);
            IPresenterItemMatch alpha = m_library.CreateVideoMatch("Search alpha", collection.Id);
            var byName = new SearchContext(new SortingContextFactory().CreateSortingContext(SortingContext.SortOrderEnum.ByName));
            var byAdd = new SearchContext(new SortingContextFactory().CreateSortingContext(SortingContext.SortOrderEnum.ByAddDateTime));

            Assert.Equal(new[] { alpha.Id, beta.Id }, TxManager.Instance.SearchMatches(null, byName, 0, -1, false, collection.Id).Select(m => m.Id));
            Assert.Equal(new[] { alpha.Id }, TxManager.Instance.SearchMatches(null, byAdd, 0, 0, false, collection.Id).Select(m => m.Id));
            Assert.Equal(new[] { beta.Id }, TxManager.Instance.SearchMatches(null, byAdd, 1, 1, false, collection.Id).Select(m => m.Id));
            Assert.DoesNotContain(TxManager.Instance.SearchMatches(null, byName, 0, -1, true, -1), m => m.Id == alpha.Id);
            Assert.Equal(collection.Id, TxManager.Instance.GetMatchExtendedInfoFromId(alpha.Id).CollectionId);
        }

        [Fact]
        public void LoadedMatchIsNotLoadedTwice()
        {
            IPresenterItemMatch match = m_library.CreateVideoMatch("Loaded once");
            for (int i = 0; i < 2; i++)
            {
                var retriever = new MatchDataRetriever(m_library.Context, match.ContentReference, null);
                Assert.Same(match, LocalLibraryFixture.Wait<IPresenterItemMatch>(answer =>
                {
                    retriever.Finished += (loaded, state) => answer(loaded);
                    retriever.RetrieveData();
                }));
            }
            Assert.Equal(PresenterItemStateEnum.Retrieved, match.State);
            Assert.Equal(1, match.SceneList.Count);
        }

        [Fact]
        public void FailedLoadStillTellsTheWaitingCache()
        {
            IPresenterItemMatch match = m_library.CreateVideoMatch("Unreadable");
            using (var connection = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + Path.Combine(m_library.Session.DocumentBasePath, "Library.db")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "UPDATE Documents SET Body = 'not xml' WHERE Id = @id";
                command.Parameters.AddWithValue("@id", match.Id);
                command.ExecuteNonQuery();
            }
            match.ResetMatch(false);

            IPresenterItemDocument loaded = LocalLibraryFixture.Wait<IPresenterItemDocument>(answer =>
            {
                m_library.Context.GlobalCacheManager.MatchLoaded += (document, state) => { if (state as string == "unreadable") answer(document); };
                m_library.Context.GlobalCacheManager.LoadMatch(match.ContentReference, "unreadable");
            });
            Assert.Same(match, loaded);
            Assert.False(loaded.IsRetrieved);
        }

        [Fact]
        public void LocalRetrieversAnswerWithoutListeners()
        {
            IPresenterItemSegmentListDataRetriever segments = m_library.Context.PresenterItemRetrieverFactory.CreatePresenterItemSegmentListDataRetriever();
            segments.RetrievePresenterItemSegmentList(null, null, null, 0, 10, null);
            segments.RetrievePresenterItemSegmentTotalCountAndList(null, null, null, 0, 10, null);
            IPresenterItemMatchListDataUpdater updater = m_library.Context.DataUpdaterFactory.CreatePresenterItemMatchListDataUpdater();
            updater.PromoteMatchesInCollection(null, null, true, null);
            Assert.Throws<NotSupportedException>(() => m_library.Context.PlaylistManager.LoadPlaylistContext());
        }

        [Fact]
        public void ReferencesNameTheDeepestIdSet()
        {
            var match = new DCPReference(-1, -1);
            Assert.Equal(-1, match.MatchId);
            Assert.False(match.IsMatch);
            match.MatchUuid = Guid.NewGuid();
            Assert.True(match.IsMatch);
            var scene = new DCPReference(match) { SceneId = long.MinValue };
            Assert.True(scene.IsScene);
            Assert.Equal(match, scene.MatchOf());
            Assert.True(new DCPReference(scene) { SegmentId = 3 }.IsSegment);
        }

        [Fact]
        public void LocalLibraryGrantsNoChannelRights()
        {
            var pool = (PIChannel)m_library.Context.GlobalCacheManager.PresenterDataGlobalCache.FindOrCreatePresenterItem(new DCPReference(-1));
            UserChannelRights rights = pool.UserChannelBond;
            Assert.False(rights.CanAdmin || rights.CanDefineKeyword || rights.CanDeleteMatch || rights.CanManageContent || rights.IsLoggedInMember);
            var local = (PICollection)m_library.Context.GlobalCacheManager.PresenterDataGlobalCache.FindOrCreatePresenterItem(new DCPReference(-1, -1));
            Assert.True(local.UserCollectionBond.CanEditMatch);
            Assert.False(local.UserCollectionBond.CanRemoveMatch || local.UserCollectionBond.CanDownload);
        }

        [Fact]
        public void SegmentDrawingIsStoredWithItsMatch()
        {
            IPresenterItemMatch match = m_library.CreateVideoMatch("Drawn");
            IPresenterItemSegment segment = m_library.Factory.CreateSegment(match.SceneList[0], 0, 10000000, "Drawn segment");
            var drawing = new Model.Drawing.Document { ViewBox = new Math.Rect2(0, 0, 640, 360) };
            drawing.AddChild(new Model.Drawing.Line(new Math.Vector2(1, 2), new Math.Vector2(30, 40.5)) { LineAttribute = new Model.Drawing.LineAttribute { StrokeThickness = 2 } });
            segment.DrawingDocument = drawing;
            match.UpdateDB(PresenterItemPropertyEnum.DrawingDocument);

            Library.IDocument stored = TxManager.Instance.GetMatch(match.Id);
            var wrapper = (Model.LibraryExtension.DrawingDocumentWrapper)stored.Segments.Single().Drawing.DrawingDocument.Document;
            Assert.Equal(Model.Drawing.XMLDumper.DumpToString(drawing, false, false), Model.Drawing.XMLDumper.DumpToString(wrapper.DrawingDocument, false, false));
        }
    }
}
