using System;
using System.ComponentModel;
using System.Windows.Input;
using Renmevik.Component.Media;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Media
{
    /// <summary>
    /// A player of a presenter document (a match, a playlist, a composition): its sections laid
    /// end to end, the current section, the selected ("special") sector, play ranges and
    /// positions. Video positions are in the current section's time, composer positions on the
    /// whole timeline. As a sector navigation filter it keeps the sectors that the navigator's
    /// filters keep.
    /// </summary>
    public interface IVideoPlayerViewModel : INotifyPropertyChanged, IDisposable, ISectorNavigationFilter
    {
        IVideoPlayerInterfaceProvider VideoPlayerInterfaceProvider { get; }

        IViewBoxManager ViewBoxManager { get; }

        IPresenterItemDocument Document { get; }

        bool IsDocumentLoaded { get; }

        bool IsReady { get; }

        bool IsBusy { get; }

        bool IsPlaying { get; }

        bool IsJogging { get; }

        bool CanTogglePlayPause { get; }

        IPresenterItemSection CurrentSection { get; }

        int CurrentSectionIndex { get; }

        long SectionDuration { get; }

        bool CanGotoNextSection { get; }

        long VideoPosition { get; }

        long VideoFieldPosition { get; }

        long ComposerPosition { get; }

        long ComposerFieldPosition { get; }

        long LiveOffset { get; }

        double VideoAspectRatio { get; }

        double PlaybackRate { get; set; }

        PlaybackModeEnum PlaybackMode { get; set; }

        IPresenterItemSector SpecialSector { get; }

        IPresenterItemSector SingleSector { get; }

        bool IsMultiPlay { get; set; }

        bool KeepSpecialSector { get; set; }

        bool KeepSpecialSectorWhenAddingSector { get; set; }

        bool PauseOnLastSectionCueOutReached { get; set; }

        bool IsResetPlayRangeOnPlayEnabled { get; set; }

        bool MustConstrainVideoPositionToPlayRangeOnPlay { get; set; }

        bool MustConstrainSingleSectorNavigationToSingleSection { get; set; }

        bool MustShowTemporarySectorDrawingOnPlaySector { get; set; }

        void Activate(bool activate);

        void OpenDocument(IPresenterItemDocument document, DCPReference initContentReference, PlayModeEnum playMode);

        void CloseDocument();

        void GotoSection(IPresenterItemSection section, PlayModeEnum playMode);

        void GotoSector(IPresenterItemSector sector, PlayModeEnum playMode);

        void GotoNextSector();

        void GotoPrevSector();

        void SetSingleSector(IPresenterItemSector sector, PlayModeEnum playMode);

        void ClearSpecialSector();

        void JumpInCurrentSection(long videoPosition, long offset, PlayModeEnum playMode);

        void SetVideoPosition(long videoPosition, SetPositionPlayMode playMode);

        void SetVideoPosition(long videoPosition, SetPositionPlayMode playMode, PositioningMode positioningMode);

        void SetPlayRange(IPresenterItemSection section, long start, long end);

        void GetPlayRange(IPresenterItemSection section, out long start, out long end);

        void TogglePlayPause();

        void Pause();

        void Stop();

        ICommand TogglePlayPauseCommand { get; }

        event VideoPlayerErrorHandler ErrorOccurred;

        event CueOutReachedHandler LastSectionCueOutReached;

        event CueOutReachedHandler CurrentSectorCueOutReached;

        event PlayToSectorReachedHandler PlayToSectorReached;
    }

    /// <summary>
    /// The player of a match: it also steps from sector to sector, and plays several sectors in a
    /// row.
    /// </summary>
    public interface IMatchPlayerViewModel : IVideoPlayerViewModel
    {
        bool IsSectorMultiPlayEnabled { get; set; }

        bool KeepSpecialSectorWhenJogging { get; set; }

        ICommand GotoNextSectorCommand { get; }

        ICommand GotoPrevSectorCommand { get; }
    }
}
