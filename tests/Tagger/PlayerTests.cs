using System;
using System.Collections.Generic;
using Renmevik.Component.Media;
using Renmevik.Model.Presenter;
using Renmevik.Tests.LocalLibrary;
using Renmevik.Tests.Media;
using Renmevik.ViewModel.Media;
using Renmevik.ViewModel.Presenter;
using Xunit;
using static Renmevik.Tests.Tagger.TaggerSupport;

namespace Renmevik.Tests.Tagger
{
    /// <summary>
    /// G2: a match of two scenes played by MatchPlayerViewModel over the media component's
    /// document player and the engine stand-in: sections end to end, sectors played through play
    /// ranges, several in a row, pauses on still shots and at the end, navigation.
    /// </summary>
    [Collection("LocalLibrary")]
    public class PlayerTests : IDisposable
    {
        private readonly IPresenterItemMatch m_match;
        private readonly IPresenterItemScene m_scene0;
        private readonly IPresenterItemScene m_scene1;
        private readonly IPresenterItemSegment m_event0;
        private readonly IPresenterItemSegment m_still0;
        private readonly IPresenterItemSegment m_event1;
        private MatchPlayerViewModel m_player;
        private readonly List<string> m_events = new List<string>();

        public PlayerTests(LocalLibraryFixture library)
        {
            m_match = CreateMatch(library, "Player", 2);
            m_scene0 = m_match.SceneList[0];
            m_scene1 = m_match.SceneList[1];
            m_event0 = AddSegment(library, m_scene0, 0.4, 0.8, "Pass");
            m_still0 = AddSegment(library, m_scene0, 1.2, 1.2, "Foul");
            m_event1 = AddSegment(library, m_scene1, 0.2, 0.6, "Goal");

            MediaFiles.OnUiThread(() =>
            {
                m_player = new MatchPlayerViewModel(Factory, new CompositionView(), null);
                m_player.CurrentSectorCueOutReached += () => m_events.Add("CurrentSectorCueOut:" + m_player.SpecialSector.Name);
                m_player.PlayToSectorReached += sector => m_events.Add("PlayToSector:" + sector.Name);
                m_player.LastSectionCueOutReached += () => m_events.Add("LastSectionCueOut");
                m_player.OpenDocument(m_match, m_match.ContentReference, PlayModeEnum.PLAY_ONE_SECTION);
            });
        }

        public void Dispose()
        {
            MediaFiles.OnUiThread(() => m_player.Dispose());
        }

        [Fact]
        public void G2_SectionsFollowEachOtherAndASectorPlaysItsRange()
        {
            MediaFiles.OnUiThread(() =>
            {
                Assert.Same(m_scene0, m_player.CurrentSection);
                Assert.Equal(MediaFiles.Seconds(2.0), m_player.VideoPlayerInterfaceProvider.SectionNavigation.GetSectionStart(m_scene1));

                m_player.GotoSector(m_event1, PlayModeEnum.PLAY_ONE_SECTOR_PLAY);
                Assert.Same(m_event1, m_player.SpecialSector);
                Assert.Same(m_scene1, m_player.CurrentSection);
                Assert.Equal(1, m_player.CurrentSectionIndex);
                Assert.InRange(m_player.VideoPosition, MediaFiles.Seconds(0.2), MediaFiles.Seconds(0.6));
                Assert.InRange(m_player.ComposerPosition, MediaFiles.Seconds(2.2), MediaFiles.Seconds(2.6));
                Assert.True(m_player.IsPlaying);

                long start, end;
                m_player.GetPlayRange(m_scene1, out start, out end);
                Assert.Equal(new[] { MediaFiles.Seconds(0.2), MediaFiles.Seconds(0.6) }, new[] { start, end });
            });

            WaitFor(() => m_events.Count > 0);
            MediaFiles.OnUiThread(() =>
            {
                Assert.Equal(new[] { "CurrentSectorCueOut:Goal" }, m_events);
                Assert.False(m_player.IsPlaying);
                Assert.Equal(MediaFiles.Seconds(0.6), m_player.VideoPosition);
                Assert.Same(m_event1, m_player.SpecialSector);
            });
        }

        [Fact]
        public void MultiPlayGoesOnFromEventToEventAcrossSections()
        {
            MediaFiles.OnUiThread(() =>
            {
                m_player.IsMultiPlay = true;
                m_player.GotoSector(m_event0, PlayModeEnum.PLAY_MULTIPLE);
            });

            WaitFor(() => m_events.Count > 0);
            MediaFiles.OnUiThread(() =>
            {
                Assert.Equal(new[] { "CurrentSectorCueOut:Goal" }, m_events);
                Assert.Same(m_event1, m_player.SpecialSector);
            });
        }

        [Fact]
        public void PlaybackPausesOnAStillShotAndAtTheEndOfTheLastSection()
        {
            MediaFiles.OnUiThread(() =>
            {
                m_player.PlaybackMode = PlaybackModeEnum.StopOnModelPosition;
                m_player.PauseOnLastSectionCueOutReached = true;
                m_player.TogglePlayPause();
            });

            WaitFor(() => m_events.Count > 0);
            MediaFiles.OnUiThread(() =>
            {
                Assert.Equal(new[] { "PlayToSector:Foul" }, m_events);
                Assert.Same(m_still0, m_player.SpecialSector);
                Assert.Equal(MediaFiles.Seconds(1.2), m_player.VideoPosition);
                Assert.False(m_player.IsPlaying);

                m_player.ClearSpecialSector();
                m_player.GotoSection(m_scene1, PlayModeEnum.PLAY_ONE_SECTION);
                Assert.Equal(0L, m_player.VideoPosition);
                m_player.SetVideoPosition(MediaFiles.Seconds(1.6), SetPositionPlayMode.Play);
            });

            WaitFor(() => m_events.Count > 1);
            MediaFiles.OnUiThread(() => Assert.Equal("LastSectionCueOut", m_events[1]));
        }

        [Fact]
        public void NavigationStepsThroughTheSectorsTheFiltersKeep()
        {
            MediaFiles.OnUiThread(() =>
            {
                List<string> visited = new List<string>();
                for (int i = 0; i < 3; i++)
                {
                    m_player.GotoNextSector();
                    visited.Add(m_player.SpecialSector.Name);
                }
                Assert.Equal(new[] { "Pass", "Foul", "Goal" }, visited);
                Assert.False(m_player.GotoNextSectorCommand.CanExecute(null));
                Assert.False(m_player.IsPlaying);

                m_player.GotoPrevSector();
                Assert.Same(m_still0, m_player.SpecialSector);

                PISegmentViewModel hidden = new PISegmentViewModel();
                hidden.InitAggregate(m_still0);
                hidden.IsExpanded = false;
                m_still0.Extension = hidden;
                m_player.GotoPrevSector();
                Assert.Same(m_event0, m_player.SpecialSector);
                m_player.GotoNextSector();
                Assert.Same(m_event1, m_player.SpecialSector);

                ISectionNavigation navigation = m_player.VideoPlayerInterfaceProvider.SectionNavigation;
                Assert.Null(navigation.GetNextSector(true, m_player));
                Assert.Same(m_event0, navigation.GetFirstSector(true, new NonZeroDurationSectorNavigationFilter(m_player)));
            });
        }
    }
}
