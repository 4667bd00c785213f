/*
 * Shared view-model core of a tagging screen: it builds a match player view model, then a drawing
 * view model and a tagging view model on top of it, and disposes them in reverse order. Presenter
 * commands (present document, section or sector, next or previous, delete, stop, toggle audio) are
 * bound to private Execute/CanExecute handlers, which unwrap the command parameter and call public
 * virtual methods that mostly forward to the player. The open document lives in
 * m_currentPresenterItemDocument and changes only through SetDocument, so smart-playlist events
 * follow it. Player property changes flow back to switch the visible drawing document, refresh
 * IsEditing and persist playback rate and pause mode into the tagger settings. A static helper
 * adds a video file to a match as a new scene with a thumbnail.
 */
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Math;
using Renmevik.Component.Media;
using Renmevik.Windows.Input;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Renmevik.ViewModel.Media;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.Model.Drawing;
using Document = Renmevik.Model.Drawing.Document;

namespace Renmevik.ViewModel.Tagger
{
	public partial class TaggerViewModelBase : DisposableViewModelBase, ITaggerViewModelBase
	{
		protected const PlayModeEnum DEFAULT_MATCH_PLAY_MODE = PlayModeEnum.PlayOnly;
		protected const PlayModeEnum DEFAULT_SCENE_PLAY_MODE = PlayModeEnum.PlayOnly;
		protected ITaggingViewModel m_taggingViewModel = null;
		protected IDrawingViewModel m_drawingViewModel = null;
		protected IMatchPlayerViewModel m_documentPlayerViewModel = null;
		/// <summary>
		/// Taken from the configuration and kept for the object's lifetime; in this class it is
		/// read only as the thumbnail fallback in PreviewImagePath.
		/// </summary>
		protected IPresenterItemDocument m_initialPresenterItemDocument;
		/// <summary>
		/// The open document. It starts null and is replaced only through SetDocument, which moves
		/// the smart-playlist event subscriptions along with it.
		/// </summary>
		protected IPresenterItemDocument m_currentPresenterItemDocument;
		/// <summary>
		/// Defaults to true, so when no tagger settings are supplied the constructor's
		/// UpdatePlaybackMode puts the player into StopOnModelPosition.
		/// </summary>
		private bool m_pauseOnKeyPosition = true;
		protected ITaggerSettings m_taggerSettings;
		private bool m_keepKeyPositionSelectedOnPlay = false;
		private bool m_useSingleSectorMode = false;
		private bool m_isActive;
		private bool m_isDrawingEnabled = true;
		private bool m_isSplitscreenEnabled = true;
		protected Renmevik.Component.Media.IVideoComponentFactory m_videoComponentFactory;

		// Internal IXpress ViewModel members
		private ITaggerViewModelStringProvider m_taggerViewModelStringProvider;
		protected IDocumentFastUpdateHintFactory m_fastUpdateHintFactory;
		private bool m_isNewMode;
		private bool m_isEditable;
		/// <summary>
		/// The drawing document currently shown, and below it the owner it came from; both are
		/// replaced together by SetDrawingDocument.
		/// </summary>
		protected IDocument m_visibleDrawingDocument;
		protected IDrawingDocumentOwner m_visibleDrawingDocumentOwner;

		public event MedialessDocumentOpenedHandler MedialessDocumentOpened;

		/// <summary>
		/// Construction order matters: the player must exist before the PauseOnKeyPosition setter,
		/// UpdatePlaybackMode and UpdateKeepPositionSelected run, because all of them dereference
		/// VideoPlayerViewModel, and the drawing and tagging view models are built from the player.
		/// </summary>
		public TaggerViewModelBase(TaggerViewModelConfiguration configuration)
		{
			// Internal IXpress ViewModel
			m_isNewMode = configuration.IsNewMode;
			m_taggerViewModelStringProvider = configuration.TaggerViewModelStringProvider;
			m_fastUpdateHintFactory = configuration.DocumentFastUpdateHintFactory;

			m_initialPresenterItemDocument = configuration.PresenterItemDocument;
			// Starts with no open document; with a null argument this only detaches from a
			// previous document, which is null here.
			SetDocument(null);

			m_taggerSettings = configuration.TaggerSettings;

			// Create document player
			m_documentPlayerViewModel = new MatchPlayerViewModel(configuration.VideoComponentFactory, configuration.CompositionView, configuration.PlaybackSettings);

			// Needs be done *before* creating, because Document will notify this
			m_documentPlayerViewModel.KeepSpecialSectorWhenJogging = false;
			m_documentPlayerViewModel.PauseOnLastSectionCueOutReached = true;

			m_documentPlayerViewModel.IsSectorMultiPlayEnabled = true;
			m_documentPlayerViewModel.IsMultiPlay = false;

			if (configuration.TaggerSettings != null)
			{
				m_documentPlayerViewModel.PlaybackRate = configuration.TaggerSettings.PlaybackRate;
				// Uses the property setter rather than the field, so the player's playback mode is
				// updated and a change notification is raised.
				PauseOnKeyPosition = configuration.TaggerSettings.PauseOnKeyPosition;
			}

			RegisterDocumentPlayerViewModelPropertiesChanged();
			RegisterDocumentPlayerErrorHandler();

			// Pushes the pause flag and keep-selected flag into the player once at startup,
			// whether or not settings were supplied, so the player never runs with its own
			// defaults.
			UpdatePlaybackMode();
			UpdateKeepPositionSelected();

			m_videoComponentFactory = configuration.VideoComponentFactory;

			// Create drawing vm
			m_drawingViewModel = new DrawingViewModel(m_documentPlayerViewModel.ViewBoxManager, configuration.DrawingSettings, m_documentPlayerViewModel, configuration.CaptureComponentFactory);

			m_taggingViewModel = new TaggingViewModel(configuration.VideoComponentFactory, m_documentPlayerViewModel, m_fastUpdateHintFactory);

			// Set tagging panel
			m_taggingViewModel.Panel = configuration.TaggingPanel;

			// Hook into tagging view model events
			m_taggingViewModel.SegmentUpdated += new SegmentUpdatedEventHandler(TaggingViewModel_SegmentUpdated);
			m_taggingViewModel.SegmentCreated += new SegmentCreatedEventHandler(TaggingViewModel_SegmentCreated);
			m_taggingViewModel.SegmentsCreated += new SegmentsCreatedEventHandler(TaggingViewModel_SegmentsCreated);
			m_taggingViewModel.SegmentImageCreationStarted += new SegmentImageCreationStartedEventHandler(TaggingViewModel_SegmentImageCreationStarted);
			m_taggingViewModel.SegmentImageCreationFinished += new SegmentImageCreationFinishedEventHandler(TaggingViewModel_SegmentImageCreationFinished);

			if (configuration.TaggerSettings != null)
			{
				// Set after the tagging view model exists so the setter can copy the value into it
				// as well as into the player.
				KeepKeyPositionSelectedOnPlay = configuration.TaggerSettings.KeepKeyPositionSelectedOnPlay;
			}

			InitCommandBindings();
		}

		/// <summary>
		/// Tear-down order: the tagging view model goes first, then the player handlers are removed
		/// while the player still exists (the error-handler removal has no null check), then the
		/// drawing view model and the player are disposed. SetDocument(null) finally detaches any
		/// smart-playlist events.
		/// </summary>
		protected override void DisposeDerived()
		{
			DisposeTaggingViewModel();
			UnregisterDocumentPlayerErrorHandler();
			UnRegisterDocumentPlayerViewModelPropertiesChanged();

			if (m_drawingViewModel != null)
			{
				m_drawingViewModel.Dispose();
				m_drawingViewModel = null;
			}

			if (m_documentPlayerViewModel != null)
			{
				m_documentPlayerViewModel.Dispose();
				m_documentPlayerViewModel = null;
			}

			SetDocument(null);
		}

		protected void DisposeTaggingViewModel()
		{
			if (m_taggingViewModel != null)
			{
				// Disconnect from tagging view model events
				m_taggingViewModel.SegmentUpdated -= new SegmentUpdatedEventHandler(TaggingViewModel_SegmentUpdated);
				m_taggingViewModel.SegmentCreated -= new SegmentCreatedEventHandler(TaggingViewModel_SegmentCreated);
				m_taggingViewModel.SegmentsCreated -= new SegmentsCreatedEventHandler(TaggingViewModel_SegmentsCreated);
				m_taggingViewModel.SegmentImageCreationStarted -= new SegmentImageCreationStartedEventHandler(TaggingViewModel_SegmentImageCreationStarted);
				m_taggingViewModel.SegmentImageCreationFinished -= new SegmentImageCreationFinishedEventHandler(TaggingViewModel_SegmentImageCreationFinished);

				m_taggingViewModel.Dispose();
				m_taggingViewModel = null;
			}
		}

		/// <summary>
		/// Register to document properties changed
		/// </summary>
		private void RegisterDocumentPlayerViewModelPropertiesChanged()
		{
			// Guarded because the field is null after disposal; the error-handler methods below
			// have no such guard and rely on the player existing.
			if ((m_documentPlayerViewModel != null))
			{
				m_documentPlayerViewModel.PropertyChanged += new PropertyChangedEventHandler(m_documentPlayerViewModel_PropertyChanged);
				m_documentPlayerViewModel.GotoNextSectorCommand.CanExecuteChanged += new EventHandler(GotoNextSectorCommand_CanExecuteChanged);
				m_documentPlayerViewModel.GotoPrevSectorCommand.CanExecuteChanged += new EventHandler(GotoPrevSectorCommand_CanExecuteChanged);
			}
		}

		/// <summary>
		/// Unregister from document properties changed
		/// </summary>
		protected void UnRegisterDocumentPlayerViewModelPropertiesChanged()
		{
			if ((m_documentPlayerViewModel != null))
			{
				m_documentPlayerViewModel.PropertyChanged -= new PropertyChangedEventHandler(m_documentPlayerViewModel_PropertyChanged);
				m_documentPlayerViewModel.GotoNextSectorCommand.CanExecuteChanged -= new EventHandler(GotoNextSectorCommand_CanExecuteChanged);
				m_documentPlayerViewModel.GotoPrevSectorCommand.CanExecuteChanged -= new EventHandler(GotoPrevSectorCommand_CanExecuteChanged);
			}
		}

		/// <summary>
		/// Register an error handler on the document player
		/// </summary>
		protected void RegisterDocumentPlayerErrorHandler()
		{
			m_documentPlayerViewModel.ErrorOccurred += new VideoPlayerErrorHandler(DocumentPlayerViewModel_ErrorOccurred);
		}

		/// <summary>
		/// Unregister an error handler on the document player
		/// </summary>
		protected void UnregisterDocumentPlayerErrorHandler()
		{
			m_documentPlayerViewModel.ErrorOccurred -= new VideoPlayerErrorHandler(DocumentPlayerViewModel_ErrorOccurred);
		}

		/// <summary>
		/// Handle a document player error
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DocumentPlayerViewModel_ErrorOccurred(object sender, VideoExceptionEventArgs e)
		{
			// Only a MediaFailedException carrying one of the listed heap or loader error types
			// enters the branch, and that branch is empty; every other error type falls through,
			// so as written no error produces any action here.
			MediaFailedException videoException = e.ErrorException as MediaFailedException;
			if (videoException != null
				&& (videoException.ErrorType == MediaFailedErrorType.HeapOverFlow
				|| videoException.ErrorType == MediaFailedErrorType.HeapSaturated
				|| videoException.ErrorType == MediaFailedErrorType.HeapCorrupted
				|| videoException.ErrorType == MediaFailedErrorType.HeapInUse
				|| videoException.ErrorType == MediaFailedErrorType.HeapUpdateLost
				|| videoException.ErrorType == MediaFailedErrorType.LoadExecutableFailed
				|| videoException.ErrorType == MediaFailedErrorType.FilterElementLoadFollowingGraphInitFails
				|| videoException.ErrorType == MediaFailedErrorType.HeapNoMemory))
			{
				// Heap failures are not reported from here
			}
		}

		/// <summary>
		/// Tells whether the session is active
		/// </summary>
		public bool IsActive
		{
			get { return m_isActive; }
		}

		/// <summary>
		/// Gets the tagging view model.
		/// </summary>
		public ITaggingViewModel TaggingViewModel
		{
			get { return m_taggingViewModel; }
		}

		/// <summary>
		/// Gets the drawing view model.
		/// </summary>
		public IDrawingViewModel DrawingViewModel
		{
			get { return m_drawingViewModel; }
		}

		/// <summary>
		/// Gets the document player view model
		/// </summary>
		public IVideoPlayerViewModel VideoPlayerViewModel
		{
			get { return m_documentPlayerViewModel; }
		}

		public virtual IAudioAnnotationPlayerAndRecorderViewModel AudioAnnotationPlayerAndRecorderViewModel
		{
			get { return null; }
		}

		public virtual IPresenterItemDocument PresenterItemDocument
		{
			get
			{
				return m_currentPresenterItemDocument;
			}
		}

		/// <summary>
		/// Prefers the open document's thumbnail, then the one from the configuration; null if
		/// neither document exists.
		/// </summary>
		public string PreviewImagePath
		{
			get
			{
				if (m_currentPresenterItemDocument != null)
					return m_currentPresenterItemDocument.Thumbnail;
				else if (m_initialPresenterItemDocument != null)
					return m_initialPresenterItemDocument.Thumbnail;
				return null;
			}
		}


		/// <summary>
		/// Forwards to the player only when the state actually changes, so repeated Activate(true)
		/// or Activate(false) calls reach the player once.
		/// </summary>
		public virtual void Activate(bool activate)
		{
			if (activate)
			{
				if (!m_isActive)
				{
					m_documentPlayerViewModel.Activate(true);
					m_isActive = true;
				}
			}
			else
			{
				if (m_isActive)
				{
					m_documentPlayerViewModel.Activate(false);
					m_isActive = false;
				}
			}
		}

		#region ICurrentSectorPlayer Members

		public ICommand PresentSectorCommand
		{
			get { return PresenterCommands.PresentSegmentCommand; }
		}
		#endregion

		#region ISectionPlayer Members

		public ICommand PresentDocumentCommand
		{
			get { return PresenterCommands.PresentMatchCommand; }
		}
		#endregion

		#region IStopper Members

		public ICommand PresentSectionCommand
		{
			get
			{
				return PresenterCommands.PresentSceneCommand;
			}
		}

		#endregion

		#region IDocumentOpener Members

		/// <summary>
		/// Only records the document (and bumps a match's view count); it does not open anything in
		/// the player here. The initial content reference and play mode are not used in this base
		/// version.
		/// </summary>
		public virtual void OpenDocument(Renmevik.Model.Presenter.IPresenterItemDocument presenterItemDocument, DCPReference initContentReference, PlayModeEnum playMode)
		{
			SetDocument(presenterItemDocument);

			if (presenterItemDocument is IPresenterItemMatch)
			{
				(presenterItemDocument as IPresenterItemMatch).IncrementTotalViewCount(true);
			}
		}

		#endregion


		#region IDocumentClosing Members

		public virtual void CloseDocument()
		{
			// The player closes first, then the document reference is cleared and any
			// smart-playlist handlers are detached.
			m_documentPlayerViewModel.CloseDocument();
			SetDocument(null);
		}

		#endregion

		#region IDocumentPlayer Members

		/// <summary>
		/// Ignored in single-sector mode. Otherwise it clears the player's special sector and jumps
		/// to the first section, so a document with sections A and B starts at A; an empty section
		/// list does nothing.
		/// </summary>
		public virtual void PresentDocument(PlayModeEnum playMode)
		{
			if (UseSingleSectorMode)
			{
				return;
			}

			// PresenterItemDocument is dereferenced without a check; the matching CanExecute
			// handler only enables the command when a document is open.
			if (PresenterItemDocument.SectionList.Count == 0)
			{
				return;
			}

			VideoPlayerViewModel.ClearSpecialSector();
			IPresenterItemSection section = PresenterItemDocument.SectionList[0];
			VideoPlayerViewModel.GotoSection(section, playMode);
		}

		#endregion

		#region ISectionPlayer Members
		/// <summary>
		/// Ignored in single-sector mode; otherwise the section goes straight to the player without
		/// the checks in CanPresentSection.
		/// </summary>
		public virtual void PresentSection(IPresenterItemSection presenterItemSection, PlayModeEnum playMode)
		{
			if (UseSingleSectorMode)
			{
				return;
			}

			VideoPlayerViewModel.GotoSection(presenterItemSection, playMode);
		}

		/// <summary>
		/// True only when the open document has reached the Complete state and the section's
		/// MatchId equals the document's MatchId.
		/// </summary>
		public virtual bool CanPresentSection(IPresenterItemSection presenterItemSection, PlayModeEnum playMode)
		{
			bool canExecute = IsCurrentPresenterItemDocumentComplete && SectionIsPartOfCurrentDocument(presenterItemSection);
			return canExecute;
		}

		#endregion

		#region ISectorPlayer Members
		/// <summary>
		/// Routed through GotoSector so single-sector mode is honoured.
		/// </summary>
		public virtual void PresentSector(IPresenterItemSector presenterItemSector, PlayModeEnum playMode)
		{
			GotoSector(presenterItemSector, playMode);
		}

		public virtual bool CanPresentSector(IPresenterItemSector presenterItemSector, PlayModeEnum playMode)
		{
			bool canExecute = IsCurrentPresenterItemDocumentComplete && SectorIsPartOfCurrentDocument(presenterItemSector);
			return canExecute;		}
		#endregion

		#region IStopper Members

		/// <summary>
		/// The null check covers use after disposal, when the player field has been cleared.
		/// </summary>
		public void Stop()
		{
			if (VideoPlayerViewModel == null)
				return;

			VideoPlayerViewModel.Stop();
		}

		public bool CanStop()
		{
			return true;
		}

		public ICommand StopCommand
		{
			get { return PlayerCommands.StopCommand; }
		}

		#endregion

		#region ISectorNavigator Members

		public ICommand PresentNextSectorCommand
		{
			get { return PresenterCommands.PresentNextSegmentCommand; }
		}

		/// <summary>
		/// playMode and eventsOnly are not used here; the player decides which sector is next.
		/// </summary>
		public virtual void PresentNextSector(PlayModeEnum playMode, bool eventsOnly)
		{
			VideoPlayerViewModel.GotoNextSector();
		}

		/// <summary>
		/// True only while the player exists, that is, until disposal; whether a next sector exists
		/// is not checked here.
		/// </summary>
		public virtual bool CanPresentNextSector(PlayModeEnum playMode, bool eventsOnly)
		{
			bool canExecute = false;

			if (m_documentPlayerViewModel != null)
			{
				canExecute = true;
			}

			return canExecute;
		}

		public ICommand PresentPreviousSectorCommand
		{
			get { return PresenterCommands.PresentPreviousSegmentCommand; }
		}

		public virtual void PresentPreviousSector(PlayModeEnum playMode, bool eventsOnly)
		{
			VideoPlayerViewModel.GotoPrevSector();
		}

		public virtual bool CanPresentPreviousSector(PlayModeEnum playMode, bool eventsOnly)
		{
			bool canExecute = false;

			if (m_documentPlayerViewModel != null)
			{
				canExecute = true;
			}

			return canExecute;
		}

		#endregion

		#region ISectorDeleter Members

		public ICommand DeleteSectorCommand
		{
			get { return PresenterCommands.DeleteSegmentCommand; }
		}

		/// <summary>
		/// Returns true even when the sector is not part of the open document and nothing was
		/// deleted.
		/// </summary>
		public virtual bool DeleteSector(IPresenterItemSector presenterItemSector)
		{
			// The sector must be a sectorcontent that is in the match
			if (SectorIsPartOfCurrentDocument(presenterItemSector))
			{
				IPresenterItemMatch presenterItemMatch = PresenterItemDocument as IPresenterItemMatch;
				IPresenterItemSegment presenterItemSegment = presenterItemSector as IPresenterItemSegment;
				// A match with a segment is deleted through the match and then persisted; any
				// other combination removes the sector as a child node of the document.
				if (presenterItemMatch != null && presenterItemSegment != null)
				{
					presenterItemMatch.DeleteSegment(presenterItemSegment);
					// Web contexts skip the database update entirely.
					if (!presenterItemMatch.PresenterContext.IsWeb)
					{
						if (m_fastUpdateHintFactory == null)
						{
							presenterItemMatch.UpdateDB(PresenterItemPropertyEnum.SegmentList);

						}
						else
						{
							// With a hint factory two updates are sent, a segment-deleted hint
							// first and then a match-modified hint; without one a single plain
							// update of the segment list is made.
							presenterItemMatch.UpdateDB(PresenterItemPropertyEnum.SegmentList, m_fastUpdateHintFactory.CreateSegmentDeletedHint(presenterItemSegment));
							presenterItemMatch.UpdateDB(PresenterItemPropertyEnum.SegmentList, m_fastUpdateHintFactory.CreateMatchModifiedHint());
						}
					}
				}
				else
				{
					// Remove the node
					PresenterItemDocument.RemoveChild(presenterItemSector);
				}
			}
			return true;
		}

		public bool CanDeleteSector(IPresenterItemSector presenterItemSector)
		{
			return SectorIsPartOfCurrentDocument(presenterItemSector);
		}

		/// <summary>
		/// Does nothing and reports success; it is virtual so derived classes can supply the
		/// behaviour.
		/// </summary>
		public virtual bool DeleteAllSectors(bool onlyFilteredItems)
		{
			return true;
		}

		#endregion

		#region ITogglePlayPauseCommand Members

		/// <summary>
		/// In single-sector mode the play button plays the sector once via PresentNextSector with
		/// JumpAndPlayOnce; otherwise play and pause toggle on the player.
		/// </summary>
		public virtual void TogglePlayPause()
		{
			if (VideoPlayerViewModel == null)
				return;

			if (UseSingleSectorMode)
			{
				// play the single sector iff we press the play button
				PresentNextSector(PlayModeEnum.JumpAndPlayOnce, true);
			}
			else
			{
				VideoPlayerViewModel.TogglePlayPause();
			}
		}

		#endregion

		#region IToggleAudioPlayStopCommand Members

		public ICommand ToggleAudioPlayStopCommand
		{
			get
			{
				return PlayerCommands.ToggleAudioPlayStopCommand;
			}
		}

		/// <summary>
		/// The nested checks only toggle when the player allows it: playing and able to stop stops,
		/// not playing and able to start starts, anything else does nothing.
		/// </summary>
		public virtual void ToggleAudioPlayStop(IPresenterItemSector presenterItemSector)
		{
			if (CanToggleAudioPlayStop(presenterItemSector))
			{
				if (AudioAnnotationPlayerAndRecorderViewModel.IsPlaying && AudioAnnotationPlayerAndRecorderViewModel.CanStopPlay)
				{
					AudioAnnotationPlayerAndRecorderViewModel.StopPlay();
				}
				else if (!AudioAnnotationPlayerAndRecorderViewModel.IsPlaying && AudioAnnotationPlayerAndRecorderViewModel.CanStartPlay)
				{
					AudioAnnotationPlayerAndRecorderViewModel.StartPlay();
				}
			}
		}

		/// <summary>
		/// The base AudioAnnotationPlayerAndRecorderViewModel returns null, so this is false unless
		/// a derived class supplies a recorder; otherwise it needs an annotatable sector with at
		/// least one audio comment.
		/// </summary>
		public bool CanToggleAudioPlayStop(IPresenterItemSector presenterItemSector)
		{
			if (AudioAnnotationPlayerAndRecorderViewModel == null)
				return false;

			IAnnotatableItem annotatable = presenterItemSector as IAnnotatableItem;

			if (annotatable != null && annotatable.AudioCommentList != null && annotatable.AudioCommentList.Count > 0)
			{
				return true;
			}

			return false;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The setter raises a change notification on every assignment, even when the value is
		/// unchanged.
		/// </summary>
		public bool UseSingleSectorMode
		{
			get { return m_useSingleSectorMode; }
			set
			{
				m_useSingleSectorMode = value;
				RaisePropertyChanged("UseSingleSectorMode");
			}
		}

		public bool PauseOnKeyPosition
		{
			get { return m_pauseOnKeyPosition; }
			// Goes through SetPauseOnKeyPosition so the player's mode changes too; the player's
			// PlaybackMode change then writes the flag back into the tagger settings via the
			// property-changed handler.
			set
			{
				SetPauseOnKeyPosition(value);
				RaisePropertyChanged("PauseOnKeyPosition");
			}
		}

		/// <summary>
		/// Same effect as the setter but without a change notification, for callers that raise it
		/// themselves.
		/// </summary>
		protected void SetPauseOnKeyPosition(bool value)
		{
			m_pauseOnKeyPosition = value;
			UpdatePlaybackMode();
		}

		public bool KeepKeyPositionSelectedOnPlay
		{
			get
			{
				return m_keepKeyPositionSelectedOnPlay;
			}
			// The flag is copied to the tagging view model (when it exists) and to the player's
			// KeepSpecialSector, so all three stay in step.
			set
			{
				m_keepKeyPositionSelectedOnPlay = value;
				if (m_taggingViewModel != null)
					m_taggingViewModel.KeepKeyPositionSelectedOnPlay = m_keepKeyPositionSelectedOnPlay;
				UpdateKeepPositionSelected();
				RaisePropertyChanged("KeepKeyPositionSelectedOnPlay");
			}
		}

		public virtual bool IsEditable
		{
			get { return m_isEditable; }
			set
			{
				m_isEditable = value;
				RaisePropertyChanged("IsEditable");
			}
		}

		public virtual bool IsDrawingEnabled
		{
			get { return m_isDrawingEnabled; }
			set
			{
				m_isDrawingEnabled = value;
				RaisePropertyChanged("IsDrawingEnabled");
			}
		}

		public bool IsSplitscreenEnabled
		{
			get { return m_isSplitscreenEnabled; }
			set
			{
				m_isSplitscreenEnabled = value;
				RaisePropertyChanged("IsSplitscreenEnabled");
			}
		}

		/// <summary>
		/// True only when a special sector exists and the player sits exactly on its cue-in rounded
		/// down to a frame. Example: if the cue-in rounds to 40000 and VideoFieldPosition is 40000,
		/// diffMs is 0 and this is true; at 40040 it is false.
		/// </summary>
		public bool IsEditing
		{
			get
			{
				if (VideoPlayerViewModel.SpecialSector == null)
					return false;

				IPresenterItemSector specialSector = VideoPlayerViewModel.SpecialSector;
				if (specialSector != null)
				{
					long cueInPosition = VideoPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayerTransportBasic.RoundVideoPosition(specialSector.CueIn, VideoPositionRoundingMode.GotoFrameFloor);
					long diffMs = VideoPlayerViewModel.VideoFieldPosition - cueInPosition;
					if (diffMs != 0)
						return false;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// True only when the player's special sector is annotatable and has at least one audio
		/// comment.
		/// </summary>
		public bool CurrentPresenterItemHasAudioComment
		{
			get
			{
				if (VideoPlayerViewModel.SpecialSector == null)
					return false;

				IPresenterItemSector specialSector = VideoPlayerViewModel.SpecialSector;
				if (specialSector != null)
				{
					IAnnotatableItem annotableItem = specialSector as IAnnotatableItem;
					if (annotableItem != null)
					{
						if (annotableItem.AudioCommentList != null && annotableItem.AudioCommentList.Count > 0)
						{
							return true;
						}

						return false;
					}
					return false;
				}
				return false;
			}
		}

		public virtual bool CanCloseDocument
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Used by both CanPresent methods; a document that is still loading (any state other than
		/// Complete) disables presenting.
		/// </summary>
		private bool IsCurrentPresenterItemDocumentComplete
		{
			get
			{
				return m_currentPresenterItemDocument != null && m_currentPresenterItemDocument.State == PresenterItemStateEnum.Complete;
			}
		}

		protected bool IsNewMode
		{
			get { return m_isNewMode; }
		}
		#endregion

		#region Helpers

		/// <summary>
		/// Membership is decided only by comparing MatchId values of the content references; a null
		/// sector or null sector reference gives false. The document's own ContentReference is
		/// dereferenced without a check.
		/// </summary>
		protected bool SectorIsPartOfCurrentDocument(IPresenterItemSector presenterItemSector)
		{
			bool result = 
				presenterItemSector != null && 
				presenterItemSector.ContentReference != null &&
				PresenterItemDocument != null &&
				PresenterItemDocument.ContentReference.MatchId == presenterItemSector.ContentReference.MatchId;

			return result;
		}

		protected bool SectionIsPartOfCurrentDocument(IPresenterItemSection presenterItemSection)
		{
			bool result =
				presenterItemSection != null &&
				presenterItemSection.ContentReference != null &&
				PresenterItemDocument != null &&
				PresenterItemDocument.ContentReference.MatchId == presenterItemSection.ContentReference.MatchId;

			return result;
		}

		/// <summary>
		/// Prepares a document for playback: clears the special sector, sets the player's original
		/// view box from the first section, hides every drawing document, then opens the document
		/// in the player.
		/// </summary>
		protected virtual void OpenDocumentInternal(IPresenterItemDocument presenterItemDocument, DCPReference initContentReference, IPresenterItemSector initSector, PlayModeEnum playMode)
		{
			try
			{
				VideoPlayerViewModel.ClearSpecialSector();

				if (presenterItemDocument.SectionList.Count > 0)
				{

					IPresenterItemSection firstSection = presenterItemDocument.SectionList[0];
					IDocument drawingDoc = firstSection.DrawingDocument;
					// When the first section's drawing document has a view box, that one is used;
					// if the resulting box is not valid it is computed from the section's media
					// properties and written back to the drawing document so it is stored for
					// later opens.
					Rect2 viewBox = new Rect2(false);
					if (drawingDoc != null)
						viewBox = drawingDoc.ViewBox;
					if (!viewBox.IsValid)
					{
						viewBox = ViewBoxHelper.ComputeViewBoxFromMediaProperties(firstSection.MediaProperties);
						if (drawingDoc != null)
							drawingDoc.ViewBox = viewBox;
					}

					m_documentPlayerViewModel.ViewBoxManager.OriginalViewBox = viewBox;
				}

				// All section and sector drawing documents start hidden; SetDrawingDocument later
				// shows exactly one of them.
				foreach (IPresenterItemSection section in presenterItemDocument.SectionList)
				{
					if (section.DrawingDocument != null)
						section.DrawingDocument.IsVisible = false;
					foreach (IPresenterItemSector sector in section.SectorList)
						if (sector.DrawingDocument != null)
							sector.DrawingDocument.IsVisible = false;
				}

				VideoPlayerViewModel.OpenDocument(presenterItemDocument, initContentReference, playMode);
			}
			catch (Exception ex)
			{
				// On any failure the player is closed, the library cleaner is requested for the
				// next run, and the error is reported wrapped in a localized message that keeps
				// the original as inner exception; the method then returns without rethrowing.
				VideoPlayerViewModel.CloseDocument();

				if (m_taggerSettings != null)
					m_taggerSettings.MustRunLibraryCleaner = true;
				if (SystemUIHandler != null)
				{
					base.SystemUIHandler.ReportException(
						new Exception(GetResourceString("IDS_REOPEN_EXPRESS_TO_FIX_CORRUPTED_VIDEO"), ex));
				}

				return;
			}
		}

		/// <summary>
		/// Requires an open document with at least one section, since the view box comes from the
		/// first section's media properties.
		/// </summary>
		protected IDocument CreateDrawingDocument()
		{
			Document doc = new Document();
			doc.ViewBox = ViewBoxHelper.ComputeViewBoxFromMediaProperties(m_currentPresenterItemDocument.SectionList[0].MediaProperties);
			return doc;
		}

		/// <summary>
		/// Keeps at most one drawing document visible through this path: the previous one is hidden
		/// first, a drawing document is created on demand for an owner that has none, and the new
		/// one is shown. A null owner just hides the current one.
		/// </summary>
		protected void SetDrawingDocument(IDrawingDocumentOwner docOwner)
		{
			if (m_visibleDrawingDocument != null)
			{
				m_visibleDrawingDocument.IsVisible = false;
				m_visibleDrawingDocument = null;
			}
			if (docOwner != null)
			{
				if (docOwner.DrawingDocument == null)
				{
					docOwner.DrawingDocument = CreateDrawingDocument();
				}
				m_visibleDrawingDocument = docOwner.DrawingDocument;
			}

			if (m_visibleDrawingDocument != null)
				m_visibleDrawingDocument.IsVisible = true;

			m_visibleDrawingDocumentOwner = docOwner;
		}

		/// <summary>
		/// Maps the flag to the player mode: true gives StopOnModelPosition, false gives PlayOnly.
		/// </summary>
		private void UpdatePlaybackMode()
		{
			VideoPlayerViewModel.PlaybackMode = m_pauseOnKeyPosition ? PlaybackModeEnum.StopOnModelPosition : PlaybackModeEnum.PlayOnly;
		}

		private void UpdateKeepPositionSelected()
		{
			VideoPlayerViewModel.KeepSpecialSector = KeepKeyPositionSelectedOnPlay;
		}

		/// <summary>
		/// Goto sector
		/// </summary>
		/// <param name="presenterItemSector"></param>
		/// <param name="playMode"></param>
		protected void GotoSector(IPresenterItemSector presenterItemSector, PlayModeEnum playMode)
		{
			if (UseSingleSectorMode)
			{
				VideoPlayerViewModel.SetSingleSector(presenterItemSector, playMode);
				return;
			}

			VideoPlayerViewModel.GotoSector(presenterItemSector, playMode);
		}

		/// <summary>
		/// Handle Single Section Changed
		/// </summary>
		protected virtual void HandleSingleSectionChanged()
		{
			IPresenterItemSection currentSection = VideoPlayerViewModel.CurrentSection;

			SetDrawingDocument(currentSection);

		}

		/// <summary>
		/// Handle Special Sector Changed
		/// </summary>
		protected virtual void HandleSpecialSectorChanged(IPresenterItemSector specialSector)
		{
			SetDrawingDocument(specialSector);
		}

		protected virtual void HandleSpecialSectionChanged(IPresenterItemSection spectialSection)
		{
		}

		/// <summary>
		/// Notifies when a medialess part or all of a medialess document has been added.
		/// </summary>
		protected void NotifyMedialessDocumentOpened()
		{
			if (MedialessDocumentOpened != null)
				MedialessDocumentOpened(PresenterItemDocument);
		}

		/// <summary>
		/// Detach from the old document before replacing it and attach to the new one afterwards,
		/// so Grown and GrowFailed handlers are never left on a document that is no longer open or
		/// attached twice.
		/// </summary>
		protected void SetDocument(IPresenterItemDocument presenterItemDocument)
		{
			if (m_currentPresenterItemDocument is ISmartPlaylist)
			{
				(m_currentPresenterItemDocument as ISmartPlaylist).Grown -= Playlist_Grown;
				(m_currentPresenterItemDocument as ISmartPlaylist).GrowFailed -= Playlist_GrowFailed;
			}

			m_currentPresenterItemDocument = presenterItemDocument;

			if (m_currentPresenterItemDocument is ISmartPlaylist)
			{
				(m_currentPresenterItemDocument as ISmartPlaylist).Grown += Playlist_Grown;
				(m_currentPresenterItemDocument as ISmartPlaylist).GrowFailed += Playlist_GrowFailed;
			}
		}

		#endregion

		/// <summary>
		/// Argument checks run before any work; the actual import is in DoStaticAddScene.
		/// </summary>
		public static bool StaticAddScene(IPresenterItemMatch match, string clipPath, IVideoComponentFactory videoComponentFactory)
		{
			Guard.ArgumentNullOrEmpty("clipPath", clipPath);
			Guard.ArgumentNull("match", match);
			Guard.ArgumentNull("match.PresenterContext", match.PresenterContext);
			Guard.ArgumentNull("videoComponentFactory", videoComponentFactory);

			bool result = DoStaticAddScene(match, clipPath, videoComponentFactory);
			return result;
		}

		/// <summary>
		/// Adds a video file to a match as a new scene: returns false when the file does not exist
		/// or its media properties cannot be read, otherwise adds the scene, its video track and a
		/// thumbnail, persists the segment list and returns true.
		/// </summary>
		protected static bool DoStaticAddScene(IPresenterItemMatch match, string clipPath, IVideoComponentFactory videoComponentFactory)
		{
			// new Uri needs an absolute path or URI string; a relative path makes the constructor
			// throw UriFormatException.
			IMediaInfo mediaInfo = match.PresenterContext.MediaManager.CreateMediaInfo(new Uri(clipPath));
			mediaInfo.Init(null);

			if (mediaInfo.FileExists)
			{
				// The scene is created before the media properties are known; if they cannot be
				// read it is never added to the match.
				IPresenterItemScene scene = match.PresenterContext.GlobalCacheManager.PresenterItemFactory.CreateTempScene(true);

				// Copy title. Should be done in the top
				if (!string.IsNullOrEmpty(match.Name))
				{
					scene.Name = match.Name;
				}

				using (IMediaPropertiesRetriever retriever = videoComponentFactory.CreateMediaPropertiesRetriever())
				{
					// retrieve Media properties
					MediaProperties mediaProperties = null;
					try
					{
						mediaProperties = retriever.GetMediaProperties(clipPath);
					}
					catch (MediaFailedException)
					{
						// Media properties stay unset; handled below
					}
					catch (MediaComponentException)
					{
						// Media properties stay unset; handled below
					}
					// Both media exception types and a null result end here with false, before the
					// match is changed.
					if (mediaProperties == null)
					{
						return false;
					}

					// Add a scene
					match.AddScene(scene);

					// Add the video track on document level
					scene.AddDeviceTrack(mediaInfo, mediaProperties);

					// Generate thumbnail
					using (var thumbnailCreator = videoComponentFactory.CreatePresenterItemThumbnailCreator())
					{
						// The thumbnail goes into the scene's media folder with a name built from
						// the scene id, so scene 7 gets SceneThumbnail7.jpg; the longest side is
						// capped at 1280.
						thumbnailCreator.CreateThumbnail(scene, new ThumbnailDescriptor()
						{
							MaxSize = 1280,
							DestPath = new Uri(Path.Combine(scene.MediaRootDir, "SceneThumbnail" + scene.Id.ToString() + ".jpg")),
						});
					}
				}
				// Persisted only after the scene, track and thumbnail have been added.
				match.UpdateDB(PresenterItemPropertyEnum.SegmentList);
				return true;
			}
			return false;
		}

		#region Event Handling Methods


		#region Player

		protected virtual void OnVideoPlayerTransportStateChanged(object sender, VideoEventArgs e)
		{
		}

		#endregion

		#region Command Can Execute Changed event handlers

		/// <summary>
		/// Forwards the player's CanExecuteChanged to this view model's own previous-sector command
		/// so bound controls re-query it; the next-sector handler below does the same.
		/// </summary>
		private void GotoPrevSectorCommand_CanExecuteChanged(object sender, EventArgs e)
		{
			RaiseCanExecuteChanged(PresentPreviousSectorCommand);
		}

		private void GotoNextSectorCommand_CanExecuteChanged(object sender, EventArgs e)
		{
			RaiseCanExecuteChanged(PresentNextSectorCommand);
		}

		#endregion


		#region Document Player View Model PropertiesChanged

		/// <summary>
		/// SpecialSector changes swap the visible drawing document and refresh IsEditing;
		/// VideoPosition changes refresh IsEditing because it compares the position with the
		/// cue-in; rate and mode changes are stored in the tagger settings when settings exist.
		/// </summary>
		private void m_documentPlayerViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (BindableObject.IsProperty(sender, e, "SpecialSector"))
			{
				HandleSpecialSectorChanged(VideoPlayerViewModel.SpecialSector);
				RaisePropertyChanged("IsEditing");
			}
			else if (BindableObject.IsProperty(sender, e, "CurrentSection"))
			{
			}
			else if (BindableObject.IsProperty(sender, e, "VideoPosition"))
			{
				RaisePropertyChanged("IsEditing");
			}
			else if (BindableObject.IsProperty(sender, e, "PlaybackRate"))
			{
				if (m_taggerSettings != null)
					m_taggerSettings.PlaybackRate = VideoPlayerViewModel.PlaybackRate;
			}
			else if (BindableObject.IsProperty(sender, e, "PlaybackMode"))
			{
				// Two player modes count as pausing: StopOnModelPosition and
				// PlayAndPauseOnSpecialSector; any other mode stores false.
				if (m_taggerSettings != null)
					m_taggerSettings.PauseOnKeyPosition = VideoPlayerViewModel.PlaybackMode == PlaybackModeEnum.StopOnModelPosition
						|| VideoPlayerViewModel.PlaybackMode == PlaybackModeEnum.PlayAndPauseOnSpecialSector;
			}
		}
		#endregion

		#region TaggingViewModel

		protected virtual void TaggingViewModel_SegmentUpdated(object sender, SegmentUpdatedEventArgs e)
		{
		}

		/// <summary>
		/// Only segments whose duration is zero are presented right away with PlayOnly; segments
		/// with a non-zero duration are left alone here.
		/// </summary>
		protected virtual void TaggingViewModel_SegmentCreated(object sender, SegmentCreatedEventArgs e)
		{
			if (e.Segment.IsDurationNotZero)
			{
			}
			else
			{
				PresentSector(e.Segment, PlayModeEnum.PlayOnly);
			}
		}

		protected virtual void TaggingViewModel_SegmentsCreated(object sender, SegmentsCreatedEventArgs e)
		{

		}

		protected virtual void TaggingViewModel_SegmentImageCreationStarted(object sender, SegmentImageEventArgs e)
		{
		}

		protected virtual void TaggingViewModel_SegmentImageCreationFinished(object sender, SegmentImageEventArgs e)
		{
		}

		#endregion

		#endregion

		#region Command Implementations

		#region PresentDocument

		/// <summary>
		/// Each Execute handler throws NotSupportedException unless the parameter is a
		/// PresentCommandParameter, then marks the routed event handled.
		/// </summary>
		private void PresentDocument_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			PresentCommandParameter param = e.Parameter as PresentCommandParameter;
			if (param == null)
			{
				throw new NotSupportedException();
			}

			PresentDocument(param.PlayMode);
			e.Handled = true;
		}

		/// <summary>
		/// Enabled whenever a document is open; whether it has sections is checked later in
		/// PresentDocument.
		/// </summary>
		private void PresentDocument_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (!(e.Parameter is PresentCommandParameter))
			{
				throw new NotSupportedException();
			}

			e.CanExecute = PresenterItemDocument != null;
		}

		#endregion

		#region PresentSection

		private void PresentSection_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			PresentCommandParameter param = e.Parameter as PresentCommandParameter;
			if (param == null)
			{
				throw new NotSupportedException();
			}

			// A presenter item of another type becomes null here; CanPresentSection then reports
			// false through its null check.
			PresentSection(param.PresenterItem as IPresenterItemSection, param.PlayMode);
			e.Handled = true;
		}

		private void PresentSection_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			PresentCommandParameter param = e.Parameter as PresentCommandParameter;
			if (param == null)
			{
				throw new NotSupportedException();
			}

			e.CanExecute = CanPresentSection(param.PresenterItem as IPresenterItemSection, param.PlayMode);
		}

		#endregion

		#region PresentSector

		private void PresentSector_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			PresentCommandParameter param = e.Parameter as PresentCommandParameter;
			if (param == null)
			{
				throw new NotSupportedException();
			}

			PresentSector(param.PresenterItem as IPresenterItemSector, param.PlayMode);
			e.Handled = true;
		}

		private void PresentSector_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			PresentCommandParameter param = e.Parameter as PresentCommandParameter;
			if (param == null)
			{
				throw new NotSupportedException();
			}

			e.CanExecute = CanPresentSector(param.PresenterItem as IPresenterItemSector, param.PlayMode);
		}

		#endregion

		#region Stop

		private void Stop_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			Stop();
			e.Handled = true;
		}

		private void Stop_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CanStop();
		}

		#endregion

		#region DeleteSector

		/// <summary>
		/// Unlike the present commands, the parameter is the sector itself rather than a
		/// PresentCommandParameter, so no exception is raised for other types.
		/// </summary>
		private void DeleteSector_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			DeleteSector(e.Parameter as IPresenterItemSector);
			e.Handled = true;
		}

		private void DeleteSector_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CanDeleteSector(e.Parameter as IPresenterItemSector);
		}

		#endregion

		#region ToggleAudioPlayStop
		private void ToggleAudioPlayStop_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			ToggleAudioPlayStop(e.Parameter as IPresenterItemSector);
			e.Handled = true;
		}

		private void ToggleAudioPlayStop_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CanToggleAudioPlayStop(e.Parameter as IPresenterItemSector);
		}

		#endregion

		#region PresentNextSector

		private void PresentNextSector_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			PresentCommandParameter param = e.Parameter as PresentCommandParameter;
			if (param == null)
			{
				throw new NotSupportedException();
			}

			PresentNextSector(param.PlayMode, param.EventsOnly);
			e.Handled = true;
		}

		private void PresentNextSector_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			PresentCommandParameter param = e.Parameter as PresentCommandParameter;
			if (param == null)
			{
				throw new NotSupportedException();
			}

			e.CanExecute = CanPresentNextSector(param.PlayMode, param.EventsOnly);
		}

		#endregion

		#region PresentPreviousSector

		private void PresentPreviousSector_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			PresentCommandParameter param = e.Parameter as PresentCommandParameter;
			if (param == null)
			{
				throw new NotSupportedException();
			}

			PresentPreviousSector(param.PlayMode, param.EventsOnly);
			e.Handled = true;
		}

		private void PresentPreviousSector_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			PresentCommandParameter param = e.Parameter as PresentCommandParameter;
			if (param == null)
			{
				throw new NotSupportedException();
			}

			e.CanExecute = CanPresentPreviousSector(param.PlayMode, param.EventsOnly);
		}

		#endregion

		#endregion

		/// <summary>
		/// Eight commands are bound locally; six of them are also bound globally, leaving
		/// PresentDocument and PresentSection local only. Execute and CanExecute handlers are
		/// always paired.
		/// </summary>
		private void InitCommandBindings()
		{
			// Command bindings on local level
			AddLocalCommandBinding(PresentDocumentCommand, PresentDocument_Execute, PresentDocument_CanExecute);
			AddLocalCommandBinding(PresentSectionCommand, PresentSection_Execute, PresentSection_CanExecute);
			AddLocalCommandBinding(PresentSectorCommand, PresentSector_Execute, PresentSector_CanExecute);
			AddLocalCommandBinding(PresentNextSectorCommand, PresentNextSector_Execute, PresentNextSector_CanExecute);
			AddLocalCommandBinding(PresentPreviousSectorCommand, PresentPreviousSector_Execute, PresentPreviousSector_CanExecute);
			AddLocalCommandBinding(DeleteSectorCommand, DeleteSector_Execute, DeleteSector_CanExecute);
			AddLocalCommandBinding(ToggleAudioPlayStopCommand, ToggleAudioPlayStop_Execute, ToggleAudioPlayStop_CanExecute);
			AddLocalCommandBinding(StopCommand, Stop_Execute, Stop_CanExecute);

			// Command bindings on global level
			AddGlobalCommandBinding(PresentSectorCommand, PresentSector_Execute, PresentSector_CanExecute);
			AddGlobalCommandBinding(PresentNextSectorCommand, PresentNextSector_Execute, PresentNextSector_CanExecute);
			AddGlobalCommandBinding(PresentPreviousSectorCommand, PresentPreviousSector_Execute, PresentPreviousSector_CanExecute);
			AddGlobalCommandBinding(DeleteSectorCommand, DeleteSector_Execute, DeleteSector_CanExecute);
			AddGlobalCommandBinding(ToggleAudioPlayStopCommand, ToggleAudioPlayStop_Execute, ToggleAudioPlayStop_CanExecute);
			AddGlobalCommandBinding(StopCommand, Stop_Execute, Stop_CanExecute);
		}

		/// <summary>
		///	Returns the localized resource's string.
		/// </summary>
		/// <param name="id">Id for the string</param>
		/// <returns></returns>
		protected string GetResourceString(string id)
		{
			if (m_taggerViewModelStringProvider != null)
				return m_taggerViewModelStringProvider.GetResourceString(id);
			else
				throw new Exception("m_taggerViewModelStringProvider == null");
		}

	}
}
