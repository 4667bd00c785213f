/*
 * Drives a two-track split-screen video view. It builds a composition from two scenes and plays it
 * through a video player view model. It routes pointer input to a drawing view model bound to
 * whichever track is under the cursor, and exports the result to a new .mp4 file in a match
 * created for the export. Scenes is assigned as an array of exactly two, and the composition is
 * built only while active, either on Activate(true) or when Scenes is set while active. Track
 * moves through ModifyTrackStart feed UpdatePlayRange, which sets the player's play and stepping
 * range from the union of both tracks, while export uses their overlap. Export clones the
 * composition and hands a conversion document to the video converter, and the outcome is handled
 * in the converter's StateChanged handler, which finishes, cancels or fails the export and cleans
 * up the clone and match.
 */
using System;
using System.Linq;
using Renmevik.Common;
using Renmevik.ViewModel.Media;
using Renmevik.Component.Media;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.Library.Base;
using Renmevik.Math;

namespace Renmevik.ViewModel.Tagger
{
	/// <summary>
	/// Owns the composition, the drawing view model and the two track view models; it owns the
	/// video player view model only when none was passed in.
	/// </summary>
	public class VideoCompositionViewModel : DisposableViewModelBase, IVideoCompositionViewModel
	{
		/// <summary>
		/// Passes null for the player to the full constructor, so this object creates, configures
		/// and later disposes its own player.
		/// </summary>
		public VideoCompositionViewModel(
			IVideoComponentFactory videoComponentFactory,
			ICompositionView compositionView,
			IPresenterContext presenterContext,
			IPlaybackSettings playbackSettings,
			IDrawingSettings drawingSettings,
			ITaggerSettings taggerSettings,
			ICaptureComponentFactory captureComponentFactory)
			: this(videoComponentFactory, compositionView, presenterContext, playbackSettings, drawingSettings, taggerSettings, null, captureComponentFactory)
		{
		}

		/// <summary>
		/// A non-null videoPlayerViewModel is shared: it gets no configuration here and is not
		/// disposed by this object. With null, a MatchPlayerViewModel is created, configured and
		/// owned.
		/// </summary>
		public VideoCompositionViewModel(
			IVideoComponentFactory videoComponentFactory,
			ICompositionView compositionView,
			IPresenterContext presenterContext,
			IPlaybackSettings playbackSettings,
			IDrawingSettings drawingSettings,
			ITaggerSettings taggerSettings,
			IVideoPlayerViewModel videoPlayerViewModel,
			ICaptureComponentFactory captureComponentFactory)
		{
			m_videoComponentFactory = videoComponentFactory;
			m_presenterContext = presenterContext;
			m_taggerSettings = taggerSettings;

			// create the video player viewmodel
			if (videoPlayerViewModel != null)
			{
				m_isOwnerOfVideoPlayerViewModel = false;
				m_videoPlayerViewModel = videoPlayerViewModel;
			}
			else
			{
				m_isOwnerOfVideoPlayerViewModel = true;
				m_videoPlayerViewModel = new MatchPlayerViewModel(videoComponentFactory, compositionView, playbackSettings);
				// Keeps the play range from being reset when playing starts and holds the position
				// inside it, so the range set by UpdatePlayRange applies during playback.
				m_videoPlayerViewModel.IsResetPlayRangeOnPlayEnabled = false;
				m_videoPlayerViewModel.MustConstrainVideoPositionToPlayRangeOnPlay = true;

				// Tagger settings are optional. When present, the owned player starts at the
				// stored rate, and the PropertyChanged handler writes later rate changes back.
				if (m_taggerSettings != null)
					m_videoPlayerViewModel.PlaybackRate = m_taggerSettings.PlaybackRate;
			}

			// Subscribed for both owned and shared players; DisposeDerived removes it in both
			// cases.
			m_videoPlayerViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(m_videoPlayerViewModel_PropertyChanged);

			// create the drawing viewmodel
			m_drawingViewModel = new DrawingViewModel(null, drawingSettings, m_videoPlayerViewModel, captureComponentFactory);
			// Parents the drawing view model to the whole composition's view box manager;
			// SetCurrentTrackIndex later sets its per-track ViewBoxManager and DrawingGroup.
			m_drawingViewModel.ParentViewBoxManager = m_videoPlayerViewModel.ViewBoxManager;

			// create the video track viewmodels
			m_videoTrackViewModels = new IVideoTrackViewModel[IND_MAX];
			// One track view model per split-screen slot, IND_MAX in all, each given its index and
			// a reference back to this object.
			for (int i = 0; i < m_videoTrackViewModels.Length; i++)
			{
				m_videoTrackViewModels[i] = new VideoTrackViewModel(i, this);
			}

			// -1 means no track is selected yet. OpenDocument sets it to 0, and input handlers
			// that test for >= 0 do nothing until then.
			m_currentTrackIndex = -1;

			// create the video writer
			m_videoCompositionFileWriter = videoComponentFactory.CreateVideoConverter();
			m_videoCompositionFileWriter.StateChanged += new MediaConverterStateChangedHandler(VideoCompositionFileWriter_StateChanged);
			m_videoCompositionFileWriter.ProgressChanged += new MediaConverterProgressChangedHandler(VideoCompositionFileWriter_ProgressChanged);
		}

		/// <summary>
		/// Tears down in a fixed order: external references, the converter with its handlers
		/// detached, the export clone, the drawing view model, the player, the track view models
		/// and finally the composition.
		/// </summary>
		protected override void DisposeDerived()
		{
			base.DisposeDerived();

			// clear references
			m_presenterContext = null;
			m_videoComponentFactory = null;
			m_taggerSettings = null;

			// close video writer
			if (m_videoCompositionFileWriter != null)
			{
				// Handlers are removed before Dispose so no further converter events reach this
				// object while it is being torn down.
				m_videoCompositionFileWriter.StateChanged -= VideoCompositionFileWriter_StateChanged;
				m_videoCompositionFileWriter.ProgressChanged -= VideoCompositionFileWriter_ProgressChanged;
				m_videoCompositionFileWriter.Dispose();
				m_videoCompositionFileWriter = null;
			}

			if (m_videoCompositionForExport != null)
			{
				m_videoCompositionForExport.Dispose();
				m_videoCompositionForExport = null;
			}

			// dispose the drawing viewmodel
			if (m_drawingViewModel != null)
			{
				// Detached from the player's view box manager before disposal, since a shared
				// player can outlive this object.
				m_drawingViewModel.ParentViewBoxManager = null;
				m_drawingViewModel.Dispose();
				m_drawingViewModel = null;
			}

			// dispose the video player viewmodel
			if (m_videoPlayerViewModel != null)
			{
				m_videoPlayerViewModel.PropertyChanged -= m_videoPlayerViewModel_PropertyChanged;

				// A shared player is only unsubscribed and never disposed here.
				if (m_isOwnerOfVideoPlayerViewModel)
				{
					m_videoPlayerViewModel.Dispose();
				}
				m_videoPlayerViewModel = null;
			}

			// dispose the video track viewmodels
			if (m_videoTrackViewModels != null)
			{
				for (int i = 0; i < m_videoTrackViewModels.Length; i++)
				{
					m_videoTrackViewModels[i].Dispose();
					m_videoTrackViewModels[i] = null;
				}
				m_videoTrackViewModels = null;
			}

			// dispose the composition
			if (m_videoComposition != null)
			{
				m_videoComposition.Dispose();
				m_videoComposition = null;
			}
		}

		//*
		//*	Basic properties for initialization of the view model
		//*

		public int CurrentTrackIndex
		{
			get { return m_currentTrackIndex; }
		}

		public ViewBoxConstraintMode ViewBoxConstraintModeForShiftAndZoom
		{
			get { return m_viewBoxConstraintModeForShiftAndZoom; }
			set { m_viewBoxConstraintModeForShiftAndZoom = value; }
		}

		public StretchMode StretchModeForInitialZoom
		{
			get { return m_stretchModeForInitialZoom; }
			set { m_stretchModeForInitialZoom = value; }
		}

		public IPresenterItemScene[] Scenes
		{
			get { return m_scenes; }

			// Closes the old document, stores and checks the new array, then reopens. Closing and
			// opening happen only while active; otherwise Activate(true) opens the stored scenes
			// later.
			set
			{
				// close the previous document
				if (m_isActive && m_scenes != null)
				{
					m_videoPlayerViewModel.CloseDocument();
				}

				// store the scenes
				m_scenes = value;
				// Null clears the scenes, and any non-null array must have exactly IND_MAX
				// entries. The check follows the assignment, so a wrong-length array is already
				// stored when the exception is thrown.
				if (m_scenes != null && m_scenes.Length != m_videoTrackViewModels.Length)
				{
					throw new MediaComponentException("VideoCompositionViewModel.Scenes.set: m_scenes != null && m_scenes.Length != m_videoTrackViewModels.Length");
				}

				// open the new document
				if (m_isActive && m_scenes != null)
				{
					// Both entries are passed on, and OpenDocument treats a null entry as an
					// absent side.
					OpenDocument(m_scenes[0], m_scenes[1]);
				}

				// raise the property changed event
				RaisePropertyChanged("Scenes");
			}
		}

		/// <summary>
		/// Null until OpenDocument has built a composition.
		/// </summary>
		public IPresenterItemDocument Document
		{
			get
			{
				if (m_videoComposition == null)
					return null;

				return m_videoComposition.Document;
			}
		}

		public IDrawingViewModel DrawingViewModel
		{
			get { return m_drawingViewModel; }
		}

		public IVideoPlayerViewModel VideoPlayerViewModel
		{
			get { return m_videoPlayerViewModel; }
		}

		public IVideoTrackViewModel[] VideoTrackViewModels
		{
			get { return m_videoTrackViewModels; }
		}

		// presenter context

		public IPresenterContext PresenterContext
		{
			get { return m_presenterContext; }
		}

		// create / destroy composition

		private void OpenDocument(IPresenterItemScene scene0, IPresenterItemScene scene1)
		{
			// destroy the old composition
			if (m_videoComposition != null)
			{
				// The previous composition is disposed first, so each call replaces it. A running
				// export works on its own clone, not on this instance.
				m_videoComposition.Dispose();
				m_videoComposition = null;
			}

			// turn off export indicator
			IsExporting = false;

			// check and get media path
			string mediaPath0 = null;
			string mediaPath1 = null;
			MediaProperties mediaProperties0 = null;
			MediaProperties mediaProperties1 = null;
			// A missing scene keeps a null path, null properties and FrameRate(1.0), and that
			// value is what enters the frame-rate comparison for that side.
			FrameRate frameRate0 = new FrameRate(1.0);
			FrameRate frameRate1 = new FrameRate(1.0);

			if (scene0 != null)
			{
				// The preview path takes precedence over the media path. A scene with neither
				// throws before any new composition is created, leaving m_videoComposition null.
				if (!String.IsNullOrEmpty(scene0.PDPreviewPath))
				{
					mediaPath0 = scene0.PDPreviewPath;
				}
				else if (!String.IsNullOrEmpty(scene0.MediaPath))
				{
					mediaPath0 = scene0.MediaPath;
				}
				else
				{
					throw new MediaComponentException("VideoCompositionViewModel.OpenDocument(): MediaPath0 == null && PDPreviewPath0 == null");
				}
				mediaProperties0 = scene0.MediaProperties;

				frameRate0 = new FrameRate(mediaProperties0);
			}

			if (scene1 != null)
			{
				if (!String.IsNullOrEmpty(scene1.PDPreviewPath))
				{
					mediaPath1 = scene1.PDPreviewPath;
				}
				else if (!String.IsNullOrEmpty(scene1.MediaPath))
				{
					mediaPath1 = scene1.MediaPath;
				}
				else
				{
					throw new MediaComponentException("VideoCompositionViewModel.OpenDocument(): MediaPath1 == null && PDPreviewPath1 == null");
				}
				mediaProperties1 = scene1.MediaProperties;

				frameRate1 = new FrameRate(mediaProperties1);
			}

			// get the minimal frame rate

			FrameRate frameRate;

			// Keeps the rate with the smaller average time per frame. For example, 40 fps (25 ms)
			// against 25 fps (40 ms) selects 40 fps, and a tie keeps scene 0.
			if (frameRate0.AverageTimePerFrame <= frameRate1.AverageTimePerFrame)
				frameRate = frameRate0;
			else
				frameRate = frameRate1;

			// create the composition
			m_videoComposition = VideoComposition.CreateSplitScreenComposition(m_presenterContext.GlobalCacheManager.PresenterItemFactory, m_videoPlayerViewModel.ViewBoxManager, mediaPath0, mediaProperties0, mediaPath1, mediaProperties1, frameRate, m_stretchModeForInitialZoom);

			// open the composition
			DCPReference dcpReference = new DCPReference(-1001L, -1002L, -1003L);
			m_videoPlayerViewModel.OpenDocument(m_videoComposition.Document, dcpReference, PlayModeEnum.PlayAll);

			// Start and End depend on the new composition, so bindings on this object and on every
			// track view model are refreshed.
			RaisePropertyChanged("Start");
			RaisePropertyChanged("End");
			for (int i = 0; i < m_videoTrackViewModels.Length; i++)
			{
				m_videoTrackViewModels[i].RaisePropertyChangedEx("CompositionStart");
				m_videoTrackViewModels[i].RaisePropertyChangedEx("CompositionEnd");
				m_videoTrackViewModels[i].RaisePropertyChangedEx("Start");
				m_videoTrackViewModels[i].RaisePropertyChangedEx("End");
			}

			// update the play range
			UpdatePlayRange();

			// seek to position 0
			long deltaTime = frameRate.AverageTimePerFrameRoundedAsLong;
			// The initial position is one frame after track 0's start, so a start of 0 and a frame
			// time of 400 give 400. This also becomes the sync position passed to export until a
			// track is moved.
			long position = GetTrackStart(0);
			position += deltaTime;
			m_videoPlayerViewModel.SetVideoPosition(position, SetPositionPlayMode.None);
			m_syncPosition = position;

			// set the track index
			SetCurrentTrackIndex(0);
		}

		//*
		//*	Properties to replace MatchPlayer
		//*

		public long Start
		{
			// Composition time starts at 0 here; End is the composition's duration, or 0 with no
			// composition.
			get { return 0; }
		}

		public long End
		{
			get
			{
				if (m_videoComposition == null)
					return 0;

				return m_videoComposition.Duration;
			}
		}

		/// <summary>
		/// Reads back the player's current range for the first section, which UpdatePlayRange sets,
		/// and returns 0 when there is no composition, document or section.
		/// </summary>
		public long PlayRangeStart
		{
			get
			{
				// the visible section may be unavailable
				if (m_videoComposition == null || m_videoComposition.Document == null || m_videoComposition.Document.SectionList.Count == 0)
					return 0;

				IPresenterItemSection visibleSection = m_videoComposition.Document.SectionList[0];
				long playRangeStart = 0;
				long playRangeEnd = 0;
				m_videoPlayerViewModel.GetPlayRange(visibleSection, out playRangeStart, out playRangeEnd);

				return playRangeStart;
			}
		}

		/// <summary>
		/// Same lookup as PlayRangeStart, returning the end value instead.
		/// </summary>
		public long PlayRangeEnd
		{
			get
			{
				// the visible section may be unavailable
				if (m_videoComposition == null || m_videoComposition.Document == null || m_videoComposition.Document.SectionList.Count == 0)
					return 0;

				IPresenterItemSection visibleSection = m_videoComposition.Document.SectionList[0];
				long playRangeStart = 0;
				long playRangeEnd = 0;
				m_videoPlayerViewModel.GetPlayRange(visibleSection, out playRangeStart, out playRangeEnd);

				return playRangeEnd;
			}
		}

		/// <summary>
		/// Returns the track's start in composition time as the composition reports it, or 0 with
		/// no composition; the layout times are fetched and discarded.
		/// </summary>
		public long GetTrackStart(int trackIndex)
		{
			if (m_videoComposition == null)
				return 0;

			long start;
			long end;
			long layoutStart;
			long layoutEnd;
			m_videoComposition.GetTime(trackIndex, out start, out end, out layoutStart, out layoutEnd);

			return start;
		}

		/// <summary>
		/// Same as GetTrackStart, but returns the track's end time.
		/// </summary>
		public long GetTrackEnd(int trackIndex)
		{
			if (m_videoComposition == null)
				return 0;

			long start;
			long end;
			long layoutStart;
			long layoutEnd;
			m_videoComposition.GetTime(trackIndex, out start, out end, out layoutStart, out layoutEnd);

			return end;
		}

		/// <summary>
		/// Shifts a whole track by a number of frames: start and end move by the same amount, so
		/// the track's length and layout times are unchanged. Index -1 means the current track.
		/// </summary>
		public void ModifyTrackStart(int trackIndex, int deltaFrames)
		{
			if (m_videoComposition == null)
			{
				throw new Exception("VideoCompositionViewModel.ModifyTrackStart: m_videoComposition == null");
			}

			if (trackIndex == -1)
			{
				trackIndex = m_currentTrackIndex;
			}

			// deltaFrames is widened to long before the multiply, so -3 frames at a frame time of
			// 400 move start and end each by -1200.
			long deltaTime = deltaFrames * m_videoComposition.FrameRate.AverageTimePerFrameRoundedAsLong;

			long start;
			long end;
			long layoutStart;
			long layoutEnd;
			m_videoComposition.GetTime(trackIndex, out start, out end, out layoutStart, out layoutEnd);
			start += deltaTime;
			end += deltaTime;

			long animationDuration = TimeConversion.SecondsToReferenceTime(SPLITSCREEN_ADJUST_ANIMATION_DURATION);
			// The change animates over SPLITSCREEN_ADJUST_ANIMATION_DURATION seconds. Afterwards
			// the player's composer position is recorded as the sync position that export passes
			// on as SpecialPosition.
			m_videoComposition.SetTime(trackIndex, start, end, layoutStart, layoutEnd, animationDuration);

			// set the sync position
			m_syncPosition = m_videoPlayerViewModel.ComposerPosition;

			// update the play range
			UpdatePlayRange();

			// The play range is recomputed from both tracks, so its bindings are told it changed.
			RaisePropertyChanged("PlayRangeStart");
			RaisePropertyChanged("PlayRangeEnd");
		}

		/// <summary>
		/// Moves a track so it starts at newStart while keeping its length: start 1000, end 5000
		/// and newStart 2000 give end 6000. Index -1 means the current track.
		/// </summary>
		public void ModifyTrackStart(int trackIndex, long newStart)
		{
			if (m_videoComposition == null)
			{
				throw new Exception("VideoCompositionViewModel.ModifyTrackStart: m_videoComposition == null");
			}

			if (trackIndex == -1)
			{
				trackIndex = m_currentTrackIndex;
			}

			long start;
			long end;
			long layoutStart;
			long layoutEnd;
			m_videoComposition.GetTime(trackIndex, out start, out end, out layoutStart, out layoutEnd);
			long length = end - start;

			start = newStart;
			end = start + length;

			long animationDuration = TimeConversion.SecondsToReferenceTime(SPLITSCREEN_ADJUST_ANIMATION_DURATION);
			m_videoComposition.SetTime(trackIndex, start, end, layoutStart, layoutEnd, animationDuration);

			// set the sync position
			m_syncPosition = m_videoPlayerViewModel.ComposerPosition;

			// update the play range
			UpdatePlayRange();

			RaisePropertyChanged("PlayRangeStart");
			RaisePropertyChanged("PlayRangeEnd");
		}

		private void UpdatePlayRange()
		{
			// the visible section may be unavailable
			if (m_videoComposition == null || m_videoComposition.Document == null || m_videoComposition.Document.SectionList.Count == 0)
				return;

			// Only the first section of the document is treated as visible, and it receives both
			// the play and the stepping range.
			IPresenterItemSection visibleSection = m_videoComposition.Document.SectionList[0];
			// constrain the play range to the start/end times of tracks
			long start0 = GetTrackStart(0);
			long start1 = GetTrackStart(1);
			// The play range covers the union of both tracks. Starts of 100 and 300 with ends of
			// 900 and 1200 give 100..1200 before adjustment.
			long playRangeStart = System.Math.Min(start0, start1);
			long end0 = GetTrackEnd(0);
			long end1 = GetTrackEnd(1);
			long playRangeEnd = System.Math.Max(end0, end1);

			// make sure the start is exactly on a frame
			long frameInterval = m_videoComposition.FrameRate.AverageTimePerFrameRoundedAsLong;

			// a hack, hope to avoid the following problem
			// the first frame start is at 1 instead of 0 when camera is in use
			long minQuantum = TimeConversion.SecondsToReferenceTime(0.16);

			// When the player capability PlayToOffset is 0, neither the one-frame start offset nor
			// the end trim is applied.
			if (m_videoPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayerCapabilities.PlayToOffset == 0)
			{
				frameInterval = 0;
				minQuantum = 0;
			}

			long minDuration = TimeConversion.SecondsToReferenceTime(0.2);

			// With a frame interval of 40 and a quantum of 160, the range 100..1200 becomes
			// 140..1040. If the result is shorter than minDuration, the end is set to start plus
			// minDuration, which also covers an end that fell before the start.
			playRangeStart += frameInterval;
			playRangeEnd -= minQuantum;

			// make sure the range end is at least minDuration away from playRangeStart
			if ((playRangeEnd - playRangeStart) < minDuration)
			{
				playRangeEnd = playRangeStart + minDuration;
			}

			// update the play range
			m_videoPlayerViewModel.SetPlayRange(visibleSection, playRangeStart, playRangeEnd);

			// set steppings
			long beginStepRange = playRangeStart;
			// The stepping range begins with the play range but extends one frame beyond its end.
			long endStepRange = playRangeEnd + m_videoComposition.FrameRate.AverageTimePerFrameRoundedAsLong;
			m_videoPlayerViewModel.VideoPlayerInterfaceProvider.SectionPlayRange.SetSteppingRange(visibleSection, beginStepRange, endStepRange);
		}

		/// <summary>
		/// A repeated Activate(true) does nothing. Deactivation always closes the document and
		/// raises IsActive, even when already inactive, and only an owned player is activated or
		/// deactivated.
		/// </summary>
		public void Activate(bool activate)
		{
			if (activate)
			{
				if (!m_isActive)
				{
					if (m_isOwnerOfVideoPlayerViewModel)
					{
						m_videoPlayerViewModel.Activate(true);
					}

					m_isActive = true;

					// Scenes assigned while inactive are opened here.
					if (m_scenes != null)
					{
						OpenDocument(m_scenes[0], m_scenes[1]);
					}

					RaisePropertyChanged("IsActive");
				}
			}
			else
			{
				// Closing the document does not dispose m_videoComposition; it stays until the
				// next OpenDocument or disposal.
				m_videoPlayerViewModel.CloseDocument();

				if (m_isOwnerOfVideoPlayerViewModel)
				{
					m_videoPlayerViewModel.Activate(false);
				}

				m_isActive = false;

				RaisePropertyChanged("IsActive");
			}
		}

		public bool IsActive
		{
			get { return m_isActive; }
		}

		//*
		//*	Zoom & Shift
		//*

		public void BeginZoom(Vector2 posInViewSpace)
		{
			// Ignored while a zoom gesture is already in progress, so BeginZoom and EndZoom pairs
			// do not nest; shift uses the same guard.
			if (m_videoPlayerViewModel == null || m_videoComposition == null || m_currentViewBoxManagerForZoom != null)
				return;

			// transfrom viewport input point to composition space
			if (posInViewSpace.IsValid)
				UpdateCurrentTrackIndex(posInViewSpace);

			// An invalid position leaves the current track as it was, so the zoom applies to the
			// track chosen earlier. Nothing starts while no track is selected.
			if (m_currentTrackIndex >= 0)
			{
				m_currentViewBoxManagerForZoom = m_videoComposition.GetViewBoxManager(m_currentTrackIndex);
				// EndZoom reads the same constraint-mode property again to end the mode begun
				// here.
				m_currentViewBoxManagerForZoom.BeginViewBoxConstraintMode(m_viewBoxConstraintModeForShiftAndZoom);
			}
		}

		public void EndZoom()
		{
			if (m_videoPlayerViewModel == null || m_videoComposition == null || m_currentViewBoxManagerForZoom == null)
				return;

			m_currentViewBoxManagerForZoom.EndViewBoxConstraintMode(m_viewBoxConstraintModeForShiftAndZoom);
			m_currentViewBoxManagerForZoom = null;
		}

		public void BeginShift(Vector2 posInViewSpace)
		{
			if (m_videoPlayerViewModel == null || m_videoComposition == null || m_currentViewBoxManagerForShift != null)
				return;

			// transfrom viewport input point to composition space
			UpdateCurrentTrackIndex(posInViewSpace);
			// Unlike BeginZoom, the position is always used to pick the track.
			if (m_currentTrackIndex >= 0)
			{
				m_currentViewBoxManagerForShift = m_videoComposition.GetViewBoxManager(m_currentTrackIndex);
				m_currentViewBoxManagerForShift.BeginViewBoxConstraintMode(m_viewBoxConstraintModeForShiftAndZoom);
			}
		}

		public void EndShift()
		{
			if (m_videoPlayerViewModel == null || m_videoComposition == null || m_currentViewBoxManagerForShift == null)
				return;

			m_currentViewBoxManagerForShift.EndViewBoxConstraintMode(m_viewBoxConstraintModeForShiftAndZoom);
			m_currentViewBoxManagerForShift = null;
		}

		/// <summary>
		/// Does nothing unless BeginZoom found a track. A valid center zooms about that point
		/// mapped into the track's space, and an invalid one zooms about the current view box
		/// center.
		/// </summary>
		public void Zoom(Vector2 centerInViewSpace, double relativeZoomFactor)
		{
			if (m_videoPlayerViewModel == null || m_videoComposition == null || m_currentViewBoxManagerForZoom == null)
				return;

			if (centerInViewSpace.IsValid)
			{
				// transfrom viewport input point to composition space
				Vector2 centerInTrackSpace = TransformViewToTrackSpace(m_currentViewBoxManagerForZoom, centerInViewSpace);

				m_currentViewBoxManagerForZoom.Zoom(centerInTrackSpace, relativeZoomFactor, true);
			}
			else
			{
				// center based zoom
				Vector2 centerInViewBoxSpace = m_currentViewBoxManagerForZoom.ViewBoxCenter;
				m_currentViewBoxManagerForZoom.Zoom(centerInViewBoxSpace, relativeZoomFactor, true);
			}
		}

		public void Shift(Vector2 deltaInViewSpace)
		{
			if (m_videoPlayerViewModel == null || m_videoComposition == null || m_currentViewBoxManagerForShift == null)
				return;

			// transfrom viewport input point to composition space
			Vector2 originInTrackSpace = TransformViewToTrackSpace(m_currentViewBoxManagerForShift, new Vector2(0, 0));

			// Mapping both the origin and the delta and then subtracting removes the translation
			// part of the mapping, leaving a pure displacement in track space.
			Vector2 deltaInTrackSpace = TransformViewToTrackSpace(m_currentViewBoxManagerForShift, deltaInViewSpace) - originInTrackSpace;
			// With a non-zero multiplier the displacement is scaled by zoom factor times
			// multiplier, so zoom 2 with multiplier 1 doubles it; a multiplier of 0 leaves it
			// unscaled rather than zeroing it. The result is negated when applied, moving the view
			// box against the drag.
			if (m_shiftMultiplier != 0)
			{
				deltaInTrackSpace *= (m_currentViewBoxManagerForShift.ZoomFactor * m_shiftMultiplier);
			}

			// shift using delta vector
			m_currentViewBoxManagerForShift.Shift(-deltaInTrackSpace, true);
		}

		/// <summary>
		/// Toggles the track under the point between its base zoom and a close-up. It does nothing
		/// when the point is outside every track and no track was selected before.
		/// </summary>
		public void ToggleZoom100And200(Vector2 centerInViewSpace)
		{
			if (m_videoPlayerViewModel == null || m_videoComposition == null)
				return;

			// transfrom viewport input point to composition space
			UpdateCurrentTrackIndex(centerInViewSpace);

			if (m_currentTrackIndex >= 0)
			{
				IViewBoxManager viewBoxManager = m_videoComposition.GetViewBoxManager(m_currentTrackIndex);

				// At zoom 1 or below, zooms in around the point to the track's initial zoom, but
				// to at least 2.0: an initial zoom of 1.5 gives 2.0 and 3.0 gives 3.0. Otherwise
				// it returns to 1.0 centered on ViewBox0.
				if (viewBoxManager.ZoomFactor <= 1)
				{
					Vector2 centerInTrackSpace = TransformViewToTrackSpace(viewBoxManager, centerInViewSpace);
					double initialZoom = m_videoComposition.GetInitialZoom(m_currentTrackIndex);
					if (initialZoom < MAXIMUM_ADDITIONAL_ZOOM_ON_CENTER)
						initialZoom = MAXIMUM_ADDITIONAL_ZOOM_ON_CENTER;
					viewBoxManager.SetZoom(centerInTrackSpace, initialZoom, true);
				}
				else
				{
					viewBoxManager.SetZoom(viewBoxManager.ViewBox0.Center, MINIMUM_ZOOM_VALUE, true);
				}
			}
		}

		/// <summary>
		/// Delegates to the track's view box manager, and does nothing when that manager is null or
		/// there is no composition.
		/// </summary>
		public void MaximizeWidth(int trackIndex)
		{
			if (m_videoPlayerViewModel == null || m_videoComposition == null)
				return;

			IViewBoxManager viewBoxManager = m_videoComposition.GetViewBoxManager(trackIndex);
			if (viewBoxManager == null)
				return;

			viewBoxManager.MaximizeWidth();
		}

		public void MaximizeHeight(int trackIndex)
		{
			if (m_videoPlayerViewModel == null || m_videoComposition == null)
				return;

			IViewBoxManager viewBoxManager = m_videoComposition.GetViewBoxManager(trackIndex);
			if (viewBoxManager == null)
				return;

			viewBoxManager.MaximizeHeight();
		}

		/// <summary>
		/// Default 1.0; Shift treats 0 as no scaling.
		/// </summary>
		public double ShiftMultiplier
		{
			get { return m_shiftMultiplier; }
			set { m_shiftMultiplier = value; }
		}

		//*
		//*	Drawing
		//*

		public void RaiseMouseDown(Vector2 posInViewSpace)
		{
			// Picks the track under the pointer first, so the drawing view model is bound to that
			// track before it sees the press.
			UpdateCurrentTrackIndex(posInViewSpace);

			// track number changed?
			if (m_currentTrackIndex >= 0)
			{
				// The test is on the current selection, not on this hit, so a press outside every
				// track is still forwarded once any track has been selected. Positions reach the
				// drawing view model in composition space, not track space.
				Vector2 posInCompositionSpace = TransformViewToCompositionSpace(posInViewSpace);
				((IUIEventListener)m_drawingViewModel).RaiseMouseDown(posInCompositionSpace);
			}
		}

		/// <summary>
		/// Move, up and cancel do not re-pick the track, so the drawing view model stays bound to
		/// the track chosen at mouse down.
		/// </summary>
		public void RaiseMouseMove(Vector2 posInViewSpace)
		{
			Vector2 posInCompositionSpace = TransformViewToCompositionSpace(posInViewSpace);
			((IUIEventListener)m_drawingViewModel).RaiseMouseMove(posInCompositionSpace);
		}

		public void RaiseMouseUp(Vector2 posInViewSpace)
		{
			Vector2 posInCompositionSpace = TransformViewToCompositionSpace(posInViewSpace);
			((IUIEventListener)m_drawingViewModel).RaiseMouseUp(posInCompositionSpace);
		}

		public void CancelCurrentWork(Vector2 posInViewSpace)
		{
			Vector2 posInCompositionSpace = TransformViewToCompositionSpace(posInViewSpace);
			((IUIEventListener)m_drawingViewModel).CancelCurrentWork(posInCompositionSpace);
		}

		/// <summary>
		/// Needs an open composition. View box manager events are unregistered while the drawing
		/// view model handles the keyboard and registered again afterwards, and the rectangle is
		/// rebuilt from its corners P00 and P11 mapped into composition space.
		/// </summary>
		public void RaiseKeyboardDisplayed(Rect2 keyboardRectInViewSpace)
		{
			m_videoComposition.UnregisterViewBoxManagerEvents();

			Rect2 keyboardRectInCompositionSpace = new Rect2(TransformViewToCompositionSpace(keyboardRectInViewSpace.P00), TransformViewToCompositionSpace(keyboardRectInViewSpace.P11));
			((IUIEventListener)m_drawingViewModel).RaiseKeyboardDisplayed(keyboardRectInCompositionSpace);

			m_videoComposition.RegisterViewBoxManagerEvents();
		}

		/// <summary>
		/// Uses the same unregister and register bracket as RaiseKeyboardDisplayed.
		/// </summary>
		public void RaiseKeyboardHidden()
		{
			m_videoComposition.UnregisterViewBoxManagerEvents();

			((IUIEventListener)m_drawingViewModel).RaiseKeyboardHidden();

			m_videoComposition.RegisterViewBoxManagerEvents();
		}

		/// <summary>
		/// Key and character input are forwarded unchanged, without picking a track.
		/// </summary>
		public void RaiseKeyDown(System.Windows.Input.Key key, System.Windows.Input.ModifierKeys modifierKeys)
		{
			((IUIEventListener)m_drawingViewModel).RaiseKeyDown(key, modifierKeys);
		}

		public void RaiseKeyUp(System.Windows.Input.Key key, System.Windows.Input.ModifierKeys modifierKeys)
		{
			((IUIEventListener)m_drawingViewModel).RaiseKeyUp(key, modifierKeys);
		}

		public void RaiseCharPressed(char ch)
		{
			((IUIEventListener)m_drawingViewModel).RaiseCharPressed(ch);
		}

		//*
		//*	Export Player Track Editing
		//*

		public void Export()
		{
			// The selection is cleared before export. IsExporting is set before
			// CreateMatchAndStartWriting runs, so it is already true if that method throws.
			m_drawingViewModel.ClearSelection();
			IsExporting = true;

			// create a new video and start to write
			CreateMatchAndStartWriting();
		}

		/// <summary>
		/// A busy converter is cancelled, and its Aborted state is handled in
		/// VideoCompositionFileWriter_StateChanged. A waiting converter raises ExportCancelled here
		/// directly, and in any other state nothing happens.
		/// </summary>
		public void CancelExport()
		{
			if (m_videoCompositionFileWriter.State == MediaConverterState.Busy)
				m_videoCompositionFileWriter.Cancel();
			else if (m_videoCompositionFileWriter.State == MediaConverterState.Waiting && ExportCancelled != null)
					ExportCancelled();
		}

		#region IVideoCompositionExportViewModel Members

		/// <summary>
		/// Raised with the new match after a finished export.
		/// </summary>
		public event ExportFinishedHandler ExportFinished;

		/// <summary>
		/// Raised from CancelExport for a waiting converter, or on the converter's Aborted state.
		/// </summary>
		public event ExportCancelledHandler ExportCancelled;

		/// <summary>
		/// Raised on the converter's Error state.
		/// </summary>
		public event ExportFailedHandler ExportFailed;

		public IEncodingProfile EncodingProfile
		{
			get
			{
				return m_encodingProfile;
			}
			set
			{
				m_encodingProfile = value;
				RaisePropertyChanged("EncodingProfile");
			}
		}

		public IEncodingOptions EncodingOptions
		{
			get
			{
				return m_encodingOptions;
			}
			set
			{
				m_encodingOptions = value;
				RaisePropertyChanged("EncodingOptions");
			}
		}

		/// <summary>
		/// Set true by Export, and set false by OpenDocument and after each handled converter end
		/// state.
		/// </summary>
		public bool IsExporting
		{
			get
			{
				return m_isExporting;
			}

			set
			{
				m_isExporting = value;
				RaisePropertyChanged("IsExporting");
			}
		}

		/// <summary>
		/// Holds the converter's progress ratio, updated by the ProgressChanged handler.
		/// </summary>
		public double ExportProgress
		{
			get
			{
				return m_exportProgress;
			}

			set
			{
				m_exportProgress = value;
				RaisePropertyChanged("ExportProgress");
			}
		}

		/// <summary>
		/// Set only when an ExportFailed handler is attached at the time of the error.
		/// </summary>
		public Exception LastError
		{
			get { return m_lastError; }
			private set { m_lastError = value; }
		}

		/// <summary>
		/// Default true: timecodes are hidden in the export clone's drawing document.
		/// </summary>
		public bool MustHideTimeCodesForExport
		{
			get { return m_mustHideTimeCodesForExport; }
			set { m_mustHideTimeCodesForExport = value; }
		}
		#endregion

		/// <summary>
		/// Builds a conversion document for the current composition and starts the converter. It
		/// needs an open composition, since m_videoComposition is cloned without a null check.
		/// </summary>
		private void CreateMatchAndStartWriting()
		{
			// step 1: check the viewmodel

			// pause the player if playing
			if (m_videoPlayerViewModel != null && m_videoPlayerViewModel.IsPlaying)
				m_videoPlayerViewModel.Pause();

			// create a new match
			m_newMatch = m_presenterContext.GlobalCacheManager.PresenterItemFactory.CreateTempMatch(true);

			// clone the composition for export
			// NOTE: cloning is neccessary because the composition is accessed both during capture and export concurrently
			// as a consequence the tag positions would be corrupt on export
			m_videoCompositionForExport = (IVideoComposition)m_videoComposition.Clone();

			// remove all timecodes
			if (MustHideTimeCodesForExport)
			{
				// Hiding runs on the clone, so the on-screen composition keeps its timecodes.
				HideAllTimeCodesVisitor visitor = new HideAllTimeCodesVisitor();
				m_videoCompositionForExport.Document.DrawingDocument.Accept(visitor);
			}

			// create the conversion document
			IConversionDocument conversionDocument = new Renmevik.Component.Media.ConversionDocument();
			// With no input path, the converter gets its content from the clone's drawing
			// document.
			conversionDocument.InputPath = null;
			conversionDocument.InputDrawingDocument = m_videoCompositionForExport.Document.DrawingDocument;
			// The file name comes from DateTime.Now through DataFormatter and is placed in the new
			// match's media root with an .mp4 extension.
			string dateTimeName = DataFormatter.CreateUniversalSortableNameFromDateTime(DateTime.Now);
			conversionDocument.OutputPath = MediaHelper.BuildMediaFileName(m_newMatch.MediaRootDir, dateTimeName, ".mp4", true);

			// set the export range
			long start0 = GetTrackStart(0);
			long start1 = GetTrackStart(1);
			// Export covers only the overlap of both tracks, unlike the play range: tracks
			// 100..900 and 300..1200 give 300..900.
			long exportStart = System.Math.Max(start0, start1);
			long end0 = GetTrackEnd(0);
			long end1 = GetTrackEnd(1);
			long exportEnd = System.Math.Min(end0, end1);

			// make sure the start is exactly on a frame
			long frameInterval = m_videoCompositionForExport.FrameRate.AverageTimePerFrameRoundedAsLong;

			long minDuration = TimeConversion.SecondsToReferenceTime(0.2);

			// Both ends are trimmed by one frame, so with a frame interval of 10, 300..900 becomes
			// 310..890. If the tracks overlap too little, the end is set to start plus
			// minDuration.
			exportStart += frameInterval;
			exportEnd -= frameInterval;

			// make sure that end is greater than start and there is a minimum duration
			if ((exportEnd - exportStart) < minDuration)
			{
				exportEnd = exportStart + minDuration;
			}

			conversionDocument.CueIn = exportStart;
			conversionDocument.CueOut = exportEnd;
			// The position recorded at open or at the last track move goes to the converter as
			// SpecialPosition.
			conversionDocument.SpecialPosition = m_syncPosition;

			// set the composition size to the size of the minimal track 
			int trackIndex = 0;
			// Only track 0's media properties set the output size, and absolute values are taken
			// so a negative width or height still yields a positive size.
			MediaProperties mediaProperties = m_videoCompositionForExport.GetMediaProperties(trackIndex);
			int trackWidth = System.Math.Abs(mediaProperties.Width);
			int trackHeight = System.Math.Abs(mediaProperties.Height);
			Rect2 viewBox = m_videoCompositionForExport.ViewBoxManager.ViewBox;
			int compositionWidth = 0;
			int compositionHeight = 0;
			// Orientation follows the composition view box. A 1080x1920 track in a wider-than-tall
			// view box exports at 1920x1080, and in any other view box at 1080x1920.
			if (viewBox.Width > viewBox.Height)
			{
				// landscape
				compositionWidth = System.Math.Max(trackWidth, trackHeight);
				compositionHeight = System.Math.Min(trackWidth, trackHeight);
			}
			else
			{
				// portrait
				compositionWidth = System.Math.Min(trackWidth, trackHeight);
				compositionHeight = System.Math.Max(trackWidth, trackHeight);
			}

			Rect2 newViewPort = new Rect2(0, 0, compositionWidth, compositionHeight);
			// Only the clone's viewport is resized to the output size; the live composition keeps
			// its own.
			m_videoCompositionForExport.SetViewPort(newViewPort);

			// set the encoding profile
			if (EncodingProfile != null)
			{
				// An XML profile is copied with its video size replaced by the composition size.
				if (EncodingProfile is XMLVideoAudioEncodingProfile)
				{
					XMLVideoAudioEncodingProfile xmlEncodingProfile = EncodingProfile as XMLVideoAudioEncodingProfile;
					XMLVideoAudioEncodingProfile xmlEncodingProfile2 = new XMLVideoAudioEncodingProfile(xmlEncodingProfile.Xml, xmlEncodingProfile.FromWeb, xmlEncodingProfile.SoftwareCopyrightSignature);
					xmlEncodingProfile2.VideoSize = new System.Windows.Size(compositionWidth, compositionHeight);
					conversionDocument.EncodingProfile = xmlEncodingProfile2;
				}
				else
				{
					VideoAudioEncodingProfile videoEncodingProfile = EncodingProfile as VideoAudioEncodingProfile;
					if (videoEncodingProfile != null)
					{
						// A plain profile keeps its own size when both dimensions are non-zero;
						// otherwise the composition size is used. A profile of any other type
						// leaves EncodingProfile null, and the default below applies.
						if ((int)videoEncodingProfile.VideoSize.Width != 0 && (int)videoEncodingProfile.VideoSize.Height != 0)
							conversionDocument.EncodingProfile = new VideoAudioEncodingProfile(
								videoEncodingProfile.Id,
								videoEncodingProfile.Name,
								videoEncodingProfile.MediaContainerType,
								(int)videoEncodingProfile.VideoSize.Width,
								(int)videoEncodingProfile.VideoSize.Height,
								videoEncodingProfile.VideoKbps,
								videoEncodingProfile.AudioKbps,
								videoEncodingProfile.KeyFrameInterval);
						else
							conversionDocument.EncodingProfile = new VideoAudioEncodingProfile(
								videoEncodingProfile.Id,
								videoEncodingProfile.Name,
								videoEncodingProfile.MediaContainerType,
								compositionWidth,
								compositionHeight,
								videoEncodingProfile.VideoKbps,
								videoEncodingProfile.AudioKbps,
								videoEncodingProfile.KeyFrameInterval);
					}
				}
			}

			// create default encoding profile if nothing is set
			if (conversionDocument.EncodingProfile == null)
				conversionDocument.EncodingProfile = new VideoAudioEncodingProfile("XX", "XXX", MediaContainerType.Mpeg4, compositionWidth, compositionHeight, 10000, 100, 1);

			// set the encoding options
			conversionDocument.EncodingOptions = EncodingOptions;

			// step 2: start exporting the first video

			m_videoCompositionFileWriter.Reset();
			// The converter is reset before each start because the same instance serves every
			// export; results arrive through StateChanged and ProgressChanged.
			m_videoCompositionFileWriter.Start(conversionDocument);
		}

		/// <summary>
		/// Cleans up after an aborted or failed export. The match deletion is attempted and any
		/// exception from it is ignored, so the clone is still disposed.
		/// </summary>
		private void DeleteNewMatch()
		{
			try
			{
				m_newMatch.DeleteMatch();
			}
			catch (Exception)
			{
			}

			m_newMatch = null;

			if (m_videoCompositionForExport != null)
			{
				m_videoCompositionForExport.Dispose();
				m_videoCompositionForExport = null;
			}
		}

		/// <summary>
		/// Completes a successful export: the output file becomes the match's scene, the match is
		/// marked local and added to the global cache, and then ExportFinished receives it.
		/// </summary>
		private void DoFinish(IConversionDocument conversionDocument)
		{
			// add the scene to the match as the only section
			TaggerViewModelBase.StaticAddScene(m_newMatch, conversionDocument.OutputPath.LocalPath, m_videoComponentFactory);

			// update match
			m_newMatch.MediaAreLocal = true;

			// save the new match in the cache
			m_presenterContext.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(m_newMatch, true);

			// store the match reference
			IPresenterItemMatch ret = m_newMatch;

			// discard local match
			m_newMatch = null;

			// fire export finished event
			if (ExportFinished != null)
				ExportFinished(ret);

			// m_newMatch is cleared before the event fires, so only the event's receivers hold the
			// returned match; the clone is disposed last.
			if (m_videoCompositionForExport != null)
			{
				m_videoCompositionForExport.Dispose();
				m_videoCompositionForExport = null;
			}
		}

		/// <summary>
		/// Logs the ratio to the console and publishes it through ExportProgress.
		/// </summary>
		private void VideoCompositionFileWriter_ProgressChanged(IMediaConverter converter)
		{
			Console.WriteLine("VideoCompositionViewModel.Progress=" + converter.Progress.Ratio.ToString());
			// update progress
			ExportProgress = converter.Progress.Ratio;
		}

		/// <summary>
		/// Only Finished, Aborted and Error are acted on, and every other state is only logged.
		/// Each handled state clears IsExporting after its cleanup and event.
		/// </summary>
		private void VideoCompositionFileWriter_StateChanged(IMediaConverter converter, IConversionDocument conversionDocument, MediaConverterState oldState, MediaConverterState newState)
		{
			Console.WriteLine("VideoCompositionViewModel.OldState=" + oldState.ToString());
			Console.WriteLine("VideoCompositionViewModel.NewState=" + newState.ToString());

			if (newState == MediaConverterState.Finished)
			{
				// done writing
				DoFinish(conversionDocument);
				IsExporting = false;
			}
			else if (newState == MediaConverterState.Aborted)
			{
				// user aborted writing
				DeleteNewMatch();
				if (ExportCancelled != null)
					ExportCancelled();

				IsExporting = false;
			}
			else if (newState == MediaConverterState.Error)
			{
				// exception while writing
				DeleteNewMatch();
				// LastError is assigned inside this check, so with no subscriber it keeps its
				// previous value.
				if (ExportFailed != null)
				{
					LastError = converter.Error;
					ExportFailed();
				}

				IsExporting = false;
			}
		}

		/// <summary>
		/// Mirrors playback-rate changes from the player into the tagger settings, for owned and
		/// shared players alike.
		/// </summary>
		private void m_videoPlayerViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (BindableObject.IsProperty(sender, e, "PlaybackRate") && m_taggerSettings != null)
			{
				m_taggerSettings.PlaybackRate = m_videoPlayerViewModel.PlaybackRate;
			}
		}

		//*
		// Helper methods
		//*

		private Vector2 TransformViewToCompositionSpace(Vector2 pView)
		{
			// Maps a view point into composition space through the player's view box manager.
			return m_videoPlayerViewModel.ViewBoxManager.TransformViewToModel(pView);
		}

		/// <summary>
		/// Maps in two stages: view to composition through the player, then composition to the
		/// track's own space through that track's view box manager.
		/// </summary>
		private Vector2 TransformViewToTrackSpace(IViewBoxManager trackViewBoxManager, Vector2 pView)
		{
			Vector2 pComposition = TransformViewToCompositionSpace(pView);
			return trackViewBoxManager.TransformViewToModel(pComposition);
		}

		/// <summary>
		/// Selects the first track, in index order, whose viewport contains the point, and returns
		/// true only when that changes the selection. A point in no viewport, or a missing
		/// composition, leaves the index as it was.
		/// </summary>
		private bool UpdateCurrentTrackIndex(Vector2 posInViewSpace)
		{
			if (m_videoComposition == null)
				return false;

			Vector2 posInModelSpace = m_videoPlayerViewModel.ViewBoxManager.TransformViewToModel(posInViewSpace);

			// check all track viewports for inclusion of posInCompositionSpace
			for (int i = 0; i < m_videoComposition.VideoCount; i++)
			{
				if (m_videoComposition.GetViewBoxManager(i).ViewPort.Contains(posInModelSpace))
				{
					if (i != m_currentTrackIndex)
					{
						SetCurrentTrackIndex(i);
						return true;
					}
					else
						return false;
				}
			}

			return false;
		}

		/// <summary>
		/// Rebinds the drawing view model to the track's view box manager and drawing group, which
		/// needs an open composition.
		/// </summary>
		private void SetCurrentTrackIndex(int i)
		{
			m_currentTrackIndex = i;

			m_drawingViewModel.ViewBoxManager = m_videoComposition.GetViewBoxManager(m_currentTrackIndex);
			m_drawingViewModel.DrawingGroup = m_videoComposition.GetDrawingGroup(m_currentTrackIndex);

			RaisePropertyChanged("CurrentTrackIndex");
		}

		/// <summary>
		/// Seconds of animation applied when a track's times change.
		/// </summary>
		private const double SPLITSCREEN_ADJUST_ANIMATION_DURATION = 0.2;

		/// <summary>
		/// Lower bound for the close-up zoom in ToggleZoom100And200.
		/// </summary>
		private const double MAXIMUM_ADDITIONAL_ZOOM_ON_CENTER = 2.0;

		/// <summary>
		/// Zoom factor restored when toggling out of a close-up.
		/// </summary>
		private const double MINIMUM_ZOOM_VALUE = 1.0;

		/// <summary>
		/// Number of tracks; a non-null Scenes array and the track view models must match it.
		/// </summary>
		private const int IND_MAX = 2;

		private bool m_mustHideTimeCodesForExport = true;
		private double m_shiftMultiplier = 1.0;
		private StretchMode m_stretchModeForInitialZoom = StretchMode.UniformToFill;

		private IPresenterItemScene[] m_scenes;
		private IDrawingViewModel m_drawingViewModel;
		private IVideoPlayerViewModel m_videoPlayerViewModel;
		private IVideoTrackViewModel[] m_videoTrackViewModels;
		private IPresenterContext m_presenterContext;
		private ITaggerSettings m_taggerSettings;

		private bool m_isActive;
		/// <summary>
		/// True when the constructor created the player; only then do Activate and DisposeDerived
		/// activate, deactivate or dispose it.
		/// </summary>
		private bool m_isOwnerOfVideoPlayerViewModel;
		private IVideoComponentFactory m_videoComponentFactory;
		private IVideoComposition m_videoComposition;
		/// <summary>
		/// Clone used only during export; DoFinish, DeleteNewMatch or DisposeDerived disposes it.
		/// </summary>
		private IVideoComposition m_videoCompositionForExport;
		private int m_currentTrackIndex;
		/// <summary>
		/// Non-null only between BeginZoom and EndZoom, which keeps zoom gestures from nesting.
		/// </summary>
		private IViewBoxManager m_currentViewBoxManagerForZoom;
		/// <summary>
		/// Non-null only between BeginShift and EndShift, which keeps shift gestures from nesting.
		/// </summary>
		private IViewBoxManager m_currentViewBoxManagerForShift;
		private IEncodingProfile m_encodingProfile;
		private IEncodingOptions m_encodingOptions;
		/// <summary>
		/// Match created for the running export; cleared on finish or deletion.
		/// </summary>
		private IPresenterItemMatch m_newMatch;
		private IVideoConverter m_videoCompositionFileWriter;
		private double m_exportProgress;
		private bool m_isExporting;
		private Exception m_lastError;
		/// <summary>
		/// Composer position saved at open and after each track move, and sent as SpecialPosition
		/// on export.
		/// </summary>
		private long m_syncPosition;
		private ViewBoxConstraintMode m_viewBoxConstraintModeForShiftAndZoom;
	}
}
