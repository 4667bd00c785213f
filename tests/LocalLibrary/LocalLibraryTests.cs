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
            segment.UpdateDB(PresenterItemPropertyEnum.SegmentList, new LocalDocumentFastUpdateHintFactory().CreateSegmentAddedHint(segment));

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

        [Fact]
        public void L2_ScenesMovedOrInsertedInAMatchAreStoredInTheirPlace()
        {
            IPresenterItemMatch match = m_library.CreateVideoMatch("L2 moved scene");
            IPresenterItemScene first = match.SceneList[0];
            IPresenterItemScene second = m_library.Factory.CreateTempScene(true);
            match.AddScene(second);

            match.MoveChild(second, 0);
            IPresenterItemScene inserted = m_library.Factory.CreateTempScene(true);
            match.InsertChild(0, inserted);
            match.UpdateDB(PresenterItemPropertyEnum.All);

            Library.IDocument stored = TxManager.Instance.GetMatch(match.Id);
            Assert.Equal(new[] { inserted.Id, second.Id, first.Id }, stored.Scenes.Select(scene => scene.Id != 0 ? scene.Id : scene.ReferenceId));
        }

        [Fact]
        public void L3_ListSearchAndLoadMatches()
        {
            IPresenterItemMatch first = m_library.CreateVideoMatch("L3 first");
            IPresenterItemMatch last = m_library.CreateVideoMatch("L3 last");
            IPresenterItemMatchListDataRetriever retriever = m_library.Context.PresenterItemRetrieverFactory.CreatePresenterItemMatchListDataRetriever();

            IEnumerable<IPresenterItemMatch> listed = LocalLibraryFixture.Wait<IEnumerable<IPresenterItemMatch>>(answer =>
            {
                retriever.PresenterItemMatchListRetrieved += (list, token) => answer(list);
                retriever.RetrievePresenterItemMatchTotalCountAndList(m_library.Context.SessionManager, m_library.Context.LocationManager,
                    new SearchContext(new SortingContextFactory().CreateSortingContext(SortingContext.SortOrderEnum.ByName)), 0, -1, null, null);
            });
            Assert.Contains(first, listed);
            Assert.Contains(last, listed);

            object total = LocalLibraryFixture.Wait<object>(answer =>
            {
                IPresenterItemMatchListDataRetriever pages = m_library.Context.PresenterItemRetrieverFactory.CreatePresenterItemMatchListDataRetriever();
                pages.PresenterItemMatchTotalCountRetrieved += (count, token) => answer(count);
                pages.RetrievePresenterItemMatchTotalCountAndList(m_library.Context.SessionManager, m_library.Context.LocationManager,
                    new SearchContext(new SortingContextFactory().CreateSortingContext(SortingContext.SortOrderEnum.ByName)), 0, 0, null, null);
            });
            Assert.Equal((long)listed.Count(), total);

            IPresenterItemMatch mostRecent = LocalLibraryFixture.Wait<IPresenterItemMatch>(answer =>
            {
                retriever.PresenterItemMatchRetrieved += (match, token) => answer(match);
                retriever.RetrieveMostRecentPresenterItemMatch(m_library.Context.SessionManager, m_library.Context.LocationManager, null);
            });
            Assert.Same(last, mostRecent);

            var loader = new MatchDataRetriever(m_library.Context, last.ContentReference, null);
            IPresenterItemMatch loaded = LocalLibraryFixture.Wait<IPresenterItemMatch>(answer =>
            {
                loader.Finished += (match, state) => answer(match);
                loader.Error += (match, state, error) => answer(null);
                loader.RetrieveData();
            });
            Assert.Same(last, loaded);
            Assert.Equal(1, loaded.SceneList.Count);
        }

        [Fact]
        public void L4_Collections()
        {
            IPresenterDataGlobalCache cache = m_library.Context.GlobalCacheManager.PresenterDataGlobalCache;
            IPresenterItemCollection teamA = m_library.Factory.CreateTempCollection(true, "Team A");
            cache.AddPresenterItem(teamA, false);
            IPresenterItemCollection teamB = m_library.Factory.CreateTempCollection(true, "Team B");
            cache.AddPresenterItem(teamB, false);

            teamA.Name = "Team A1";
            IPresenterItemMatch match = m_library.CreateVideoMatch("L4 match", teamA.Id);
            Assert.Same(teamA, match.ParentCollection);
            Assert.Contains(match, teamA.MatchList);

            match.MoveToCollection(teamA.Id, teamB.Id, false);
            Assert.Same(teamB, match.ParentCollection);
            Assert.DoesNotContain(match, teamA.MatchList);
            Assert.Equal(new long[] { teamB.Id }, TxManager.Instance.GetCollectionIdMappingForDocument(match.Id).Keys);

            List<Library.CollectionInfo> collections = TxManager.Instance.GetAllCollection();
            Assert.Contains(collections, c => c.Id == teamA.Id && c.Name == "Team A1");

            teamB.DeleteCollection();
            Assert.DoesNotContain(TxManager.Instance.GetAllCollection(), c => c.Id == teamB.Id);
            Assert.Null(TxManager.Instance.GetMatch(match.Id));
            Assert.Equal(PresenterItemStateEnum.Deleted, match.State);
        }

        [Fact]
        public void L5_TaggingTemplates()
        {
            IPresenterItemTaggingTemplate template = m_library.Factory.CreateTempTaggingTemplate(true);
            template.Name = "L5 panel";
            template.TaggingPanel.AddButtonTemplate(new Model.Tagging.ButtonTemplate(Model.Tagging.SchemaRef.PlayerSchema) { Category = "Players" });
            m_library.Context.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(template, false);
            template.UpdateDB(PresenterItemPropertyEnum.TaggingPanel);
            Assert.True(template.Id > 0);
            IPresenterItemTaggingTemplate other = m_library.Factory.CreateTempTaggingTemplate(true);
            m_library.Context.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(other, false);
            other.UpdateDB(PresenterItemPropertyEnum.TaggingPanel);

            IPresenterItemTaggingTemplateListDataRetriever retriever = m_library.Context.PresenterItemRetrieverFactory.CreatePresenterItemTaggingTemplateListDataRetriever();
            IEnumerable<IPresenterItemTaggingTemplate> listed = LocalLibraryFixture.Wait<IEnumerable<IPresenterItemTaggingTemplate>>(answer =>
            {
                retriever.PresenterItemTaggingTemplateListRetrieved += (list, token) => answer(list);
                retriever.RetrievePresenterItemTaggingTemplateTotalCountAndList(m_library.Context.SessionManager, -1,
                    new SearchContext(new SortingContextFactory().DefaultMatchSorting), 0, -1, TaggingTemplateKindEnum.XMLKind, null);
            });
            Assert.Contains(template, listed);
            object total = LocalLibraryFixture.Wait<object>(answer =>
            {
                IPresenterItemTaggingTemplateListDataRetriever pages = m_library.Context.PresenterItemRetrieverFactory.CreatePresenterItemTaggingTemplateListDataRetriever();
                pages.PresenterItemTaggingTemplateTotalCountRetrieved += (count, token) => answer(count);
                pages.RetrievePresenterItemTaggingTemplateTotalCountAndList(m_library.Context.SessionManager, -1,
                    new SearchContext(new SortingContextFactory().DefaultMatchSorting), 0, 0, TaggingTemplateKindEnum.XMLKind, null);
            });
            Assert.Equal((long)listed.Count(), total);

            Library.ITaggingTemplate stored = TxManager.Instance.LibrarySession.GetTaggingTemplate(template.ContentReference, null);
            Assert.Equal("L5 panel", stored.Name);
            var panel = (TaggingPanelWrapper)stored.TaggingPanel;
            Assert.Equal("Players", panel.TaggingPanel.ButtonTemplates.Single().Category);
        }

        [Fact]
        public void L6_ExportAndOpenMatchFile()
        {
            IPresenterItemMatch match = m_library.CreateVideoMatch("L6 match");
            m_library.Factory.CreateSegment(match.SceneList[0], 0, 20000000, "Kick-off");
            string file = Path.Combine(m_library.Folder, "L6 export.dfp");
            m_library.Factory.SaveMatch(match, file);

            IPresenterItemMatch opened = m_library.Factory.LoadMatch(file, false);
            Assert.NotSame(match, opened);
            Assert.Equal("L6 match", opened.Name);
            Assert.Equal("Kick-off", opened.SceneList[0].SegmentList.Single().Name);
            Assert.Same(opened, m_library.Factory.LoadMatch(file, false));

            // The file-only session reads and writes the same files.
            var sollenia = new Model.LocalSession.LibraryCoreSolleniaSession { DocumentBasePath = m_library.Folder, MediaBasePath = m_library.Folder };
            Library.IDocument document = sollenia.GetMatch(0, file);
            Assert.Equal("Kick-off", document.Segments.Single().Name);
            document.Name = "L6 renamed";
            string copy = Path.Combine(m_library.Folder, "L6 copy.dfp");
            sollenia.Commit(document, copy);
            Assert.Equal("L6 renamed", sollenia.GetMatch(0, copy).Name);
        }

        private class SpeedSource : Model.Data.IDataSource
        {
            public Model.Data.DataSourceInfo DataSourceInfo { get; } = new Model.Data.DataSourceInfo { Tag = "Speed" };

            public void WriteData(Common.CsvWriter writer)
            {
                writer.WriteRow("time", "speed");
                writer.WriteRow("0", "12.5");
            }
        }

        [Fact]
        public void L7_SceneAttachments()
        {
            IPresenterItemMatch match = m_library.CreateVideoMatch("L7 match");
            var scene = (PIScene)match.SceneList[0];
            string image = Path.Combine(match.MediaRootDir, "logo.png");
            File.WriteAllBytes(image, new byte[] { 137, 80, 78, 71 });
            scene.ImageResourceManager.AddImageResource(new Model.LibraryExtension.ImageResource("logo", image));
            scene.SceneDataSourceManager.AddDataSource(new SpeedSource());
            match.UpdateDB(PresenterItemPropertyEnum.All);
            match.Description = "written twice";
            match.UpdateDB(PresenterItemPropertyEnum.All);

            string csv = Path.Combine(match.MediaRootDir, "Speed_scene" + scene.ReferenceId + ".csv");
            Assert.Equal(new[] { "time,speed", "0,12.5" }, File.ReadAllLines(csv));
            Assert.Single(match.AttachedFileList, file => file.OriginalFilename == Path.GetFileName(csv));

            Library.IDocument stored = TxManager.Instance.GetMatch(match.Id);
            List<Library.IDeviceTrack> tracks = stored.Scenes[0].DeviceTracks.ToList();
            var imageTrack = (Model.LibraryExtension.ImageResourceWrapper)tracks.Single(t => t.Extension is Model.LibraryExtension.ImageResourceWrapper).Extension;
            Assert.Equal("logo", imageTrack.ImageResource.Id);
            Assert.Equal(image, imageTrack.ImageResource.ImagePath);
            Assert.Equal("Speed", ((Model.LibraryExtension.DataSourceWrapper)tracks.Single(t => t.Extension is Model.LibraryExtension.DataSourceWrapper).Extension).Tag);
        }

        [Fact]
        public void L8_RepairLibrary()
        {
            IPresenterItemMatch corrupt = m_library.CreateVideoMatch("L8 corrupt");
            using (var connection = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + Path.Combine(m_library.Session.DocumentBasePath, "Library.db")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "UPDATE Documents SET Body = '<dd><n>broken' WHERE Id = @id";
                command.Parameters.AddWithValue("@id", corrupt.Id);
                command.ExecuteNonQuery();
            }
            string orphan = Path.Combine(m_library.Session.MediaBasePath, Guid.NewGuid().ToString());
            Directory.CreateDirectory(orphan);
            File.WriteAllBytes(Path.Combine(orphan, "lost.mp4"), new byte[] { 0, 0, 0, 24 });
            var thumbnails = new List<IPresenterItemScene>();

            new LibraryCleaner(m_library.Context.GlobalCacheManager,
                path => new MediaProperties { Width = 320, Height = 240, Duration = 50000000 },
                scene => { thumbnails.Add(scene); return true; }).RecoverCorruptMatches();

            Assert.DoesNotContain(TxManager.Instance.GetAllDocumentsForAllAccounts(), m => m.Id == corrupt.Id);
            Assert.False(Directory.Exists(orphan));
            // The corrupt match's video is recovered too, as a match of its own.
            Assert.Contains(thumbnails, scene => File.Exists(Path.Combine(scene.ParentMatch.MediaRootDir, "L8 corrupt.mp4")));
            IPresenterItemMatch recovered = thumbnails.Select(scene => scene.ParentMatch).Single(m => File.Exists(Path.Combine(m.MediaRootDir, "lost.mp4")));
            Assert.True(recovered.Id > 0);
            Library.IDocument stored = TxManager.Instance.GetMatch(recovered.Id);
            Assert.True(stored.MediaAreLocal);
            Assert.Equal(5, (int)stored.Scenes.Single().CueOut.TotalSeconds);
        }

        [Fact]
        public void L8_RepairKeepsTheVideosItDoesNotRecover()
        {
            string orphan = Path.Combine(m_library.Session.MediaBasePath, Guid.NewGuid().ToString());
            Directory.CreateDirectory(orphan);
            File.WriteAllBytes(Path.Combine(orphan, "first.mp4"), new byte[] { 0, 0, 0, 24 });
            File.WriteAllBytes(Path.Combine(orphan, "second.mp4"), new byte[] { 0, 0, 0, 24 });

            new LibraryCleaner(m_library.Context.GlobalCacheManager,
                path => new MediaProperties { Width = 320, Height = 240, Duration = 50000000 },
                scene => true).RecoverCorruptMatches();

            // One video makes a match; the other stays where it was.
            Assert.Single(Directory.GetFiles(orphan));
        }

        [Fact]
        public void L5_CopyOfAProPanelKeepsItsContent()
        {
            var factory = new TaggingPanelWrapperFactory();
            var panel = (TaggingPanelProWrapper)factory.CreateTaggingPanel(TaggingTemplateKindEnum.PPROPanel);
            panel.SerializedPanel = "<panel>pro</panel>";
            var copy = (TaggingPanelProWrapper)factory.CreateTaggingPanel(TaggingTemplateKindEnum.PPROPanel);

            panel.DeepCopyTo(copy);

            Assert.Equal("<panel>pro</panel>", copy.SerializedPanel);
        }

        [Fact]
        public void L9_MediaPathsAndLocalSignIn()
        {
            Model.Session.IMediaManager media = m_library.Context.MediaManager;
            string root = m_library.Session.MediaBasePath;
            string clip = Path.Combine(root, "folder", "clip.mp4");
            Assert.Equal(Path.Combine("folder", "clip.mp4"), media.GetRelativePath(clip));
            Assert.Equal(clip, media.GetFullPath(Path.Combine("folder", "clip.mp4")));
            Assert.Equal(root + "2/clip.mp4", media.GetRelativePath(root + "2/clip.mp4"));
            Assert.Equal("http://host/clip.mp4", media.GetFullPath("http://host/clip.mp4"));
            Assert.Null(media.GetFullPath(clip));
            string spaced = Path.Combine(root, "sub folder", "clip 1.mp4");
            Assert.Equal(spaced, media.GetAbsoluteUri(media.GetRelativeUri(new Uri(spaced))).LocalPath);
            Assert.Equal(Path.Combine(m_library.Session.DocumentBasePath, "a.dfp"), media.GetFullDocumentPath("a.dfp"));
            Assert.Equal("a_b_c.mp4", media.GetSafeFileName("a/b#c.mp4"));

            Model.Session.ISessionManager session = m_library.Context.SessionManager;
            session.Login("user", "password");
            Assert.True(session.IsUserLoggedIn);
            Assert.Throws<NotSupportedException>(() => session.RefreshToken());
            Assert.True(session.IsUserLoggedIn);
        }
    }
}
