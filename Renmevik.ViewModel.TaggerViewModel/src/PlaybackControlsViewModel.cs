/*
 * Holds the state a playback controls view binds to: which buttons and panels are shown, which
 * layout sections are expanded, and the heights derived from them. Setters store a value and raise
 * change notifications for that property and for every derived property that reads it, so bindings
 * to DynamicHeight and DynamicTimelineHeight are refreshed. The four Raise methods forward button
 * presses to subscribers as events. Setting IsJogging schedules a delayed change to the
 * jogging-dependent controls through a timer, and that change hides or shows the large timeline
 * and alters the computed heights.
 */
using System;
using Renmevik.Common;
namespace Renmevik.ViewModel.Tagger
{
	public class PlaybackControlsViewModel : Renmevik.Common.BindableObject, IPlaybackControlsViewModel, System.ComponentModel.INotifyPropertyChanged
	{
		//
		// Event handlers
		//

		public event EventHandler OpenSectorEditorRequested;
		/// <summary>
		/// Each is raised by its matching Raise method, with this view model as sender and null
		/// event args.
		/// </summary>
		public event EventHandler AddEventRequested;
		public event EventHandler TogglePlayPauseRequested;
		public event EventHandler JumpToLiveRequested;

		//
		// Controls visibility settings
		//

		bool m_isEditable;
		bool m_hasSectorEditorButton;
		bool m_hasAddEventButton;
		bool m_hasJogWheel;
		bool m_hasLiveButton;
		bool m_hasJumpNegativeButton;
		bool m_hasJumpPositiveButton;
		bool m_hasRecordingStatusView;
		bool m_isRecording;
		/// <summary>
		/// Jump distances in seconds, both 10.0 by default; this class only stores and announces
		/// them.
		/// </summary>
		double m_jumpNegativeSecs;
		double m_jumpPositiveSecs;

		//
		// Layout settings
		//

		bool m_isExpanded;
		bool m_isToolbarExpanded;
		bool m_isThinTimelineExpanded;
		/// <summary>
		/// The large timeline counts as expanded only while both of these flags and
		/// AreJoggingDependentControlsVisible are true.
		/// </summary>
		bool m_isLargeTimelineExpanded1;
		bool m_isLargeTimelineExpanded2;
		bool m_isTimecodeExpanded;

		//
		// Sector marker display settings
		//

		SectorMarkerDisplayMode m_sectorMarkerDisplayMode;
		SectorEditorButtonDisplayMode m_sectorEditorButtonDisplayMode;

		bool m_isPlayheadEnabled;
		bool m_isJogging;
		/// <summary>
		/// Delays changes to AreJoggingDependentControlsVisible; see
		/// UpdateJoggingDependentControlsVisibility.
		/// </summary>
		LastActionDispatcherTimer m_controlsVisibilityTimer = new LastActionDispatcherTimer();

		public PlaybackControlsViewModel()
		{
			m_isEditable = true;
			m_hasSectorEditorButton = true;
			m_hasAddEventButton = false;
			m_hasJogWheel = true;
			m_hasLiveButton = false;
			m_hasJumpNegativeButton = false;
			m_hasJumpPositiveButton = false;
			m_hasRecordingStatusView = false;
			m_isRecording = false;
			m_jumpNegativeSecs = 10.0;
			m_jumpPositiveSecs = 10.0;

			m_isExpanded = true;
			m_isToolbarExpanded = true;
			m_isThinTimelineExpanded = true;
			m_isLargeTimelineExpanded1 = true;
			m_isLargeTimelineExpanded2 = true;
			m_isTimecodeExpanded = true;
			m_sectorMarkerDisplayMode = SectorMarkerDisplayMode.Icon;
			m_isPlayheadEnabled = true;
			m_isJogging = false;

			// Assigned to the field directly, so no notification fires during construction; the
			// controls start visible because IsJogging starts false.
			m_areJoggingDependentControlsVisible = true;
		}

		public bool IsEditable
		{
			get { return m_isEditable; }
			set
			{
				m_isEditable = value;
				base.RaisePropertyChanged("IsEditable");
			}
		}

		public bool HasSectorEditorButton
		{
			get { return m_hasSectorEditorButton; }
			set
			{
				m_hasSectorEditorButton = value;
				base.RaisePropertyChanged("HasSectorEditorButton");
			}
		}

		public bool HasAddEventButton
		{
			get { return m_hasAddEventButton; }
			set
			{
				m_hasAddEventButton = value;
				base.RaisePropertyChanged("HasAddEventButton");
			}
		}

		public bool HasJogWheel
		{
			get { return m_hasJogWheel; }
			set
			{
				m_hasJogWheel = value;
				base.RaisePropertyChanged("HasJogWheel");
			}
		}

		public bool HasLiveButton
		{
			get { return m_hasLiveButton; }
			set
			{
				m_hasLiveButton = value;
				base.RaisePropertyChanged("HasLiveButton");
			}
		}

		public bool HasJumpNegativeButton
		{
			get { return m_hasJumpNegativeButton; }
			set
			{
				m_hasJumpNegativeButton = value;
				base.RaisePropertyChanged("HasJumpNegativeButton");
			}
		}

		public bool HasJumpPositiveButton
		{
			get { return m_hasJumpPositiveButton; }
			set
			{
				m_hasJumpPositiveButton = value;
				base.RaisePropertyChanged("HasJumpPositiveButton");
			}
		}

		public bool HasRecordingStatusView
		{
			get { return m_hasRecordingStatusView; }
			set
			{
				m_hasRecordingStatusView = value;
				base.RaisePropertyChanged("HasRecordingStatusView");
			}
		}

		public bool IsRecording
		{
			get { return m_isRecording; }
			set
			{
				m_isRecording = value;
				base.RaisePropertyChanged("IsRecording");
			}
		}

		public double JumpNegativeSecs
		{
			get { return m_jumpNegativeSecs; }
			set
			{
				m_jumpNegativeSecs = value;
				base.RaisePropertyChanged("JumpNegativeSecs");
			}
		}

		public double JumpPositiveSecs
		{
			get { return m_jumpPositiveSecs; }
			set
			{
				m_jumpPositiveSecs = value;
				base.RaisePropertyChanged("JumpPositiveSecs");
			}
		}

		public bool IsExpanded
		{
			get { return m_isExpanded; }
			set
			{
				m_isExpanded = value;
				base.RaisePropertyChanged("IsExpanded");
			}
		}

		public bool IsToolbarExpanded
		{
			get { return m_isToolbarExpanded; }
			set
			{
				m_isToolbarExpanded = value;
				base.RaisePropertyChanged("IsToolbarExpanded");
				// DynamicHeight adds the toolbar height only while this flag is true, so its
				// binding is refreshed as well.
				base.RaisePropertyChanged("DynamicHeight");
			}
		}

		public bool IsThinTimelineExpanded
		{
			get { return m_isThinTimelineExpanded; }
			set
			{
				m_isThinTimelineExpanded = value;
				base.RaisePropertyChanged("IsThinTimelineExpanded");
				base.RaisePropertyChanged("DynamicTimelineHeight");
				base.RaisePropertyChanged("DynamicHeight");
			}
		}

		public bool IsLargeTimelineExpanded1
		{
			get { return m_isLargeTimelineExpanded1; }
			set
			{
				// Returns early when the value is unchanged, so a repeated value fires no
				// notifications; the setters above raise on every assignment.
				if ( value == m_isLargeTimelineExpanded1 ) return;
				m_isLargeTimelineExpanded1 = value;
				base.RaisePropertyChanged("IsLargeTimelineExpanded1");
				// Both large flags feed IsLargeTimelineExpanded, which feeds
				// DynamicTimelineHeight, which feeds DynamicHeight, so the whole chain is
				// announced.
				base.RaisePropertyChanged("IsLargeTimelineExpanded");
				base.RaisePropertyChanged("DynamicTimelineHeight");
				base.RaisePropertyChanged("DynamicHeight");
			}
		}

		public bool IsLargeTimelineExpanded2
		{
			get { return m_isLargeTimelineExpanded2; }
			set
			{
				if ( value == m_isLargeTimelineExpanded2 ) return;
				m_isLargeTimelineExpanded2 = value;
				base.RaisePropertyChanged("IsLargeTimelineExpanded2");
				base.RaisePropertyChanged("IsLargeTimelineExpanded");
				base.RaisePropertyChanged("DynamicTimelineHeight");
				base.RaisePropertyChanged("DynamicHeight");
			}
		}

		public bool IsLargeTimelineExpanded
		{
			// Computed on each read with no backing field, so it is announced only from the
			// setters of its three inputs.
			get { return AreJoggingDependentControlsVisible && IsLargeTimelineExpanded1 && IsLargeTimelineExpanded2; }
		}

		public bool IsTimecodeExpanded
		{
			get { return m_isTimecodeExpanded; }
			set
			{
				m_isTimecodeExpanded = value;
				base.RaisePropertyChanged("IsTimecodeExpanded");
				base.RaisePropertyChanged("DynamicHeight");
			}
		}

		public SectorMarkerDisplayMode SectorMarkerDisplayMode
		{
			get { return m_sectorMarkerDisplayMode; }
			set
			{
				m_sectorMarkerDisplayMode = value;
				base.RaisePropertyChanged("SectorMarkerDisplayMode");
			}
		}

		public SectorEditorButtonDisplayMode SectorEditorButtonDisplayMode
		{
			get { return m_sectorEditorButtonDisplayMode; }
			set
			{
				m_sectorEditorButtonDisplayMode = value;
				base.RaisePropertyChanged("SectorEditorButtonDisplayMode");
			}
		}

		public bool IsPlayheadEnabled
		{
			get { return m_isPlayheadEnabled; }
			set
			{
				m_isPlayheadEnabled = value;
				base.RaisePropertyChanged("IsPlayheadEnabled");
			}
		}

		public bool IsJogging
		{
			get { return m_isJogging; }
			set
			{
				m_isJogging = value;
				base.RaisePropertyChanged("IsJogging");

				// The jogging-dependent controls follow this flag after a delay, not immediately.
				UpdateJoggingDependentControlsVisibility();
			}
		}

		float m_staticTimecodeHeight;
		/// <summary>
		/// The four static heights are supplied from outside and summed by the dynamic height
		/// properties; their setters raise no notification, so bindings see new sums only when an
		/// expansion flag or the jogging visibility changes.
		/// </summary>
		public float StaticTimecodeHeight
		{
			get { return m_staticTimecodeHeight; }
			set { m_staticTimecodeHeight = value; }
		}

		float m_staticThinTimelineHeight;
		public float StaticThinTimelineHeight {
			get { return m_staticThinTimelineHeight; }
			set { m_staticThinTimelineHeight = value; }
		}

		float m_staticLargeTimelineHeight;
		public float StaticLargeTimelineHeight
		{
			get { return m_staticLargeTimelineHeight; }
			set { m_staticLargeTimelineHeight = value; }
		}

		float m_staticToolbarHeight;
		public float StaticToolbarHeight
		{
			get { return m_staticToolbarHeight; }
			set { m_staticToolbarHeight = value; }
		}

		bool m_areJoggingDependentControlsVisible;
		public bool AreJoggingDependentControlsVisible
		{
			get { return m_areJoggingDependentControlsVisible; }
			// Private: changed only by the delayed callback scheduled in
			// UpdateJoggingDependentControlsVisibility.
			private set
			{
				m_areJoggingDependentControlsVisible = value;
				base.RaisePropertyChanged("AreJoggingDependentControlsVisible");
				base.RaisePropertyChanged("IsLargeTimelineExpanded");
				base.RaisePropertyChanged("DynamicTimelineHeight");
				base.RaisePropertyChanged("DynamicHeight");
			}
		}

		/// <summary>
		/// Example: timecode 30, large timeline 120, thin timeline 20 and toolbar 50, with all
		/// flags true and not jogging, gives 30 + 140 + 50 = 220; once jogging hides the large
		/// timeline, it drops to 100.
		/// </summary>
		public float DynamicHeight
		{
			get
			{
				float retValue = 0;
				if ( IsTimecodeExpanded ) retValue += m_staticTimecodeHeight;
				retValue += DynamicTimelineHeight;
				if ( IsToolbarExpanded ) retValue += m_staticToolbarHeight;
				return retValue;
			}
		}

		public float DynamicTimelineHeight
		{
			get
			{
				float retValue = 0;
				// Reads IsLargeTimelineExpanded, so the large timeline height is left out while
				// the jogging controls are hidden, even if both large flags are set.
				if ( IsLargeTimelineExpanded ) retValue += m_staticLargeTimelineHeight;
				if ( IsThinTimelineExpanded ) retValue += m_staticThinTimelineHeight;
				return retValue;
			}
		}

		//
		// Event triggering methods
		//

		public void RaiseOpenSectorEditorRequested()
		{
			// A null event means there are no subscribers.
			if ( OpenSectorEditorRequested != null ) {
				OpenSectorEditorRequested(this, null);
			}
		}

		public void RaiseAddEventRequested()
		{
			if ( AddEventRequested != null ) {
				AddEventRequested(this, null);
			}
		}

		public void RaiseTogglePlayPauseRequested()
		{
			if ( TogglePlayPauseRequested != null ) {
				TogglePlayPauseRequested(this, null);
			}
		}

		public void RaiseJumpToLiveRequested()
		{
			if ( JumpToLiveRequested != null ) {
				JumpToLiveRequested(this, null);
			}
		}

		/// <summary>
		/// Compares the wanted visibility (the inverse of IsJogging) with the current one. If they
		/// already match, it calls Cancel on the timer; this covers the case where jogging starts,
		/// a hide is scheduled for 500 ms, and jogging stops before the hide fires. If they differ,
		/// the setter runs later through the timer: after 200 ms to show the controls again, or
		/// after 500 ms to hide them.
		/// </summary>
		void UpdateJoggingDependentControlsVisibility()
		{
			var now = DateTime.Now.Ticks;
			bool areControlsVisible = !IsJogging;
			var shouldBeVisible = this.m_areJoggingDependentControlsVisible;
			if ( areControlsVisible == m_areJoggingDependentControlsVisible ) {
				m_controlsVisibilityTimer.Cancel();
			} else {
				long millisFromNow = areControlsVisible ? 200 : 500;
				// The lambda captures the local areControlsVisible, so it applies the value
				// computed when the change was scheduled.
				m_controlsVisibilityTimer.TimedInvoke(millisFromNow, () =>
				{
					AreJoggingDependentControlsVisible = areControlsVisible;
				});
			}
		}
	}
}
