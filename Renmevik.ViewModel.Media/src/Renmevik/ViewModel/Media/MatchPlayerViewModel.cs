using System;
using System.Windows.Input;
using Renmevik.Component.Media;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Presenter;

namespace Renmevik.ViewModel.Media
{
    /// <summary>
    /// Plays a match, a playlist or a composition over a document player of the media component
    /// (IVideoComponentFactory.CreateVideoDocumentPlayer). It keeps the selected ("special")
    /// sector, plays sectors through play ranges (one, or several in a row when multi-play is on),
    /// pauses on still shots in StopOnModelPosition mode and at the end of the last section, and
    /// reports the player's failures. Call it on the UI thread (ExtendedDispatcher), as the player.
    /// </summary>
    public class MatchPlayerViewModel : DisposableViewModelBase, IMatchPlayerViewModel
    {
        #region Fields

        private IVideoPlayerInterfaceProvider m_videoPlayerInterfaceProvider;
        private readonly ICompositionView m_compositionView;

        private IPresenterItemSector m_specialSector;
        private IPresenterItemSector m_singleSector;
        /// <summary>
        /// The sector whose play range plays: its end is the end of the range.
        /// </summary>
        private IPresenterItemSector m_playToSector;

        private int m_currentSectionIndex = -1;
        private long m_lastComposerPosition;
        private bool m_isDocumentLoaded;

        private double m_playbackRate = 1.0;
        private PlaybackModeEnum m_playbackMode = PlaybackModeEnum.PlayOnly;
        private bool m_isMultiPlay;

        private readonly PlayerCommand m_gotoNextSectorCommand;
        private readonly PlayerCommand m_gotoPrevSectorCommand;
        private readonly PlayerCommand m_togglePlayPauseCommand;

        #endregion

        public MatchPlayerViewModel(IVideoComponentFactory videoComponentFactory, ICompositionView compositionView, IPlaybackSettings playbackSettings)
        {
            m_compositionView = compositionView;
            m_videoPlayerInterfaceProvider = videoComponentFactory.CreateVideoDocumentPlayer(compositionView);

            IsResetPlayRangeOnPlayEnabled = true;
            IsSectorMultiPlayEnabled = true;

            m_gotoNextSectorCommand = new PlayerCommand(GotoNextSector, () => NextSector() != null);
            m_gotoPrevSectorCommand = new PlayerCommand(GotoPrevSector, () => PrevSector() != null);
            m_togglePlayPauseCommand = new PlayerCommand(TogglePlayPause, () => CanTogglePlayPause);

            IVideoPlayerEvents events = m_videoPlayerInterfaceProvider.VideoPlayerEvents;
            events.VideoPositionChanged += Player_VideoPositionChanged;
            events.TransportStateChanged += Player_TransportStateChanged;
            events.PlayToVideoPositionReached += Player_PlayToVideoPositionReached;
            events.SectionCueOutReached += Player_SectionCueOutReached;
            events.MediaOpened += Player_MediaOpened;
            events.MediaFailed += Player_MediaFailed;
        }

        protected override void DisposeDerived()
        {
            if (m_videoPlayerInterfaceProvider != null)
            {
                IVideoPlayerEvents events = m_videoPlayerInterfaceProvider.VideoPlayerEvents;
                events.VideoPositionChanged -= Player_VideoPositionChanged;
                events.TransportStateChanged -= Player_TransportStateChanged;
                events.PlayToVideoPositionReached -= Player_PlayToVideoPositionReached;
                events.SectionCueOutReached -= Player_SectionCueOutReached;
                events.MediaOpened -= Player_MediaOpened;
                events.MediaFailed -= Player_MediaFailed;

                m_videoPlayerInterfaceProvider.VideoPlayer.CloseDocument();
                m_videoPlayerInterfaceProvider.Dispose();
                m_videoPlayerInterfaceProvider = null;
            }
        }

        #region Events

        public event VideoPlayerErrorHandler ErrorOccurred;
        public event CueOutReachedHandler LastSectionCueOutReached;
        public event CueOutReachedHandler CurrentSectorCueOutReached;
        public event PlayToSectorReachedHandler PlayToSectorReached;

        #endregion

        #region Player and document

        public IVideoPlayerInterfaceProvider VideoPlayerInterfaceProvider
        {
            get { return m_videoPlayerInterfaceProvider; }
        }

        public IViewBoxManager ViewBoxManager
        {
            get { return m_compositionView != null ? m_compositionView.ViewBoxManager : null; }
        }

        public IPresenterItemDocument Document
        {
            get { return m_videoPlayerInterfaceProvider.VideoPlayer.Document; }
        }

        public bool IsDocumentLoaded
        {
            get { return m_isDocumentLoaded; }
        }

        public bool IsReady
        {
            get { return Transport.IsReady; }
        }

        /// <summary>
        /// True while a document is open and its media are not ready yet.
        /// </summary>
        public bool IsBusy
        {
            get { return Document != null && !Transport.IsReady; }
        }

        public bool IsPlaying
        {
            get { return Transport.TransportState == TransportState.Playing; }
        }

        /// <summary>
        /// True while the video moves.
        /// </summary>
        public bool IsJogging
        {
            get { return IsPlaying; }
        }

        public bool CanTogglePlayPause
        {
            get { return Document != null && Transport.IsReady; }
        }

        /// <summary>
        /// The player is this player's until another one is connected to the shared player.
        /// </summary>
        public void Activate(bool activate)
        {
            if (activate)
            {
                m_videoPlayerInterfaceProvider.VideoPlayer.Connect();
            }
            else
            {
                m_videoPlayerInterfaceProvider.VideoPlayer.Disconnect();
            }
        }

        /// <summary>
        /// Opens a document and goes to the sector or section its reference names (else to its
        /// first section) in the given play mode.
        /// </summary>
        public void OpenDocument(IPresenterItemDocument document, DCPReference initContentReference, PlayModeEnum playMode)
        {
            if (Document != null)
            {
                CloseDocument();
            }

            m_videoPlayerInterfaceProvider.VideoPlayer.OpenDocument(document);
            m_isDocumentLoaded = true;
            m_currentSectionIndex = -1;
            m_lastComposerPosition = Transport.ComposerPosition;

            RaisePropertyChanged("Document");
            RaisePropertyChanged("IsDocumentLoaded");
            RaisePropertyChanged("IsReady");
            RaisePropertyChanged("IsBusy");

            if (playMode != PlayModeEnum.Idle && document.SectionList.Count > 0)
            {
                IPresenterItem initItem = PIHelper.FindPresenterItem(initContentReference, document);
                if (initItem is IPresenterItemSector)
                {
                    GotoSector((IPresenterItemSector)initItem, playMode);
                }
                else
                {
                    GotoSection(initItem as IPresenterItemSection ?? document.SectionList[0], playMode);
                }
            }
            UpdateCurrentSection();
            RaiseCanExecuteChanged();
        }

        public void CloseDocument()
        {
            if (Document == null)
            {
                return;
            }

            if (IsPlaying)
            {
                Transport.Pause();
            }
            m_singleSector = null;
            ClearSpecialSector();
            m_videoPlayerInterfaceProvider.VideoPlayer.CloseDocument();
            m_isDocumentLoaded = false;
            m_currentSectionIndex = -1;

            RaisePropertyChanged("Document");
            RaisePropertyChanged("IsDocumentLoaded");
            RaisePropertyChanged("SingleSector");
            RaisePropertyChanged("CurrentSection");
            RaiseCanExecuteChanged();
        }

        #endregion

        #region Sections and positions

        public IPresenterItemSection CurrentSection
        {
            get { return Navigation != null ? Navigation.GetCurrentSection() : null; }
        }

        public int CurrentSectionIndex
        {
            get { return Navigation != null ? Navigation.GetCurrentSectionIndex() : -1; }
        }

        public long SectionDuration
        {
            get
            {
                IPresenterItemSection section = CurrentSection;
                return section != null ? section.Duration : 0;
            }
        }

        public bool CanGotoNextSection
        {
            get { return Navigation != null && Navigation.GetCurrentSectionIndex() + 1 < Navigation.GetSectionCount(); }
        }

        public long ComposerPosition
        {
            get { return Transport.ComposerPosition; }
        }

        public long ComposerFieldPosition
        {
            get { return Transport.RoundVideoPosition(Transport.ComposerPosition, VideoPositionRoundingMode.GotoFrameFloor); }
        }

        /// <summary>
        /// The position in the current section.
        /// </summary>
        public long VideoPosition
        {
            get { return ComposerPosition - CurrentSectionStart; }
        }

        public long VideoFieldPosition
        {
            get { return ComposerFieldPosition - CurrentSectionStart; }
        }

        /// <summary>
        /// How far behind the end of a growing (live) video a jump to it lands.
        /// </summary>
        public long LiveOffset { get; set; }

        /// <summary>
        /// The width over the height of the picture shown.
        /// </summary>
        public double VideoAspectRatio
        {
            get
            {
                IViewBoxManager viewBoxManager = ViewBoxManager;
                if (viewBoxManager != null && viewBoxManager.OriginalViewBox.IsValid && viewBoxManager.OriginalViewBox.Height > 0)
                {
                    return viewBoxManager.OriginalViewBox.Width / viewBoxManager.OriginalViewBox.Height;
                }
                return 1.0;
            }
        }

        public double PlaybackRate
        {
            get { return m_playbackRate; }
            set
            {
                m_playbackRate = value;
                RaisePropertyChanged("PlaybackRate");
            }
        }

        public PlaybackModeEnum PlaybackMode
        {
            get { return m_playbackMode; }
            set
            {
                m_playbackMode = value;
                RaisePropertyChanged("PlaybackMode");
            }
        }

        public void GotoSection(IPresenterItemSection section, PlayModeEnum playMode)
        {
            if (Navigation == null || section == null)
            {
                return;
            }

            m_playToSector = null;
            if (IsResetPlayRangeOnPlayEnabled)
            {
                Transport.SetPlayRange(long.MinValue, long.MaxValue);
            }
            Transport.SetVideoPosition(Navigation.GetSectionStart(section), PlayModeToSetPositionPlayMode(playMode), PositioningMode.Relative, VideoPositionRoundingMode.GotoFrameFloor);
            UpdateCurrentSection();
        }

        public void JumpInCurrentSection(long videoPosition, long offset, PlayModeEnum playMode)
        {
            long position = System.Math.Max(0L, System.Math.Min(videoPosition, SectionDuration) - offset);
            SetVideoPosition(position, PlayModeToSetPositionPlayMode(playMode));
        }

        public void SetVideoPosition(long videoPosition, SetPositionPlayMode playMode)
        {
            SetVideoPosition(videoPosition, playMode, PositioningMode.Relative);
        }

        /// <summary>
        /// Goes to a position of the current section. Going out of the selected sector deselects it
        /// unless it is kept while jogging.
        /// </summary>
        public void SetVideoPosition(long videoPosition, SetPositionPlayMode playMode, PositioningMode positioningMode)
        {
            if (Document == null)
            {
                return;
            }

            if (m_specialSector != null && !KeepSpecialSectorWhenJogging && !IsInSector(m_specialSector, videoPosition))
            {
                ClearSpecialSector();
            }
            Transport.SetVideoPosition(CurrentSectionStart + videoPosition, playMode, positioningMode, VideoPositionRoundingMode.GotoFrameFloor);
            UpdateCurrentSection();
        }

        public void SetPlayRange(IPresenterItemSection section, long start, long end)
        {
            m_videoPlayerInterfaceProvider.SectionPlayRange.SetPlayRange(section, start, end);
        }

        public void GetPlayRange(IPresenterItemSection section, out long start, out long end)
        {
            m_videoPlayerInterfaceProvider.SectionPlayRange.GetPlayRange(section, out start, out end);
        }

        #endregion

        #region Sectors

        public IPresenterItemSector SpecialSector
        {
            get { return m_specialSector; }
        }

        /// <summary>
        /// The sector a playlist shows alone.
        /// </summary>
        public IPresenterItemSector SingleSector
        {
            get { return m_singleSector; }
        }

        public bool IsMultiPlay
        {
            get { return m_isMultiPlay; }
            set
            {
                m_isMultiPlay = value;
                RaisePropertyChanged("IsMultiPlay");
            }
        }

        public bool IsSectorMultiPlayEnabled { get; set; }

        public bool KeepSpecialSector { get; set; }

        public bool KeepSpecialSectorWhenJogging { get; set; }

        public bool KeepSpecialSectorWhenAddingSector { get; set; }

        public bool PauseOnLastSectionCueOutReached { get; set; }

        /// <summary>
        /// Whether going to a section or playing drops the play range of a sector played before.
        /// </summary>
        public bool IsResetPlayRangeOnPlayEnabled { get; set; }

        public bool MustConstrainVideoPositionToPlayRangeOnPlay { get; set; }

        public bool MustConstrainSingleSectorNavigationToSingleSection { get; set; }

        public bool MustShowTemporarySectorDrawingOnPlaySector { get; set; }

        /// <summary>
        /// Selects a sector and goes to its cue-in: the play modes that play play its range (a
        /// still shot is reached at once), the others pause there.
        /// </summary>
        public void GotoSector(IPresenterItemSector sector, PlayModeEnum playMode)
        {
            if (Navigation == null || sector == null || sector.ParentSection == null)
            {
                return;
            }

            IPresenterItemSection section = sector.ParentSection;
            long sectionStart = Navigation.GetSectionStart(section);
            SetSpecialSector(sector);

            bool plays = IsSectorPlayMode(playMode) || (playMode == PlayModeEnum.PLAY_ONE_SECTOR_CONTINUE && IsPlaying);
            if (plays && sector.IsDurationNotZero)
            {
                m_playToSector = sector;
                Transport.SetPlayRange(sectionStart + sector.CueIn, sectionStart + sector.CueOut);
                Transport.SetVideoPosition(sectionStart + sector.CueIn, SetPositionPlayMode.Play, PositioningMode.Relative, VideoPositionRoundingMode.GotoFrameFloor);
            }
            else
            {
                m_playToSector = null;
                if (IsResetPlayRangeOnPlayEnabled)
                {
                    Transport.SetPlayRange(long.MinValue, long.MaxValue);
                }
                Transport.SetVideoPosition(sectionStart + sector.CueIn, SetPositionPlayMode.Pause, PositioningMode.Relative, VideoPositionRoundingMode.GotoFrameFloor);
                if (plays && PlayToSectorReached != null)
                {
                    PlayToSectorReached(sector);
                }
            }
            m_lastComposerPosition = Transport.ComposerPosition;
            UpdateCurrentSection();
            RaiseCanExecuteChanged();
        }

        public void SetSingleSector(IPresenterItemSector sector, PlayModeEnum playMode)
        {
            m_singleSector = sector;
            RaisePropertyChanged("SingleSector");
            GotoSector(sector, playMode);
        }

        public void GotoNextSector()
        {
            GotoSector(NextSector(), PlayModeEnum.PLAY_ONE_SECTOR_PAUSE);
        }

        public void GotoPrevSector()
        {
            GotoSector(PrevSector(), PlayModeEnum.PLAY_ONE_SECTOR_PAUSE);
        }

        public void ClearSpecialSector()
        {
            m_playToSector = null;
            SetSpecialSector(null);
        }

        /// <summary>
        /// Navigation stops at the sectors that the navigator's filters keep.
        /// </summary>
        public bool IsNavigable(IPresenterItemSector sector)
        {
            IPresenterItemViewModel viewModel = sector.Extension as IPresenterItemViewModel;
            return viewModel == null || viewModel.IsExpanded;
        }

        private IPresenterItemSector NextSector()
        {
            return Navigation != null ? Navigation.GetNextSector(!MustConstrainSingleSectorNavigationToSingleSection || m_singleSector == null, this) : null;
        }

        private IPresenterItemSector PrevSector()
        {
            return Navigation != null ? Navigation.GetPrevSector(!MustConstrainSingleSectorNavigationToSingleSection || m_singleSector == null, this) : null;
        }

        private void SetSpecialSector(IPresenterItemSector sector)
        {
            if (sector == m_specialSector)
            {
                return;
            }
            m_specialSector = sector;
            RaisePropertyChanged("SpecialSector");
        }

        private bool IsInSector(IPresenterItemSector sector, long videoPosition)
        {
            if (sector.ParentSection != CurrentSection)
            {
                return false;
            }
            long cueIn = Transport.RoundVideoPosition(sector.CueIn, VideoPositionRoundingMode.GotoFrameFloor);
            return sector.IsDurationNotZero ? videoPosition >= cueIn && videoPosition <= sector.CueOut : videoPosition == cueIn;
        }

        private static bool IsSectorPlayMode(PlayModeEnum playMode)
        {
            return playMode == PlayModeEnum.PLAY_ONE_SECTOR_PLAY || playMode == PlayModeEnum.PLAY_MULTIPLE
                || playMode == PlayModeEnum.JumpAndPlayOnce || playMode == PlayModeEnum.ResetAndPlayOnce;
        }

        private SetPositionPlayMode PlayModeToSetPositionPlayMode(PlayModeEnum playMode)
        {
            if (IsSectorPlayMode(playMode))
            {
                return SetPositionPlayMode.Play;
            }
            return playMode == PlayModeEnum.PLAY_ONE_SECTOR_CONTINUE ? SetPositionPlayMode.NoChange : SetPositionPlayMode.Pause;
        }

        #endregion

        #region Transport

        public void TogglePlayPause()
        {
            if (IsPlaying)
            {
                Pause();
                return;
            }
            if (!CanTogglePlayPause)
            {
                return;
            }

            if (m_playToSector == null && IsResetPlayRangeOnPlayEnabled && !MustConstrainVideoPositionToPlayRangeOnPlay)
            {
                Transport.SetPlayRange(long.MinValue, long.MaxValue);
            }
            Transport.Play();
        }

        public void Pause()
        {
            Transport.Pause();
        }

        public void Stop()
        {
            Transport.Stop();
            UpdateCurrentSection();
        }

        public ICommand GotoNextSectorCommand
        {
            get { return m_gotoNextSectorCommand; }
        }

        public ICommand GotoPrevSectorCommand
        {
            get { return m_gotoPrevSectorCommand; }
        }

        public ICommand TogglePlayPauseCommand
        {
            get { return m_togglePlayPauseCommand; }
        }

        #endregion

        #region Player events

        private void Player_VideoPositionChanged(object sender, VideoEventArgs e)
        {
            long position = Transport.ComposerPosition;
            if (IsPlaying)
            {
                if (PlaybackMode == PlaybackModeEnum.StopOnModelPosition && m_playToSector == null && PauseOnStillShot(m_lastComposerPosition, position))
                {
                    return;
                }
                if (m_specialSector != null && m_specialSector != m_playToSector && !KeepSpecialSector
                    && !IsInSector(m_specialSector, position - CurrentSectionStart))
                {
                    ClearSpecialSector();
                }
            }
            m_lastComposerPosition = position;

            UpdateCurrentSection();
            RaisePropertyChanged("VideoPosition");
            RaisePropertyChanged("ComposerPosition");
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Pauses on the first still shot passed since the last position, selects it and reports
        /// it reached.
        /// </summary>
        private bool PauseOnStillShot(long from, long to)
        {
            IPresenterItemSection section = CurrentSection;
            if (section == null || to <= from)
            {
                return false;
            }
            long sectionStart = Navigation.GetSectionStart(section);
            foreach (IPresenterItemSector sector in section.SectorList)
            {
                long cueIn = sectionStart + sector.CueIn;
                if (!sector.IsDurationNotZero && cueIn > from && cueIn <= to && IsNavigable(sector))
                {
                    Transport.SetVideoPosition(cueIn, SetPositionPlayMode.Pause, PositioningMode.Relative, VideoPositionRoundingMode.GotoFrameFloor);
                    m_lastComposerPosition = Transport.ComposerPosition;
                    SetSpecialSector(sector);
                    if (PlayToSectorReached != null)
                    {
                        PlayToSectorReached(sector);
                    }
                    return true;
                }
            }
            return false;
        }

        private void Player_TransportStateChanged(object sender, VideoEventArgs e)
        {
            RaisePropertyChanged("IsPlaying");
            RaisePropertyChanged("IsJogging");
            RaisePropertyChanged("CanTogglePlayPause");
            m_togglePlayPauseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The end of a played sector: multi-play goes on with the next event (a sector with a
        /// duration), else the player stays paused there.
        /// </summary>
        private void Player_PlayToVideoPositionReached(object sender, VideoEventArgs e)
        {
            if (m_playToSector == null)
            {
                return;
            }

            if (IsMultiPlay && IsSectorMultiPlayEnabled)
            {
                IPresenterItemSector next = Navigation.GetNextSector(true, new NonZeroDurationSectorNavigationFilter(this));
                if (next != null)
                {
                    GotoSector(next, PlayModeEnum.PLAY_MULTIPLE);
                    return;
                }
            }

            if (CurrentSectorCueOutReached != null)
            {
                CurrentSectorCueOutReached();
            }
        }

        private void Player_SectionCueOutReached(object sender, VideoEventArgs e)
        {
            if (Navigation == null || Navigation.GetCurrentSectionIndex() + 1 < Navigation.GetSectionCount())
            {
                return;
            }
            if (PauseOnLastSectionCueOutReached && IsPlaying)
            {
                Transport.Pause();
            }
            if (LastSectionCueOutReached != null)
            {
                LastSectionCueOutReached();
            }
        }

        private void Player_MediaOpened(object sender, VideoEventArgs e)
        {
            RaisePropertyChanged("IsReady");
            RaisePropertyChanged("IsBusy");
            RaisePropertyChanged("CanTogglePlayPause");
            m_togglePlayPauseCommand.RaiseCanExecuteChanged();
        }

        private void Player_MediaFailed(object sender, VideoExceptionEventArgs e)
        {
            if (ErrorOccurred != null)
            {
                ErrorOccurred(this, e);
            }
        }

        #endregion

        #region Helpers

        private IVideoPlayerTransportBasic Transport
        {
            get { return m_videoPlayerInterfaceProvider.VideoPlayerTransportBasic; }
        }

        private ISectionNavigation Navigation
        {
            get { return m_videoPlayerInterfaceProvider.SectionNavigation; }
        }

        private long CurrentSectionStart
        {
            get
            {
                IPresenterItemSection section = CurrentSection;
                return section != null ? Navigation.GetSectionStart(section) : 0;
            }
        }

        private void UpdateCurrentSection()
        {
            int index = CurrentSectionIndex;
            if (index != m_currentSectionIndex)
            {
                m_currentSectionIndex = index;
                RaisePropertyChanged("CurrentSection");
                RaisePropertyChanged("SectionDuration");
            }
        }

        private void RaiseCanExecuteChanged()
        {
            m_gotoNextSectorCommand.RaiseCanExecuteChanged();
            m_gotoPrevSectorCommand.RaiseCanExecuteChanged();
            m_togglePlayPauseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A command of the player that runs one of its methods.
        /// </summary>
        private class PlayerCommand : ICommand
        {
            private readonly Action m_execute;
            private readonly Func<bool> m_canExecute;

            public PlayerCommand(Action execute, Func<bool> canExecute)
            {
                m_execute = execute;
                m_canExecute = canExecute;
            }

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return m_canExecute();
            }

            public void Execute(object parameter)
            {
                m_execute();
            }

            public void RaiseCanExecuteChanged()
            {
                if (CanExecuteChanged != null)
                {
                    CanExecuteChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion
    }
}
