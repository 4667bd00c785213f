using System.Linq;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Tests.LocalLibrary;
using Renmevik.ViewModel.Presenter;
using Renmevik.ViewModel.Session;
using Renmevik.ViewModel.Tagger;
using Xunit;
using static Renmevik.Tests.Tagger.TaggerSupport;

namespace Renmevik.Tests.Tagger
{
    /// <summary>
    /// G4: the keyword and colour statistics of a match's segments and their filters (values of a
    /// category add up, categories narrow down), colour masks, the star, and the search.
    /// </summary>
    [Collection("LocalLibrary")]
    public class FilterStatsTests
    {
        private readonly IPresenterItemMatch m_match;
        private readonly IPresenterItemSegment m_annStarred;
        private readonly IPresenterItemSegment m_bob;
        private readonly IPresenterItemSegment m_annShot;
        private readonly IPresenterItemSegment m_plain;
        private readonly FilterStatsViewModel m_stats = new FilterStatsViewModel(null);

        public FilterStatsTests(LocalLibraryFixture library)
        {
            m_match = library.Factory.CreateSingleSceneDocument();
            IPresenterItemScene scene = m_match.SceneList[0];
            m_annStarred = Segment(library, scene, 1, "Kick", ColorTag.Orange, Keyword("Player", "Ann"), Keyword("Rating", "5"));
            m_bob = Segment(library, scene, 2, "Cross by Bob", ColorTag.Blue, Keyword("Player", "Bob"));
            m_annShot = Segment(library, scene, 3, "Shot", ColorTag.Orange, Keyword("Player", "Ann"), Keyword("Action", "Shot"));
            m_plain = Segment(library, scene, 4, "Throw-in", ColorTag.Green);
            m_stats.AddDocument(m_match);
        }

        private static IPresenterItemSegment Segment(LocalLibraryFixture library, IPresenterItemScene scene, double cueIn, string name, ColorTag color, params Keyword[] keywords)
        {
            IPresenterItemSegment segment = AddSegment(library, scene, cueIn, cueIn + 1, name);
            segment.Color = color;
            segment.Extension = new PISegmentViewModel();
            segment.Extension.InitAggregate(segment);
            foreach (Keyword keyword in keywords)
            {
                segment.AddKeyword(keyword);
            }
            return segment;
        }

        private static Keyword Keyword(params string[] terms)
        {
            return new Keyword(terms);
        }

        private static string Id(params string[] terms)
        {
            string id, categoryId, categoryName, value;
            KeywordStats.GetKeywordComponents(Keyword(terms), out id, out categoryId, out categoryName, out value);
            return id;
        }

        private bool IsShown(IPresenterItemSegment segment)
        {
            return ((IPresenterItemViewModel)segment.Extension).IsExpanded;
        }

        [Fact]
        public void G4_StatisticsCountTheSegmentsOfEachCategoryAndValue()
        {
            Assert.True(m_stats.IsReady);
            Assert.Equal(4, m_stats.SectorCount);
            Assert.Equal(new[] { "Action", "Player", "Rating" }, m_stats.Categories.Select(c => c.Name));
            IFilterStatsCategoryViewModel player = m_stats.Categories[1];
            Assert.Equal(3, player.Count);
            Assert.Equal(new[] { "Ann:2", "Bob:1" }, player.Values.Select(v => v.Name + ":" + v.Count));
            Assert.Equal(2, m_stats.FullStats.ColorTagMap[ColorTag.Orange]);
            Assert.Equal(FilterMask.Orange | FilterMask.Blue | FilterMask.Green, FilterStatsViewModel.GetColorMaskFromColorTagMap(m_stats.FullStats.ColorTagMap));
            Assert.True(m_stats.HasColorFiltering);

            m_bob.AddKeyword(Keyword("Action", "Shot"));
            m_stats.UpdateSector(m_bob);
            Assert.Equal(2, m_stats.ValueMap[Id("Action", "Shot")].Count);
            m_stats.RemoveSector(m_annShot);
            Assert.Equal(new[] { "Ann:1", "Bob:1" }, m_stats.Categories[1].Values.Select(v => v.Name + ":" + v.Count).OrderBy(v => v));
        }

        [Fact]
        public void ValuesOfOneCategoryAddUpAndCategoriesNarrowDown()
        {
            m_stats.AddFilter(Id("Player", "Ann"));
            Assert.Equal(2, m_stats.SectorCount);
            m_stats.AddFilter(Id("Player", "Bob"));
            Assert.Equal(3, m_stats.SectorCount);
            m_stats.AddFilter(Id("Action", "Shot"));
            Assert.Equal(1, m_stats.SectorCount);
            Assert.True(IsShown(m_annShot));
            Assert.False(IsShown(m_bob) || IsShown(m_annStarred) || IsShown(m_plain));
            Assert.Equal(3, m_stats.GetFilters().Count);
            Assert.True(m_stats.CanClearAllFilter);

            m_stats.RemoveAllFilters();
            Assert.Equal(4, m_stats.SectorCount);
            Assert.True(IsShown(m_plain));

            KeywordList filters = new KeywordList();
            filters.Add(Keyword("Player", "Bob"));
            m_stats.SetFilters(filters);
            Assert.Equal(1, m_stats.SectorCount);
            Assert.True(m_stats.ValueMap[Id("Player", "Bob")].IsChecked);
        }

        [Fact]
        public void ColourMasksTheStarAndTheSearchKeepTheirSegments()
        {
            m_stats.SetFilterMask(FilterMask.WithKeywords | FilterMask.WithoutKeywords | FilterMask.Orange);
            Assert.Equal(2, m_stats.SectorCount);
            m_stats.SetFilterMask(FilterMask.WithKeywords | FilterMask.WithoutKeywords | FilterMask.Orange | FilterMask.Starred);
            Assert.Equal(1, m_stats.SectorCount);
            Assert.True(IsShown(m_annStarred));

            m_stats.Search("BOB");
            Assert.Equal(1, m_stats.SectorCount);
            Assert.True(IsShown(m_bob));
            m_stats.Search("shot");
            Assert.Equal(1, m_stats.SectorCount);
            Assert.True(IsShown(m_annShot));

            m_stats.ClearSearch();
            Assert.Equal(4, m_stats.SectorCount);
            Assert.False(m_stats.CanClearAllFilter);
        }
    }
}
