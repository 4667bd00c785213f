/*
 * Computes the rectangles where the tagger's sub-views are placed, in coordinates relative to the
 * tagger area's own top-left corner. Callers set TaggerViewModel and TaggerLayoutInfoProvider,
 * call Update, and then read the rectangle properties, which hold whatever the last Update
 * produced. The phone and tablet variants follow the same path. Every rect starts as the full
 * tagger area; the area is split between playback and the match navigator according to device
 * orientation; then the playback controls, info strip, search strip and text editor are placed
 * around them. Several panels that are not shown keep their size and are shifted just outside the
 * visible area.
 */
using System;
using System.Linq;
using Renmevik.Common;
using Renmevik.Math;
using Renmevik.ViewModel.Session;
using Renmevik.Component.Media;

namespace Renmevik.ViewModel.Tagger
{
	public abstract class TaggerLayoutBaseViewModel : ITaggerLayoutViewModel
	{
		protected ITaggerViewModel m_taggerViewModel;
		protected ITaggerLayoutInfoProvider m_taggerLayoutInfoProvider;

		protected bool m_isDeviceLandscape;

		/// <summary>
		/// Update treats P00 as the top-left, P10 as the top-right, P01 as the bottom-left and P11
		/// as the bottom-right corner; for example, in landscape it ends the playback area at the
		/// navigator's P01.
		/// </summary>
		protected Rect2 m_taggerRect;
		protected Rect2 m_taggerViewRect;
		protected Rect2 m_playbackViewRect;
		protected Rect2 m_playbackControlRect;
		protected Rect2 m_compositionViewRect;
		protected Rect2 m_matchNavigatorViewRect;
		protected Rect2 m_searchViewRect;
		protected Rect2 m_documentEditorRect;
		protected Rect2 m_editKeyPositionViewRect;
		protected Rect2 m_textPropertyEditorRect;
		protected Rect2 m_navigationBarRect;
		protected Rect2 m_drawingToolbarRect;
		protected Rect2 m_presenterItemInfoViewRect;

		public ITaggerViewModel TaggerViewModel
		{
			get { return m_taggerViewModel; }
			set { m_taggerViewModel = value; }
		}

		public ITaggerLayoutInfoProvider TaggerLayoutInfoProvider
		{
			get { return m_taggerLayoutInfoProvider; }
			set { m_taggerLayoutInfoProvider = value; }
		}

		public double VideoAspectRatio
		{
			// Read through the tagger view model on each access, so TaggerViewModel and its
			// VideoPlayerViewModel must be set.
			get { return m_taggerViewModel.VideoPlayerViewModel.VideoAspectRatio; }
		}

		public bool IsVideoLandscape
		{
			// A square video (ratio 1.0) counts as landscape.
			get { return VideoAspectRatio >= 1.0; }
		}

		public Rect2 TaggerViewRect
		{
			get { return m_taggerViewRect; }
		}

		public Rect2 PlaybackViewRect
		{
			get { return m_playbackViewRect; }
		}

		public Rect2 PlaybackControlRect
		{
			get { return m_playbackControlRect; }
		}

		public Rect2 CompositionViewRect
		{
			get { return m_compositionViewRect; }
		}

		public Rect2 MatchNavigatorViewRect
		{
			get { return m_matchNavigatorViewRect; }
		}

		public Rect2 SearchViewRect
		{
			get { return m_searchViewRect; }
		}

		public Rect2 DocumentEditorRect
		{
			get { return m_documentEditorRect; }
		}

		public Rect2 EditKeyPositionViewRect
		{
			get { return m_editKeyPositionViewRect; }
		}

		public Rect2 TextPropertyEditorRect
		{
			get { return m_textPropertyEditorRect; }
		}

		public Rect2 NavigationBarRect
		{
			get { return m_navigationBarRect; }
		}

		public Rect2 DrawingToolbarRect
		{
			get { return m_drawingToolbarRect; }
		}

		public Rect2 PresenterItemInfoViewRect
		{
			get { return m_presenterItemInfoViewRect; }
		}

		/// <summary>
		/// Must be called after TaggerViewModel and TaggerLayoutInfoProvider are set; the rect
		/// properties change only here and are not recomputed on read.
		/// </summary>
		public abstract void Update();
	}

	public class TaggerLayoutPhoneViewModel : TaggerLayoutBaseViewModel
	{
		public TaggerLayoutPhoneViewModel()
		{
		}

		public override void Update()
		{
			// Moves the tagger rect so its top-left corner is the origin, and all other rects are
			// computed in those coordinates; the navigation bar rect is taken from the provider as
			// is.
			var isDeviceLandscape = m_taggerLayoutInfoProvider.IsDeviceLandscape;
			var taggerRect = m_taggerLayoutInfoProvider.TaggerRect;
			var taggerViewRect = taggerRect.Shift(-taggerRect.P00);
			m_taggerViewRect = taggerViewRect;
			m_navigationBarRect = m_taggerLayoutInfoProvider.NavigationBarRect;

			// Every rect starts as the full tagger area and is then narrowed or moved below.
			m_playbackViewRect = taggerViewRect;
			m_playbackControlRect = taggerViewRect;
			m_matchNavigatorViewRect = taggerViewRect;
			m_compositionViewRect = taggerViewRect;
			m_searchViewRect = taggerViewRect;
			m_editKeyPositionViewRect = taggerViewRect;
			m_documentEditorRect = taggerViewRect;
			m_presenterItemInfoViewRect = taggerViewRect;
			m_textPropertyEditorRect = taggerViewRect;

			bool hasMatchNavigatorView = (m_taggerViewModel != null) && m_taggerViewModel.IsMatchNavigatorVisible;
			bool hasNavigationBar = (m_taggerViewModel != null) && m_taggerViewModel.IsNavigationBarVisible;
			// The search strip counts only outside full view and when the navigator's search view
			// model reports search expanded; color filtering is read under the same conditions.
			bool hasSearchView = (m_taggerViewModel != null) && !m_taggerViewModel.IsFullView && (m_taggerViewModel.PresenterItemNavigatorViewModel != null)
				&& (m_taggerViewModel.PresenterItemNavigatorViewModel.SearchViewModel != null) && m_taggerViewModel.PresenterItemNavigatorViewModel.SearchViewModel.IsSearchExpanded;
			bool hasColorFiltering = (m_taggerViewModel != null) && !m_taggerViewModel.IsFullView && (m_taggerViewModel.PresenterItemNavigatorViewModel != null) && 
				(m_taggerViewModel.PresenterItemNavigatorViewModel.SearchViewModel != null) && m_taggerViewModel.PresenterItemNavigatorViewModel.SearchViewModel.HasColorFiltering;

			bool isPlaybackControlExpanded = (m_taggerViewModel != null) && (m_taggerViewModel.PlaybackControlsViewModel != null) && m_taggerViewModel.PlaybackControlsViewModel.IsExpanded;
			bool isPresenterItemInfoExpanded = (m_taggerViewModel != null) && (m_taggerViewModel.PresenterItemInfoViewModel != null) && m_taggerViewModel.PresenterItemInfoViewModel.IsExpanded;

			bool isInSectorEditMode = (m_taggerViewModel != null) ? m_taggerViewModel.IsInSectorEditMode : false;
			bool isTextPropertyEditorVisible = (m_taggerViewModel != null) && m_taggerViewModel.IsTextPropertyEditorVisible;

			bool isPresenterItemNavigatorInformationHidden = false;
			// Example: with a 44-high navigation bar, expanded search and color filtering, the
			// offset is 44 + 50 = 94. Without search, the overlay offset stays 0 and the Max below
			// still gives 44, so content always starts below the navigation bar.
			double topOffsetForOverlay = 0.0;
			if ( hasSearchView ) {
				topOffsetForOverlay = m_navigationBarRect.Height;
				if ( hasColorFiltering ) {
					const double extraHeightForColorBand = 50;
					topOffsetForOverlay += extraHeightForColorBand;
				}
			}
			double topOffset = System.Math.Max(topOffsetForOverlay, m_navigationBarRect.Height);

			if ( isDeviceLandscape ) { // Landscape
									   // Update m_matchNavigatorViewRect
				double dBoundsWidth = (taggerViewRect.Width) * 0.55;
				// Landscape: the navigator takes the right 45% from topOffset down; in a 1000-wide
				// area it starts at x = 550.
				m_matchNavigatorViewRect.P00 = new Vector2(dBoundsWidth, topOffset);

				if ( hasMatchNavigatorView ) {
					// The playback area's bottom-right becomes the navigator's bottom-left, so the
					// video fills the left part.
					m_playbackViewRect.P11 = m_matchNavigatorViewRect.P01;
				} else {
					// A hidden navigator moves right by its own width, to just past the right
					// edge.
					m_matchNavigatorViewRect = m_matchNavigatorViewRect.Shift(m_matchNavigatorViewRect.P10 - m_matchNavigatorViewRect.P00);
				}
			}
			else { // Portrait
				   // Update m_matchNavigatorViewRect
				double dBoundsHeight = (taggerViewRect.Width) / VideoAspectRatio;
				double dMatchNavigatorViewRectMaxHeight = taggerViewRect.Height * 0.65;

				// Portrait: the navigator starts below a video height of width divided by aspect
				// ratio, plus the toolbar and navigation bar heights for landscape video, capped
				// at 65% of the area height. Example: a 400 × 800 area with 16:9 video gives 225;
				// adding a 50 toolbar and a 44 bar gives 319, below the 520 cap, so the navigator
				// starts at y = 319.
				if ( IsVideoLandscape ) {
					// 86.0 is used only when there is no playback controls view model to ask.
					double extraToolbarHeight = 86.0;
					if ( m_taggerViewModel != null && m_taggerViewModel.PlaybackControlsViewModel != null ) {
						extraToolbarHeight = m_taggerViewModel.PlaybackControlsViewModel.StaticToolbarHeight + m_navigationBarRect.Height;
					}
					dBoundsHeight += extraToolbarHeight;
				}

				if ( dBoundsHeight > dMatchNavigatorViewRectMaxHeight ) {
					dBoundsHeight = dMatchNavigatorViewRectMaxHeight;
				}

				m_matchNavigatorViewRect.P00 = new Vector2(0, dBoundsHeight);
				if ( hasMatchNavigatorView ) {
					m_playbackViewRect.P11 = m_matchNavigatorViewRect.P10;
					// With search expanded, the navigator is pulled up to topOffset so the search
					// strip overlays it, and the flag hides the info strip further down.
					if ( hasSearchView ) { // Push the match navigator down (Search view will overlay)
						m_matchNavigatorViewRect.P00 = new Vector2(0, topOffset);
						isPresenterItemNavigatorInformationHidden = true;
					}
				} else {
					// A hidden navigator moves down by its own height, to below the bottom edge.
					m_matchNavigatorViewRect = m_matchNavigatorViewRect.Shift(m_matchNavigatorViewRect.P01 - m_matchNavigatorViewRect.P00);
				}
			}

			// Update m_playbackControlRect
			double dPlaybackControlHeightToUse = m_taggerViewModel.PlaybackControlsViewModel.DynamicHeight;
			// Placed just below the playback area with the controls' current DynamicHeight; when
			// expanded, it moves up by that height so it overlays the bottom of the playback area.
			m_playbackControlRect = new Rect2(0, m_playbackViewRect.Height, m_playbackViewRect.Width, dPlaybackControlHeightToUse);
			if ( isPlaybackControlExpanded ) m_playbackControlRect = m_playbackControlRect.Shift(new Vector2(0, -dPlaybackControlHeightToUse));

			// Update m_presenterItemInfoRect
			double dPresenterItemInfoWidthToUse = m_taggerViewModel.PresenterItemInfoViewModel.DynamicWidth;
			double dPresenterItemInfoHeightToUse = m_taggerViewModel.PresenterItemInfoViewModel.DynamicHeight;
			// Spans the full playback width at the info view model's DynamicHeight, starting at
			// the top. It is hidden by moving it above the top edge, or moved down by topOffset to
			// clear the navigation bar or, in portrait, the search strip.
			m_presenterItemInfoViewRect = new Rect2(0, 0, m_playbackViewRect.Width, dPresenterItemInfoHeightToUse);
			if ( isPresenterItemNavigatorInformationHidden ) {
				m_presenterItemInfoViewRect = m_presenterItemInfoViewRect.Shift(new Vector2(0, -dPresenterItemInfoHeightToUse));
			} else if ( hasNavigationBar || (!isDeviceLandscape && hasSearchView) ) {
				m_presenterItemInfoViewRect = m_presenterItemInfoViewRect.Shift(new Vector2(0, topOffset));
			}

			// Update m_compositionViewRect
			m_compositionViewRect = m_playbackViewRect;

			// Update m_searchViewRect
			m_searchViewRect.P00 = new Vector2(m_matchNavigatorViewRect.P00.X, 0);
			// The search strip spans the navigator's columns from y = 0 to topOffset; when search
			// is off, it moves up by its own height to above the top edge.
			m_searchViewRect.P11 = new Vector2(m_matchNavigatorViewRect.P10.X, topOffset);
			if ( !hasSearchView ) m_searchViewRect = m_searchViewRect.Shift(m_searchViewRect.P00 - m_searchViewRect.P01);

			// Split screen gives the composition view only the left half (landscape) or top half
			// (portrait) of the tagger area, replacing the playback-area bound.
			if ( m_taggerViewModel.IsInSplitScreenMode ) {
				if ( isDeviceLandscape ) {
					m_compositionViewRect.P11 = new Vector2(taggerViewRect.Width * 0.5f, taggerViewRect.Height);
				} else {
					m_compositionViewRect.P11 = new Vector2(taggerViewRect.Width, taggerViewRect.Height * 0.5f);
				}
			}

			m_textPropertyEditorRect = m_taggerViewRect;
			if ( !isTextPropertyEditorVisible ) {
				// A hidden text editor keeps its full size and moves up by its own height, off the
				// top.
				m_textPropertyEditorRect = m_textPropertyEditorRect.Shift(new Vector2(0, -m_textPropertyEditorRect.Height));
			}

			// Update data members
			m_isDeviceLandscape = isDeviceLandscape;
			m_taggerRect = taggerRect;
		}
	}

	public class TaggerLayoutTabletViewModel : TaggerLayoutBaseViewModel
	{
		public TaggerLayoutTabletViewModel()
		{
		}

		/// <summary>
		/// Follows the same steps as the phone layout with tablet ratios. The navigator takes the
		/// right third in landscape, and in portrait it is capped at 75% of the height with no
		/// toolbar allowance. Color filtering adds 60 instead of 50, the info strip is never
		/// hidden, and an open text editor raises the composition view.
		/// </summary>
		public override void Update()
		{
			var isDeviceLandscape = m_taggerLayoutInfoProvider.IsDeviceLandscape;
			var taggerRect = m_taggerLayoutInfoProvider.TaggerRect;
			var taggerViewRect = taggerRect.Shift(-taggerRect.P00);
			m_taggerViewRect = taggerViewRect;
			m_navigationBarRect = m_taggerLayoutInfoProvider.NavigationBarRect;

			m_playbackViewRect = taggerViewRect;
			m_playbackControlRect = taggerViewRect;
			m_matchNavigatorViewRect = taggerViewRect;
			m_compositionViewRect = taggerViewRect;
			m_searchViewRect = taggerViewRect;
			m_editKeyPositionViewRect = taggerViewRect;
			m_documentEditorRect = taggerViewRect;
			m_presenterItemInfoViewRect = taggerViewRect;

			bool hasMatchNavigatorView = (m_taggerViewModel != null) && m_taggerViewModel.IsMatchNavigatorVisible;
			bool hasNavigationBar = (m_taggerViewModel != null) && m_taggerViewModel.IsNavigationBarVisible;
			bool hasSearchView = (m_taggerViewModel != null) && !m_taggerViewModel.IsFullView && (m_taggerViewModel.PresenterItemNavigatorViewModel != null)
				&& (m_taggerViewModel.PresenterItemNavigatorViewModel.SearchViewModel != null) && m_taggerViewModel.PresenterItemNavigatorViewModel.SearchViewModel.IsSearchExpanded;
			bool hasColorFiltering = (m_taggerViewModel != null) && !m_taggerViewModel.IsFullView && (m_taggerViewModel.PresenterItemNavigatorViewModel != null) &&
				(m_taggerViewModel.PresenterItemNavigatorViewModel.SearchViewModel != null) && m_taggerViewModel.PresenterItemNavigatorViewModel.SearchViewModel.HasColorFiltering;

			bool isPlaybackControlExpanded = (m_taggerViewModel != null) && (m_taggerViewModel.PlaybackControlsViewModel != null) && m_taggerViewModel.PlaybackControlsViewModel.IsExpanded;
			bool isPresenterItemInfoExpanded = (m_taggerViewModel != null) && (m_taggerViewModel.PresenterItemInfoViewModel != null) && m_taggerViewModel.PresenterItemInfoViewModel.IsExpanded;

			bool isInSectorEditMode = (m_taggerViewModel != null) ? m_taggerViewModel.IsInSectorEditMode : false;
			bool isTextPropertyEditorVisible = (m_taggerViewModel != null) && m_taggerViewModel.IsTextPropertyEditorVisible;

			double topOffsetForOverlay = 0.0;
			if ( hasSearchView ) {
				topOffsetForOverlay = m_navigationBarRect.Height;
				if ( hasColorFiltering ) {
					const double extraHeightForColorBand = 60;
					topOffsetForOverlay += extraHeightForColorBand;
				}
			}
			double topOffset = System.Math.Max(topOffsetForOverlay, m_navigationBarRect.Height);

			if ( isDeviceLandscape ) {
				// Example: a 1200-wide area puts the navigator at x ≈ 800, leaving two thirds for
				// playback.
				double dBoundsWidth = (taggerViewRect.Width) * 0.666667;
				m_matchNavigatorViewRect.P00 = new Vector2(dBoundsWidth, topOffset);
				if ( hasMatchNavigatorView ) {
					m_playbackViewRect.P11 = m_matchNavigatorViewRect.P01;
				} else {
					m_matchNavigatorViewRect = m_matchNavigatorViewRect.Shift(m_matchNavigatorViewRect.P10 - m_matchNavigatorViewRect.P00);
				}
			} else {
				// Example: an 800 × 1000 portrait area with 4:3 video gives 600, under the 750
				// cap; a 9:16 video gives about 1422, which is clamped to 750.
				double dBoundsHeight = (taggerViewRect.Width) / VideoAspectRatio;
				double dMatchNavigatorViewRectMaxHeight = taggerViewRect.Height * 0.75;

				if ( dBoundsHeight > dMatchNavigatorViewRectMaxHeight ) {
					dBoundsHeight = dMatchNavigatorViewRectMaxHeight;
				}

				m_matchNavigatorViewRect.P00 = new Vector2(0, dBoundsHeight);
				if ( hasMatchNavigatorView ) {
					m_playbackViewRect.P11 = m_matchNavigatorViewRect.P10;
				} else {
					m_matchNavigatorViewRect = m_matchNavigatorViewRect.Shift(m_matchNavigatorViewRect.P01 - m_matchNavigatorViewRect.P00);
				}
			}

			double dPlaybackControlHeightToUse = m_taggerViewModel.PlaybackControlsViewModel.DynamicHeight;
			m_playbackControlRect = new Rect2(0, m_playbackViewRect.Height, m_playbackViewRect.Width, dPlaybackControlHeightToUse);
			if ( isPlaybackControlExpanded ) m_playbackControlRect = m_playbackControlRect.Shift(new Vector2(0, -dPlaybackControlHeightToUse));

			double dPresenterItemInfoWidthToUse = m_taggerViewModel.PresenterItemInfoViewModel.DynamicWidth;
			double dPresenterItemInfoHeightToUse = m_taggerViewModel.PresenterItemInfoViewModel.DynamicHeight;
			m_presenterItemInfoViewRect = new Rect2(0, 0, m_playbackViewRect.Width, dPresenterItemInfoHeightToUse);
			// There is no hidden case here: the info strip stays at the top or moves down by
			// topOffset.
			if ( hasNavigationBar || (!isDeviceLandscape && hasSearchView) ) {
				m_presenterItemInfoViewRect = m_presenterItemInfoViewRect.Shift(new Vector2(0, topOffset));
			}

			m_compositionViewRect = m_playbackViewRect;

			m_searchViewRect.P00 = new Vector2(m_matchNavigatorViewRect.P00.X, 0);
			m_searchViewRect.P11 = new Vector2(m_matchNavigatorViewRect.P10.X, topOffset);
			if ( !hasSearchView ) m_searchViewRect = m_searchViewRect.Shift(m_searchViewRect.P00 - m_searchViewRect.P01);

			if ( m_taggerViewModel.IsInSplitScreenMode ) {
				if ( isDeviceLandscape ) {
					m_compositionViewRect.P11 = new Vector2(taggerViewRect.Width * 0.5f, taggerViewRect.Height);
				} else {
					m_compositionViewRect.P11 = new Vector2(taggerViewRect.Width, taggerViewRect.Height * 0.5f);
				}
			}

			m_textPropertyEditorRect = m_taggerViewRect;
			if ( !isTextPropertyEditorVisible ) {
				m_textPropertyEditorRect = m_textPropertyEditorRect.Shift(new Vector2(0, -m_textPropertyEditorRect.Height));
			} else {
				// With the text editor visible, the composition view moves up by 12% of its height
				// in landscape, and in portrait by 6.6% only in sector edit mode; for example, a
				// 600-high composition in landscape moves up by 72.
				if ( isInSectorEditMode ) {
					if ( isDeviceLandscape ) {
						m_compositionViewRect = m_compositionViewRect.Shift(new Vector2(0, -m_compositionViewRect.Height * 0.12));
					} else {
						m_compositionViewRect = m_compositionViewRect.Shift(new Vector2(0, -m_compositionViewRect.Height * 0.066));
					}
				} else if ( isDeviceLandscape ) {
					m_compositionViewRect = m_compositionViewRect.Shift(new Vector2(0, -m_compositionViewRect.Height * 0.12));
				}
			}

			// Update data members
			m_isDeviceLandscape = isDeviceLandscape;
			m_taggerRect = taggerRect;
		}
	}
}
