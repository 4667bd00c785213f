/*
 * Declares the playback controls state: which buttons are shown, recording indication, and the
 * jump sizes. It also holds expansion of the toolbar, timelines and timecode, sector display
 * modes, playhead and jogging, and static float heights for each section next to read-only dynamic
 * heights. Each of the four request events has a matching Raise method.
 */
using System;
using System.ComponentModel;

namespace Renmevik.ViewModel.Tagger
{
    public interface IPlaybackControlsViewModel : INotifyPropertyChanged
    {
        event EventHandler OpenSectorEditorRequested;
        event EventHandler AddEventRequested;
        event EventHandler TogglePlayPauseRequested;
        event EventHandler JumpToLiveRequested;

        bool IsEditable { get; set; }

        #region Basic Playback Buttons

        bool HasSectorEditorButton { get; set; }
        bool HasAddEventButton { get; set; } 
        bool HasJogWheel { get; set; }
        bool HasLiveButton { get; set; }
        bool HasJumpNegativeButton { get; set; }
        bool HasJumpPositiveButton { get; set; }

        #endregion Basic Playback Buttons

        #region Recording Indication Controls

        bool HasRecordingStatusView { get; set; }

        bool IsRecording { get; set; }

        #endregion Recording Indication Controls

        #region Specific Button Properties

        /// <summary>
        /// Jump sizes are doubles in seconds, and the backward and forward jumps are set
        /// independently.
        /// </summary>
        double JumpNegativeSecs { get; set; }
        double JumpPositiveSecs { get; set; }

        #endregion Specific Button Properties

        #region Playback Control (Basic & Advanced)

        bool IsExpanded { get; set; }

		bool IsToolbarExpanded { get; set; }
		bool IsThinTimelineExpanded { get; set; }
		bool IsLargeTimelineExpanded1 { get; set; }
		bool IsLargeTimelineExpanded2 { get; set; }
		/// <summary>
		/// The combined large-timeline flag has no setter, unlike the two numbered flags above it.
		/// </summary>
		bool IsLargeTimelineExpanded { get; }
		bool IsTimecodeExpanded { get; set; }

		SectorMarkerDisplayMode SectorMarkerDisplayMode { get; set; }
		SectorEditorButtonDisplayMode SectorEditorButtonDisplayMode { get; set; }
		bool IsPlayheadEnabled { get; set; }
		bool IsJogging { get; set; }

		/// <summary>
		/// Fixed heights of the timecode, thin timeline, large timeline and toolbar, all given as
		/// floats.
		/// </summary>
		float StaticTimecodeHeight { get; set; }
		float StaticThinTimelineHeight { get; set; }
		float StaticLargeTimelineHeight { get; set; }
		float StaticToolbarHeight { get; set; }

		#endregion Playback Control (Basic & Advanced)

		#region Advanced Playback Control

		/// <summary>
		/// Read-only values, with no setters in this contract.
		/// </summary>
		bool AreJoggingDependentControlsVisible { get; }
        float DynamicHeight { get; }
		float DynamicTimelineHeight { get; }

		#endregion Advanced Playback Control

		void RaiseOpenSectorEditorRequested();
        void RaiseAddEventRequested();
        void RaiseTogglePlayPauseRequested();
        void RaiseJumpToLiveRequested();
    }
}
