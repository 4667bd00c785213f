using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.TaggingSession;
using Renmevik.Library.Base;
using Renmevik.Model;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.ViewModel.Media;
using Renmevik.ViewModel.Presenter;


namespace Renmevik.ViewModel.Tagger
{
	/// <summary>
	/// The Main ViewModel for the Tagger Layout
	/// </summary>
	public class TaggerViewModel : TaggerViewModelBase, ITaggerViewModel
	{
		#region Constructors

		/// <summary>
		/// Public constructor
		/// </summary>
		/// <param name="configuration">configuration object</param>
		public TaggerViewModel(TaggerViewModelConfiguration configuration)
			: base(configuration)
		{
			// Each instance takes the current counter value and then increments it, so the first
			// instance built gets 0 and the next one gets 1.
			AAID = g_nextId++;

			// When the configuration gives no start reference but the base already holds an
			// initial document, that document's own content reference is used; Activate later
			// passes this value to OpenDocument.
			m_initContentReference = configuration.InitContentReference == null && m_initialPresenterItemDocument != null ?
				m_initialPresenterItemDocument.ContentReference : configuration.InitContentReference;

			// The navigator is created first because the presentation and editor-page view models
			// built below take it as a constructor argument.
			m_presenterItemNavigatorViewModel = new PresenterItemNavigatorViewModel();

			// Without tagger settings the navigator keeps its default expansion; the same settings
			// object later records the user's choice in
			// PresenterItemNavigatorViewModel_PropertyChanged.
			if (configuration.TaggerSettings != null)
				m_presenterItemNavigatorViewModel.IsExpanded = configuration.TaggerSettings.ShowMatchNavigator;

			// These three subscriptions are removed one for one in DisposeDerived before the
			// navigator is disposed.
			m_presenterItemNavigatorViewModel.PropertyChanged += PresenterItemNavigatorViewModel_PropertyChanged;
			m_presenterItemNavigatorViewModel.DocumentGrown += PresenterItemNavigatorViewModel_DocumentGrown;
			m_presenterItemNavigatorViewModel.GrowDocumentRequested += PresenterItemNavigatorViewModel_GrowDocumentRequested;

			// The search view model may be null, so both the subscription here and the removal in
			// DisposeDerived are guarded the same way.
			if (m_presenterItemNavigatorViewModel.SearchViewModel != null)
				m_presenterItemNavigatorViewModel.SearchViewModel.PropertyChanged += SearchViewModel_PropertyChanged;

			m_audioAnnotationPlayerAndRecorderViewModel = new AudioAnnotationPlayerAndRecorderViewModel(
				configuration.VideoComponentFactory, configuration.CaptureComponentFactory, configuration.CompositionView);
			m_audioAnnotationPlayerAndRecorderViewModel.PropertyChanged += AudioAnnotationPlayerAndRecorderViewModel_PropertyChanged;

			// The cast throws InvalidCastException unless the base created its
			// VideoPlayerViewModel as a MatchPlayerViewModel.
			m_presentationViewModel = new PresentationViewModel((MatchPlayerViewModel)VideoPlayerViewModel, m_audioAnnotationPlayerAndRecorderViewModel, m_presenterItemNavigatorViewModel);
			m_presenterItemInfoEditorPagesViewModel = new PresenterItemEditorPageControlViewModel(
				m_presenterItemNavigatorViewModel, configuration.AutoCompletionSettings);
			// This filter replaces the player as navigation filter whenever a caller asks for
			// events only, so zero-duration sectors are skipped.
			m_nonZeroDurationSectorNavigationFilter = new NonZeroDurationSectorNavigationFilter(VideoPlayerViewModel);

			// Filled with one manager per section by OpenDocumentInternal and read by
			// CloseDocument to decide whether a scene's drawing changed.
			m_sectionDrawingDocumentModificationManagers = new List<DrawingDocumentModificationManager>();

			// Playback controls raise requests instead of acting themselves; each request event is
			// handled by a method of this class and unsubscribed in DisposeDerived.
			m_playbackControlsViewModel = new PlaybackControlsViewModel();
			m_playbackControlsViewModel.PropertyChanged += PlaybackControlsViewModel_PropertyChanged;
			m_playbackControlsViewModel.OpenSectorEditorRequested += PlaybackControlsViewModel_OpenSectorEditorRequested;
			m_playbackControlsViewModel.AddEventRequested += PlaybackControlsViewModel_AddEventRequested;
			m_playbackControlsViewModel.TogglePlayPauseRequested += PlaybackControlsViewModel_TogglePlayPauseRequested;
			m_playbackControlsViewModel.JumpToLiveRequested += PlaybackControlsViewModel_JumpToLiveRequested;

			m_presenterItemInfoViewModel = new PresenterItemInfoViewModel();

			DrawingViewModel.PropertyChanged += DrawingViewModel_PropertyChanged;
			DrawingViewModel.FullViewRequested += DrawingViewModel_FullViewRequested;
			m_editingToolFactory = configuration.EditingToolFactory;

			// The factory is told about the player only when it implements the tagger-specific
			// interface; SetTaggerModePrivate uses the same check to pass mode changes.
			ITaggerEditingToolFactory tef = m_editingToolFactory as ITaggerEditingToolFactory;
			if (tef != null)
				tef.SetVideoPlayerViewModel(VideoPlayerViewModel);

			DrawingViewModel.EditingToolFactory = m_editingToolFactory;
			// The tagging session is optional; every tagging-session method below returns early
			// while m_taggingSession is null.
			m_taggingSession = configuration.TaggingSession;
			if (m_taggingSession != null)
			{
				m_taggingSession.TaggingEventAdded += TaggingSession_TaggingEventAdded;
				m_taggingSession.TaggingEventRemoved += TaggingSession_TaggingEventRemoved;
				m_taggingSession.TaggingEventUpdated += TaggingSession_TaggingEventUpdated;
			}
			// Command bindings are set up last, after every sub-view model the handlers may touch
			// exists.
			InitCommandBindings();
		}
		#endregion


		#region IDisposable

		/// <summary>
		/// Dispose of the presenters (needed to avoid references problems)
		/// </summary>
		protected override void DisposeDerived()
		{
			// Cancelling the timer first keeps a pending toolbar lambda from running against view
			// models this method is about to release.
			m_enterFullViewTimer.Cancel();
			// Passing null only removes the MatchLoaded subscription from any registered presenter
			// context.
			RegisterGlobalCacheChanged(null);

			if (m_taggingSession != null)
			{
				m_taggingSession.TaggingEventAdded -= TaggingSession_TaggingEventAdded;
				m_taggingSession.TaggingEventRemoved -= TaggingSession_TaggingEventRemoved;
				m_taggingSession.TaggingEventUpdated -= TaggingSession_TaggingEventUpdated;
				m_taggingSession = null;
			}

			if (m_playbackControlsViewModel != null)
			{
				m_playbackControlsViewModel.PropertyChanged -= PlaybackControlsViewModel_PropertyChanged;
				m_playbackControlsViewModel.OpenSectorEditorRequested -= PlaybackControlsViewModel_OpenSectorEditorRequested;
				m_playbackControlsViewModel.AddEventRequested -= PlaybackControlsViewModel_AddEventRequested;
				m_playbackControlsViewModel.TogglePlayPauseRequested -= PlaybackControlsViewModel_TogglePlayPauseRequested;
				m_playbackControlsViewModel.JumpToLiveRequested -= PlaybackControlsViewModel_JumpToLiveRequested;
				m_playbackControlsViewModel = null;
			}

			if (m_presenterItemNavigatorViewModel != null)
			{
				if (m_presenterItemNavigatorViewModel.SearchViewModel != null)
					m_presenterItemNavigatorViewModel.SearchViewModel.PropertyChanged -= SearchViewModel_PropertyChanged;

				m_presenterItemNavigatorViewModel.PropertyChanged -= PresenterItemNavigatorViewModel_PropertyChanged;
				m_presenterItemNavigatorViewModel.DocumentGrown -= PresenterItemNavigatorViewModel_DocumentGrown;
				m_presenterItemNavigatorViewModel.GrowDocumentRequested -= PresenterItemNavigatorViewModel_GrowDocumentRequested;
				m_presenterItemNavigatorViewModel.Dispose();
				m_presenterItemNavigatorViewModel = null;
			}

			if (m_presentationViewModel != null)
			{
				m_presentationViewModel.Dispose();
				m_presentationViewModel = null;
			}

			if (m_presenterItemInfoEditorPagesViewModel != null)
			{
				m_presenterItemInfoEditorPagesViewModel.Dispose();
				m_presenterItemInfoEditorPagesViewModel = null;
			}

			if (m_audioAnnotationPlayerAndRecorderViewModel != null)
			{
				m_audioAnnotationPlayerAndRecorderViewModel.PropertyChanged -= AudioAnnotationPlayerAndRecorderViewModel_PropertyChanged;
				m_audioAnnotationPlayerAndRecorderViewModel.Dispose();
				m_audioAnnotationPlayerAndRecorderViewModel = null;
			}

			// The layout view model is cut loose in both directions so it no longer reaches this
			// instance.
			if (m_taggerLayoutViewModel != null)
			{
				m_taggerLayoutViewModel.TaggerViewModel = null;
				m_taggerLayoutViewModel.TaggerLayoutInfoProvider = null;
				m_taggerLayoutViewModel = null;
			}

			if (DrawingViewModel != null)
			{
				DrawingViewModel.PropertyChanged -= DrawingViewModel_PropertyChanged;
				DrawingViewModel.FullViewRequested -= DrawingViewModel_FullViewRequested;
			}

			// While this instance still holds the first locker, a segment image is being created;
			// disposal of the locker and tagging view model is deferred and the instance is kept
			// in the static list until TaggingViewModel_SegmentImageCreationFinished completes it.
			if (m_documentLocker != null && m_documentLocker.IsLockedByMe())
			{
				m_isDisposePending = true;
				g_taggerViewModelsToDispose.Add(this);
			}
			else
			{
				// With no held lock the locker and the tagging view model are released at once.
				if (m_documentLocker != null)
				{
					m_documentLocker.Dispose();
					m_documentLocker = null;
				}
				DisposeTaggingViewModel();
			}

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
			// The document is cleared last, after every handler that could react to it has been
			// detached.
			SetDocument(null);
		}

		/// <summary>
		/// Per-instance number taken from g_nextId in the constructor.
		/// </summary>
		public int AAID { get; }

		public static int g_nextId = 0;

		#endregion

		#region document

		/// <summary>
		/// Loads a document into the player and UI; for a match it is called from
		/// GlobalCacheManager_MatchLoaded, for a playlist directly from OpenDocument.
		/// </summary>
		protected override void OpenDocumentInternal(IPresenterItemDocument presenterItemDocument,
			DCPReference initContentReference, IPresenterItemSector initSector, PlayModeEnum playMode)
		{
			// A medialess document only raises the notification; the base open, navigator and
			// drawing setup are all skipped.
			if (presenterItemDocument.IsMedialess == true)
			{
				NotifyMedialessDocumentOpened();
				return;
			}

			base.OpenDocumentInternal(presenterItemDocument, initContentReference, initSector, playMode);

			// Any failure while preparing navigator or drawing managers is reported to the user
			// wrapped with a resource message, and the library cleaner is flagged to run.
			try
			{
				// Init the Match Navigator
				InitNavigatorAndInfoEditor(presenterItemDocument, initContentReference, initSector);

				if (presenterItemDocument != null && presenterItemDocument.SectionList != null)
				{
					// One manager per section, in SectionList order, each checkpointed now, so
					// HasDrawingDocumentChanged later compares against the drawing as it was when
					// the document opened; CloseDocument reads this list by scene index.
					m_sectionDrawingDocumentModificationManagers.Clear();
					for (int i = 0; i < presenterItemDocument.SectionList.Count; ++i)
					{
						DrawingDocumentModificationManager manager = new DrawingDocumentModificationManager(presenterItemDocument.SectionList[i]);
						m_sectionDrawingDocumentModificationManagers.Add(manager);
						manager.SetCheckPoint();
					}

					// The sector manager is rebuilt by SetDrawingDocumentOwner when a
					// zero-duration sector becomes the drawing owner.
					m_sectorDrawingDocumentModificationManager = null;

					// The first section's drawing is shown by default; an empty section list
					// leaves the drawing document unset.
					if (presenterItemDocument.SectionList.Count > 0)
						SetDrawingDocument(presenterItemDocument.SectionList[0]);
				}
			}
			catch (Exception e)
			{
				if (m_taggerSettings != null)
					m_taggerSettings.MustRunLibraryCleaner = true;
				if (SystemUIHandler != null)
					SystemUIHandler.ReportException(new Exception(GetResourceString("IDS_REOPEN_EXPRESS_TO_FIX_CORRUPTED_VIDEO"), e));
			}

			// Runs even after a reported failure, so the drawing owner always matches the current
			// DrawingTarget.
			UpdateDrawingDocumentOwnerFromDrawingTarget();
		}

		#endregion

		#region view model exposed to View

		public virtual IPresenterItemEditorPageControlViewModel PresenterItemInfoEditorPagesViewModel
		{
			get
			{
				return m_presenterItemInfoEditorPagesViewModel;
			}
		}

		public IPresentationViewModel PresentationViewModel
		{
			get
			{
				return m_presentationViewModel;
			}
		}

		/// <summary>
		/// Plain setter without change notification; DisposeDerived clears the layout's back
		/// references before dropping it.
		/// </summary>
		public ITaggerLayoutViewModel TaggerLayoutViewModel
		{
			get
			{
				return m_taggerLayoutViewModel;
			}
			set
			{
				m_taggerLayoutViewModel = value;
			}
		}

		public IPlaybackControlsViewModel PlaybackControlsViewModel
		{
			get
			{
				return m_playbackControlsViewModel;
			}
		}

		public IPresenterItemInfoViewModel PresenterItemInfoViewModel
		{
			get
			{
				return m_presenterItemInfoViewModel;
			}
		}

		public IPresenterItemNavigatorViewModel PresenterItemNavigatorViewModel
		{
			get
			{
				return m_presenterItemNavigatorViewModel;
			}
		}

		public override IAudioAnnotationPlayerAndRecorderViewModel AudioAnnotationPlayerAndRecorderViewModel
		{
			get
			{
				return m_audioAnnotationPlayerAndRecorderViewModel;
			}
		}

		#endregion

		#region IMainViewModel

		/// <summary>
		/// Starts or stops the tagger; only the inactive-to-active and active-to-inactive
		/// transitions open or close documents, so repeated calls with the same value do nothing
		/// beyond forwarding to base and audio.
		/// </summary>
		public override void Activate(bool activate)
		{
			// Read before the base call changes IsActive, so the two transitions below can be
			// detected.
			bool oldActive = IsActive;

			base.Activate(activate);

			// Audio annotation follows every activate call, including repeated ones.
			m_audioAnnotationPlayerAndRecorderViewModel.Activate(activate);

			if (activate && !oldActive)
			{
				// A fresh activation always starts drawing on the current section in playback
				// mode.
				DrawingTarget = EditTarget.CurrentSection;
				TaggerMode = TaggerMode.Playback;

				// Player events are subscribed only while active and removed again on
				// deactivation.
				RegisterVideoPlayerViewModel();
				if (m_initialPresenterItemDocument != null)
				{
					// A smart playlist is opened read-only but with drawing enabled, and plays one
					// section.
					if (m_initialPresenterItemDocument is ISmartPlaylist)
					{
						IsEditable = false;
						IsDrawingEnabled = true;
						OpenDocument(m_initialPresenterItemDocument, m_initContentReference, PlayModeEnum.PLAY_ONE_SECTION);
					}
					else if (IsLiveReplay == true)
						OpenDocument(m_initialPresenterItemDocument, m_initContentReference, PlayModeEnum.PLAY_START_NO_EFFECT);
					else
						OpenDocument(m_initialPresenterItemDocument, m_initContentReference, PlayModeEnum.PLAY_ONE_SECTION);
				}
			}

			// Deactivation reverses the activation: drawing target off, document closed, cache and
			// player events detached.
			if (!activate && oldActive)
			{
				DrawingTarget = EditTarget.None;
				CloseDocument();
				RegisterGlobalCacheChanged(null);
				UnRegisterVideoPlayerViewModel();
			}
		}

		#endregion IMainViewModel

		#region public methods

		/// <summary>
		/// Opens a document, closing any current one first; playlists open synchronously, matches
		/// load asynchronously through the global cache.
		/// </summary>
		public override void OpenDocument(IPresenterItemDocument presenterItemDocument, DCPReference initContentReference, PlayModeEnum playMode)
		{
			if (PresenterItemDocument != null)
				CloseDocument();

			// The document's view-model selection flag is saved here and written back by
			// CloseDocument.
			IPresenterItemViewModel displayedMatch = presenterItemDocument.Extension as IPresenterItemViewModel;
			if ( displayedMatch != null )
				this.m_oldSelectedFlag = displayedMatch.IsSelected;

			base.OpenDocument(presenterItemDocument, initContentReference, playMode);
			// Smart playlists switch the whole view into single-sector mode; this flag also makes
			// PresentDocument and PresentSection do nothing and maps a sector drawing target to
			// the section.
			this.UseSingleSectorMode = presenterItemDocument is ISmartPlaylist;
			VideoPlayerViewModel.MustConstrainSingleSectorNavigationToSingleSection = UseSingleSectorMode == false;
			PresenterItemNavigatorViewModel.ShowSectorsOnly = UseSingleSectorMode;

			IPresenterItemMatch pimatch = presenterItemDocument as IPresenterItemMatch;
			ISmartPlaylist playlist = presenterItemDocument as ISmartPlaylist;

			// For a playlist the start sector comes from the content reference; if none matches,
			// the first sector of the first section is used.
			if (playlist != null)
			{
				VideoPlayerViewModel.MustShowTemporarySectorDrawingOnPlaySector = true;
				IPresenterItemSector initSector = playlist.FindPlaylistSectorFromContentReference(initContentReference);
				if (initSector == null)
					initSector = presenterItemDocument.SectionList[0].SectorList[0];

				// The playlist is opened without a start sector and then the player is pointed at
				// the single chosen sector, which starts playing.
				OpenDocumentInternal(presenterItemDocument, presenterItemDocument.ContentReference, null, PlayModeEnum.PLAY_ONE_SECTION);
				VideoPlayerViewModel.SetSingleSector(initSector, PlayModeEnum.PLAY_ONE_SECTOR_PLAY);
			}
			else if (pimatch != null)
			{
				VideoPlayerViewModel.MustShowTemporarySectorDrawingOnPlaySector = false;
				// The match is loaded asynchronously; GlobalCacheManager_MatchLoaded receives the
				// start reference and play mode in DCPReferenceAndPlayMode and then calls
				// OpenDocumentInternal.
				RegisterGlobalCacheChanged(pimatch.PresenterContext);
				pimatch.PresenterContext.GlobalCacheManager.LoadMatch(pimatch.ContentReference, new DCPReferenceAndPlayMode(initContentReference, playMode));

				if (pimatch.IsLocked == false) 
				{
					pimatch.AquireLock();
				}

				// Any locker from an earlier document is disposed and both are recreated for this
				// match: the first guards sector editing, adding events, image creation and
				// drawing commits, the second guards sector deletion; CanCloseDocument checks
				// both.
				if (m_documentLocker != null)
				{
					m_documentLocker.Dispose();
				}
				m_documentLocker = new RefCountedPIMatchLocker(pimatch);

				if (m_documentLocker2 != null)
				{
					m_documentLocker2.Dispose();
				}
				m_documentLocker2 = new RefCountedPIMatchLocker(pimatch);
			}
		}

		/// <summary>
		/// Saves changed dates for the current match, restores its selection flag, releases its
		/// lock and then lets the base close the document.
		/// </summary>
		public override void CloseDocument()
		{
			// While set, CommitSectorDrawing skips rebuilding sector images and the related
			// database update.
			m_isClosingDocument = true;
			IPresenterItemMatch currentItem = PresenterItemDocument as IPresenterItemMatch;

			// Broken and medialess matches are closed without any database update.
			if( currentItem != null &&
				currentItem.State != PresenterItemStateEnum.Broken &&
				currentItem.IsMedialess == false)
			{
				if (currentItem.PresenterContext.IsWeb == true)
				{
					// On Web server, the modified date of the match has to be changed for CheckIn
					currentItem.UpdateDB(PresenterItemPropertyEnum.ModifiedDate);
				}
				else
				{
					// Save modified Scenes and Sectors
					for (int i = 0; i < currentItem.SceneList.Count; ++i)
					{
						IPresenterItemScene scene = currentItem.SceneList[i];
						currentItem.UpdateDB(PresenterItemPropertyEnum.ModifiedDate, m_fastUpdateHintFactory.CreateSceneModifiedHint(scene));

						if (m_sectionDrawingDocumentModificationManagers[i].HasDrawingDocumentChanged())
						{
							scene.ModifiedDate = DateTime.UtcNow;
						}
					}

					// Save modified document
					currentItem.UpdateDB(PresenterItemPropertyEnum.ModifiedDate, m_fastUpdateHintFactory.CreateMatchModifiedHint());
				}
			}




			// Close displayed Match
			if (currentItem != null)
			{
				// Writes back the selection flag saved by OpenDocument so closing does not leave
				// the item selected or deselected.
				IPresenterItemViewModel displayedMatch = PresenterItemDocument.Extension as IPresenterItemViewModel;
				if (displayedMatch != null)
					displayedMatch.IsSelected = m_oldSelectedFlag;

				currentItem.ReleaseLock();
			}

			base.CloseDocument();

			m_presenterItemNavigatorViewModel.PresenterItemDocument = null;

			// not all documents used to have a locker , example PresenterItemLayoutDocument
			if(currentItem != null)
			{
				// The first locker survives while this instance still holds it, so a pending image
				// creation can finish and release it; the second locker is always disposed.
				if (m_documentLocker != null && 
					m_documentLocker.IsLockedByMe() == false)
				{
					m_documentLocker.Dispose();
					m_documentLocker = null;
				}

				if (m_documentLocker2 != null)
				{
					m_documentLocker2.Dispose();
					m_documentLocker2 = null;
				}
			}
			// Cleared only after all closing work, so commits during base.CloseDocument still see
			// the closing state.
			m_isClosingDocument = false;
		}

		/// <summary>
		/// In single-sector mode the whole document is never presented; otherwise the navigator
		/// selects the document and the info panel shows it.
		/// </summary>
		public override void PresentDocument(PlayModeEnum playMode)
		{
			if (UseSingleSectorMode == true)
				return;

			base.PresentDocument(playMode);
			m_presenterItemNavigatorViewModel.SelectDocument();
			m_presenterItemInfoViewModel.PresenterItem = PresenterItemDocument;
		}

		/// <summary>
		/// Deletes through DeleteSectorPrivate and, only when that succeeded and the sector is a
		/// segment, removes it from the tagging session too.
		/// </summary>
		public override bool DeleteSector(IPresenterItemSector presenterItemSector)
		{
			if (!DeleteSectorPrivate(presenterItemSector))
				return false;

			IPresenterItemSegment segment = presenterItemSector as IPresenterItemSegment;
			if (segment != null)
				RemoveSegmentFromTaggingSession(segment);

			return true;
		}

		/// <summary>
		/// Deletes one sector under the second locker; remote removals call this directly so the
		/// deletion is not sent back to the tagging session.
		/// </summary>
		private bool DeleteSectorPrivate(IPresenterItemSector presenterItemSector)
		{
			// If another holder has the match locked, the user is alerted and nothing is deleted.
			if (!m_documentLocker2.TryAcquireLock())
			{
				SystemUIHandler.LocalShellHandler.Alert(GetResourceString("IDS_CANNOT_DELETE_STILLSHOTS_MATCH_IS_LOCKED"));
				return false;
			}

			// The lock state changed, so CanCloseDocument listeners are told; the finally block
			// tells them again after release.
			RaiseLockStatusChanged();

			try
			{
				base.DeleteSector(presenterItemSector);

				// When the deleted sector belonged to the open document, state pointing at it is
				// reset so nothing keeps editing a sector that is gone.
				if (SectorIsPartOfCurrentDocument(presenterItemSector))
				{
					m_modifiedSector = null;

					// If the current drawing target is a sector, setting the current
					// drawing target to none seems to be the only sensible action.
					// If drawing on the current section was supported, setting it to
					// current section might be better.
					if (DrawingTarget == EditTarget.CurrentSector)
						DrawingTarget = EditTarget.None;

					// If the event editor was visible, hide it since the sector does not
					// exist anymore.
					EditorPaneVisible = false;
				}
			}
			finally
			{
				// Released even when the base deletion throws, so a failed delete cannot leave the
				// match locked.
				m_documentLocker2.ReleaseLock();
				RaiseLockStatusChanged();
			}

			return true;
		}

		/// <summary>
		/// Deletes every sector in either the filtered or the full navigator list under the second
		/// locker, alerting and returning false when the lock is taken elsewhere.
		/// </summary>
		public override bool DeleteAllSectors(bool onlyFilteredItems)
		{
			if (!m_documentLocker2.TryAcquireLock())
			{
				SystemUIHandler.LocalShellHandler.Alert(GetResourceString("IDS_CANNOT_DELETE_STILLSHOTS_MATCH_IS_LOCKED"));
				return false;
			}

			RaiseLockStatusChanged();

			try
			{
				// Get List of Items
				List<IPresenterItem> items = onlyFilteredItems ? PresenterItemNavigatorViewModel.FilteredPresenterItemList : PresenterItemNavigatorViewModel.PresenterItemList;

				// Get List of Sector
				var sectors = new List<IPresenterItemSector>();
				// Sectors are first copied into a separate list, so the deleting loop does not
				// walk a navigator list that the deletions may change.
				foreach (IPresenterItem item in items)
				{
					IPresenterItemSector sector = item as IPresenterItemSector;
					if (sector != null)
						sectors.Add(sector);
				}

				// Delete Sectors
				foreach (IPresenterItemSector sec in sectors)
				{
					base.DeleteSector(sec);
				}
			}
			catch (Exception )
			{
				throw ;
			}
			finally
			{
				m_documentLocker2.ReleaseLock();
				RaiseLockStatusChanged();
			}

			return true;
		}

		/// <summary>
		/// In single-sector mode with play options shown, play/pause moves on to the next event
		/// paused instead of resuming the finished one.
		/// </summary>
		public override void TogglePlayPause()
		{
			if (VideoPlayerViewModel == null)
				return;

			if (UseSingleSectorMode == true && this.IsPlayOptionsVisible)
			{
				PresentNextSector(PlayModeEnum.PLAY_ONE_SECTOR_PAUSE, eventsOnly: true);
				return;
			}
			
			VideoPlayerViewModel.TogglePlayPause();
		}

		/// <summary>
		/// Does nothing in single-sector mode; otherwise drops any special sector, jumps to the
		/// section and shows its slide.
		/// </summary>
		public override void PresentSection(IPresenterItemSection presenterItemSection, PlayModeEnum playMode)
		{
			if (UseSingleSectorMode == true)
				return;

			VideoPlayerViewModel.ClearSpecialSector();
			VideoPlayerViewModel.GotoSection(presenterItemSection, playMode);
			m_presentationViewModel.ShouldDisplaySectionSlide = true;

			// The manual call is required because the SpecialSectionChanged callback is not called when the Special Sector was not set.
			HandleSpecialSectionChanged(presenterItemSection);
		}

		/// <summary>
		/// Presents one sector; a PLAY_MULTIPLE request turns multi-play off here, while
		/// PlayAllSectors sets it on and calls GotoSector directly.
		/// </summary>
		public override void PresentSector(IPresenterItemSector presenterItemSector, PlayModeEnum playMode)
		{
			if (playMode == PlayModeEnum.PLAY_MULTIPLE)
				VideoPlayerViewModel.IsMultiPlay = false;

			// Always round the chosen position to the left
			// (so that the event is also highlighted in the drawing timeline).
			VideoPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayerTransportBasic.RoundVideoPosition(presenterItemSector.CueIn, VideoPositionRoundingMode.ROUND_DOWN);
			
			// special code for smartplaylist case, if an event is already the special sector and its playmode is
			// set to play but playback is already started, do not do a GotoSector() call but just play it out
			// this might actually happen when recursive sector navigation keeps hitting the same sector, 
			// for example when hitting repeat
			if (playMode == PlayModeEnum.PLAY_ONE_SECTOR_CONTINUE &&
				m_presenterItemNavigatorViewModel.IsSelectedSector(presenterItemSector.Id))
			{
				VideoPlayerViewModel.ClearSpecialSector();
			}
			else
				GotoSector(presenterItemSector, playMode);
		}

		/// <summary>
		/// Moves to the next sector, trying in order: the first section when the document is
		/// selected at position 0, the next sector, the next section, growing a playlist, and
		/// finally wrapping to the first filtered navigator item.
		/// </summary>
		public override void PresentNextSector(PlayModeEnum playMode, bool eventsOnly)
		{
			if (CanPresentNextSector(playMode, eventsOnly) == false)
				return;

			if (playMode == PlayModeEnum.PLAY_MULTIPLE)
				VideoPlayerViewModel.IsMultiPlay = false;

			IVideoPlayerInterfaceProvider ip = VideoPlayerViewModel.VideoPlayerInterfaceProvider;
			if (ip == null)
				return;

			ISectionNavigation sn = ip.SectionNavigation;
			if (sn == null)
				return;

			// The player itself is the default filter; events-only navigation skips zero-duration
			// sectors.
			ISectorNavigationFilter filter = VideoPlayerViewModel;
			if (eventsOnly)
				filter = m_nonZeroDurationSectorNavigationFilter;

			// True only when the navigator's selected item is the document and its view model
			// reports it selected.
			bool documentIsSelected = false;
			IPresenterItem firstItem = this.PresenterItemNavigatorViewModel.SelectedPresenterItem;
			if (firstItem != null)
			{
				var viewModel = firstItem.Extension as IPresenterItemViewModel;
				if (viewModel != null)
					documentIsSelected = (firstItem is IPresenterItemDocument) && viewModel.IsSelected;
			}

			// Get current position in media
			long videoPos = VideoPlayerViewModel.VideoPosition;

			int sectionIndex = sn.GetCurrentSectionIndex();
			IPresenterItemSection currentSection = sn.GetCurrentSection();

			// Get next in current section
			bool allowStepIntoNext = !eventsOnly;
			// Stepping into the next section is allowed only when all sectors, not just events,
			// are being walked.
			var nextSector = sn.GetNextSector(allowStepIntoNext, filter);


			// We first have to check for this special case for the Playlists,
			// and only then handle normal case.
			//
			if (documentIsSelected && sectionIndex == 0 && videoPos == 0 && sn.GetSectionCount() > 1)
				PresentSection(currentSection, PlayModeEnum.PLAY_ONE_SECTION);

			// Handle normal case
			//
			else if (nextSector != null)
				GotoSector(nextSector, playMode);

			// Handle redirect to next section if exists
			else if (VideoPlayerViewModel.CanGotoNextSection)
			{
				// The player moves to the next section; the special sector is cleared and the
				// section handler called by hand because this change is made programmatically.
				sn.GotoNextSection(false);
				IPresenterItemSection specialSection = VideoPlayerViewModel.CurrentSection;
				VideoPlayerViewModel.ClearSpecialSector();

				// handle the tagger screen here as we changed special section programmatically
				HandleSpecialSectionChanged(specialSection);
			}
			else
			{
				// handle redirect to next document
				bool showPlayOptionsNoChange = true;
				// A playlist that can still grow starts growing and returns here; Playlist_Grown
				// then presents the next sector once the new sections arrive.
				if (UseSingleSectorMode == true && this.TryGrowDocument(PlaylistGrowPosition.End, ref showPlayOptionsNoChange, true))
					return;

				// If we are in recent search mode, we need to be sure the next document is a search result 
				var firstDocument = m_presenterItemNavigatorViewModel.FilteredPresenterItemList[0];
				if (firstDocument is IPresenterItemDocument)
					PresentDocument(PlayModeEnum.PLAY_ONE_SECTION);
				else if (firstDocument is IPresenterItemSection)
					PresentSection(firstDocument as IPresenterItemSection, PlayModeEnum.PLAY_ONE_SECTION);
				else if (firstDocument is IPresenterItemSector)
					PresentSector(firstDocument as IPresenterItemSector, playMode);
			}
		}

		/// <summary>
		/// Returns false only when the player, its interface provider or its section navigation is
		/// missing, or the editing tool disallows sector navigation; every later path returns true.
		/// </summary>
		public override bool CanPresentNextSector(PlayModeEnum playMode, bool eventsOnly)
		{
			if (VideoPlayerViewModel == null)
				return false;

			ITaggerEditingToolViewModel editingToolViewModel = DrawingViewModel.EditingToolViewModel as ITaggerEditingToolViewModel;
			if ( editingToolViewModel != null && !editingToolViewModel.AllowSectorNavigation)
				return false;

			IVideoPlayerInterfaceProvider ip = VideoPlayerViewModel.VideoPlayerInterfaceProvider;
			if (ip == null)
				return false;

			ISectionNavigation sn = ip.SectionNavigation;
			if (sn == null)
				return false;

			ISectorNavigationFilter filter = VideoPlayerViewModel;
			if (eventsOnly)
				filter = m_nonZeroDurationSectorNavigationFilter;

			// Get next in current section
			bool allowStepIntoNext = !eventsOnly;
			var nextSector = sn.GetNextSector(allowStepIntoNext, filter);

			if (nextSector != null)
				return true;

			if (UseSingleSectorMode == true)
				return true;

			if (VideoPlayerViewModel.CanGotoNextSection)
				return true;

			return true;
		}

		/// <summary>
		/// Presents the sector at the current position after the same checks as
		/// CanPresentCurrentSector.
		/// </summary>
		public override void PresentCurrentSector(PlayModeEnum playMode)
		{
			if ( !CanPresentCurrentSector(playMode))
				return;

			IPresenterItemSector currentSector = GetCurrentSector(null);
			if (currentSector == null)
				return;

			PresentSector(currentSector, playMode);
		}

		/// <summary>
		/// False when the editing tool blocks navigation or no sector with duration is current;
		/// otherwise the base CanPresentSector decides.
		/// </summary>
		public override bool CanPresentCurrentSector(PlayModeEnum playMode)
		{
			ITaggerEditingToolViewModel editingToolViewModel = DrawingViewModel.EditingToolViewModel as ITaggerEditingToolViewModel;
			if (editingToolViewModel != null && !editingToolViewModel.AllowSectorNavigation)
				return false;

			IPresenterItemSector currentSector = GetCurrentSector(null);
			if (currentSector == null)
				return false;

			return CanPresentSector(currentSector, playMode);
		}

		/// <summary>
		/// Moves back, trying in order: wrap to the last filtered item when the document is
		/// selected at position 0, the previous sector, then restart or step back by section.
		/// </summary>
		public override void PresentPreviousSector(PlayModeEnum playMode, bool eventsOnly)
		{
			if (CanPresentPreviousSector(playMode, eventsOnly) == false)
				return;

			IVideoPlayerInterfaceProvider ip = VideoPlayerViewModel.VideoPlayerInterfaceProvider;
			if (ip == null)
				return;

			ISectionNavigation sn = ip.SectionNavigation;
			if (sn == null)
				return;

			// Found if a document is selected
			bool documentIsSelected = false;
			IPresenterItem firstItem = this.PresenterItemNavigatorViewModel.SelectedPresenterItem;
			if (firstItem != null)
			{
				var itemViewModel = firstItem.Extension as IPresenterItemViewModel;
				if (itemViewModel != null)
					documentIsSelected = (firstItem is IPresenterItemDocument) && itemViewModel.IsSelected;
			}

			ISectorNavigationFilter filter = VideoPlayerViewModel;
			if (eventsOnly)
				filter = m_nonZeroDurationSectorNavigationFilter;

			long videoPos = VideoPlayerViewModel.VideoPosition;

			// First we have to check this special case, and then check normal case!
			//
			if (documentIsSelected && videoPos == 0)
			{

				// Wraps to the last entry of the filtered navigator list and presents it by its
				// kind, mirroring the wrap to the first entry in PresentNextSector.
				int itemsCount = m_presenterItemNavigatorViewModel.FilteredPresenterItemList.Count;
				var prevDocument = m_presenterItemNavigatorViewModel.FilteredPresenterItemList[itemsCount - 1];

				if (prevDocument is IPresenterItemDocument)
					PresentDocument(PlayModeEnum.PLAY_ONE_SECTION);
				else if (prevDocument is IPresenterItemSection)
					PresentSection(prevDocument as IPresenterItemSection, PlayModeEnum.PLAY_ONE_SECTION);
				else if (prevDocument is IPresenterItemSector)
					PresentSector(prevDocument as IPresenterItemSector, playMode);
			}

			// Handle normal case
			//
			else
			{
				// Get current position in media
				int sectionIndex = sn.GetCurrentSectionIndex();
				IPresenterItemSection currentSection = sn.GetCurrentSection();

				// Get next in current section
				bool stepIntoPrev = (UseSingleSectorMode == false);
				// In single-sector mode the search stays inside the current section.
				var prevSector = sn.GetPrevSector(stepIntoPrev, filter);

				if (prevSector != null)
				{
					GotoSector(prevSector, playMode);
				}
				// Handle redirect to previous section if exists
				else
				{
					// With no previous sector and a position past 0, the current section restarts
					// when there are several sections, otherwise the whole document.
					if (videoPos > 0)
					{
						if (sn.GetSectionCount() > 1)
							PresentSection(currentSection, PlayModeEnum.PLAY_ONE_SECTION);
						else
							PresentDocument(PlayModeEnum.PLAY_ONE_SECTION);
					}
					else
					{
						// At position 0 of the first section there is nothing earlier, so the
						// document is presented from its start.
						if (sectionIndex == 0)
						{
							PresentDocument(PlayModeEnum.PLAY_ONE_SECTION);
						}
						else
						{
							// Looks back without stepping sections; if that sector belongs to the
							// previous section it is played, otherwise the previous section is
							// presented from its start.
							IPresenterItemSector prevSectorInCurrSection = sn.GetPrevSector(false, filter);
							IPresenterItemSection prevSection = sn.GetPrevSection();

							if (prevSectorInCurrSection != null && prevSectorInCurrSection.Parent == prevSection)
							{
								GotoSector(prevSectorInCurrSection, playMode);
							}
							else
							{
								PresentSection(prevSection, PlayModeEnum.PLAY_ONE_SECTION);
							}
						}
					}
				}

			}
		}

		/// <summary>
		/// Unlike the next-sector check, no sector lookup is made here because stepping back can
		/// always fall back to a section or the document.
		/// </summary>
		public override bool CanPresentPreviousSector(PlayModeEnum playMode, bool eventsOnly)
		{
			if (VideoPlayerViewModel == null)
				return false;

			ITaggerEditingToolViewModel editingToolViewModel = DrawingViewModel.EditingToolViewModel as ITaggerEditingToolViewModel;
			if (editingToolViewModel != null && !editingToolViewModel.AllowSectorNavigation)
				return false;

			IVideoPlayerInterfaceProvider ip = VideoPlayerViewModel.VideoPlayerInterfaceProvider;
			if (ip == null)
				return false;

			if (ip.SectionNavigation == null)
				return false;

			// It's now always possible because from previous section etc.

			return true;
		}

		/// <summary>
		/// Starts multi-play from a chosen sector: the current one, or its successor when the play
		/// options show after a finished sector, wrapping to the first sector when there is no
		/// successor.
		/// </summary>
		public override void PlayAllSectors(bool eventsOnly)
		{
			if ( !CanPlayAllSectors(eventsOnly))
				return;

			IVideoPlayerInterfaceProvider ip = VideoPlayerViewModel.VideoPlayerInterfaceProvider;
			if (ip == null)
				return;

			ISectionNavigation sn = ip.SectionNavigation;
			if (sn == null)
				return;

			ISectorNavigationFilter filter = VideoPlayerViewModel;
			if (eventsOnly)
				filter = m_nonZeroDurationSectorNavigationFilter;

			// Get current position in media
			IPresenterItemSector currentSector = GetCurrentSector(filter);
					
			if (currentSector != null && IsPlayOptionsVisible == true)
			{
				// Example: after the last sector of a section finished, GetNextSector returns null
				// and playback restarts at the section's first sector.
				var nextSector = sn.GetNextSector(false, filter);
				if (nextSector == null)
					currentSector = sn.GetFirstSector(false, filter);
				else
					currentSector = nextSector;
			}
			if (currentSector == null)
			{
				// With no current sector the first sector is searched with stepping into later
				// sections, then without.
				currentSector = sn.GetFirstSector(true, filter);
				if (currentSector == null)
					currentSector = sn.GetFirstSector(false, filter);
			}

			// Reset video position if none present
			if (currentSector != null)
			{
				// Multi-play is turned on before GotoSector so the player treats the run as
				// play-all.
				VideoPlayerViewModel.IsMultiPlay = true;
				GotoSector(currentSector, PlayModeEnum.PLAY_MULTIPLE);
			}
		}

		/// <summary>
		/// Playlists always allow play-all; other documents allow it only when the navigator's
		/// filter stats count at least one sector.
		/// </summary>
		public override bool CanPlayAllSectors(bool eventsOnly)
		{
			if (this.m_currentPresenterItemDocument is ISmartPlaylist)
				return true;

			return (PresenterItemNavigatorViewModel.FilterStatsViewModel.SectorCount == 0) ? false : true;
		}

		/// <summary>
		/// Accepts exactly one non-null buffer source per instance; null or a second call throw
		/// NotSupportedException.
		/// </summary>
		public void SetBufferSource(IMediaBufferSource bufferSource)
		{
			// currently only swapping out the buffer source for medialess documents is allowed
			if (bufferSource == null)
				throw new NotSupportedException();

			if (m_bufferSource != null)
				throw new NotSupportedException();

			m_bufferSource = bufferSource;
		}

		/// <summary>
		/// Creates a segment at the current field position or at the description's position, using
		/// the description's label, preroll, duration and colour; with no description a blank
		/// zero-length segment is created.
		/// </summary>
		public IPresenterItemSegment AddEvent(EventButton eventDescription)
		{
			// If current time is past special section cue out, we need to clear the
			// special sector because otherwise the special sector is not updated when
			// the new sector is added.
			IPresenterItemSector current = VideoPlayerViewModel.SpecialSector;
			// A special sector with duration is cleared first; a zero-duration one stays.
			if (current != null)
			{
				if (current.IsDurationNotZero)
					VideoPlayerViewModel.ClearSpecialSector();
			}
			long videoFieldPosition = VideoPlayerViewModel.VideoFieldPosition;
			if ( eventDescription != null )
			{
				// A negative position means the current position;
				// PlaybackControlsViewModel_AddEventRequested passes TimeSpan.MinValue for exactly
				// this.
				if (eventDescription.Position.Ticks >= 0)
					videoFieldPosition = eventDescription.Position.Ticks;
			}
		
			IPresenterItemSegment segment = null;

			if (eventDescription != null)
			{
				segment = TaggingViewModel.CreateSegment(
					eventDescription.Label,
					videoFieldPosition,
					eventDescription.Preroll.Ticks,
					eventDescription.Duration.Ticks,
					eventDescription.Color,
					null,
					true,
					true,
					false );
			}
			else
			{
				segment = TaggingViewModel.CreateSegment(
					string.Empty,
					videoFieldPosition,
					0,
					0,
					ColorTag.BLANK,
					null,
					true,
					true,
					false);
			}

			return segment;
		}

		/// <summary>
		/// Sets Name or Description; other property values change nothing, yet a segment is still
		/// pushed to the tagging session.
		/// </summary>
		public void UpdatePresenterItemProperty(
			IPresenterItem presenterItem,
			PropertyToEditEnum propertyToEdit,
			string value )
		{
			// Update Property
			switch (propertyToEdit)
			{
				case PropertyToEditEnum.Name:
					{
						presenterItem.Name = value;
						break;
					}
				case PropertyToEditEnum.Description:
					{
						presenterItem.Description = value;
						break;
					}
			}

			IPresenterItemSegment segment = presenterItem as IPresenterItemSegment;
			if (segment != null)
				UpdateSegmentToTaggingSession(segment);
		}


		/// <summary>
		/// Toggles full view unless a text tool is active; the first call after
		/// LastActionWasRolledBack was cleared only sets it back to true and does not toggle.
		/// </summary>
		public void TryToggleFullView()
		{
			IDrawingViewModel drawingViewModel = DrawingViewModel;
			if (drawingViewModel == null)
			{
				IsFullView = !IsFullView;
				return;
			}

			// We can slide with two fingers. When sliding in numbered video mode, 
			// we need to handle only the first finger down
			// This happens quite a bit when we release all figers then start sliding
			// we need to filter out those calls                                                          
			if (drawingViewModel.LastActionWasRolledBack == false)
			{
				drawingViewModel.LastActionWasRolledBack = true;
				return;
			}

			bool canEnterOrLeaveFullView = !(drawingViewModel.CurrentDrawingTool is ITextDrawingTool);
			// In the sector editor a text tool always blocks toggling; in playback the toggle is
			// allowed also when drawing is inactive.
			if (TaggerMode == TaggerMode.SectorEditor)
			{
				if (canEnterOrLeaveFullView)
					IsFullView = !IsFullView;
			}
			else if (TaggerMode == TaggerMode.Playback)
			{
				if (canEnterOrLeaveFullView || !drawingViewModel.IsActive)
					IsFullView = !IsFullView;
			}
		}

		#endregion public methods


		#region edit key position 

		public ICommand EnterEditKeyPositionCommand
		{
			get { return PresenterCommands.EnterEditKeyPositionCommand; }
		}

		/// <summary>
		/// In new mode the shortcut opens the sector editor with the first locker acquired;
		/// otherwise it only points drawing at the current sector.
		/// </summary>
		protected void EnterEditKeyPosition_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsNewMode)
				SetTaggerModePrivate(TaggerMode.SectorEditor,true);
			else
				DrawingTarget = EditTarget.CurrentSector;
			e.Handled = true;
		}

		protected void EnterEditKeyPosition_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = VideoPlayerViewModel != null &&
					VideoPlayerViewModel.SpecialSector != null ;
		}

		#endregion edit key position 

		#region editing tool support


		/// <summary>
		/// False only when the player sits exactly on the special sector's rounded-down cue-in and
		/// that sector owns no drawing document; with no special sector or another position it is
		/// true.
		/// </summary>
		public bool IsDrawingEditingSupported
		{
			get
			{
				long videoFieldPosition = VideoPlayerViewModel.VideoFieldPosition;
				IPresenterItemSector sector = VideoPlayerViewModel.SpecialSector;
				if (sector == null)
					return true;

				long roundedCueInPosition = VideoPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayerTransportBasic.RoundVideoPosition(sector.CueIn, VideoPositionRoundingMode.ROUND_DOWN);
				// It is not supported to have a special sector and the one that is
				// currently rendered
				if (sector != null && roundedCueInPosition != videoFieldPosition)
					return true;

				// If the special sector does not support drawing editing, an error is shown.
				IDrawingDocumentOwner owner = sector as IDrawingDocumentOwner;
				if (owner != null && !owner.HasDrawingDocument)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Editability is pushed to playback controls and navigator so all three agree.
		/// </summary>
		public override bool IsEditable
		{
			get
			{
				return base.IsEditable;
			}
			set
			{
				base.IsEditable = value;

				m_playbackControlsViewModel.IsEditable = value;
				m_presenterItemNavigatorViewModel.IsEditable = value;
			}
		}

		/// <summary>
		/// Changing drawing permission recomputes whether the drawing surface is active.
		/// </summary>
		public override bool IsDrawingEnabled
		{
			get
			{
				return base.IsDrawingEnabled;
			}
			set
			{
				base.IsDrawingEnabled = value;
				UpdateDrawingActivation();
			}
		}

		#endregion editing tool support

		#region static properties

		/// <summary>
		/// No change notification; Activate reads it only when opening the initial document.
		/// </summary>
		public bool IsLiveReplay
		{
			get
			{
				return m_isLiveReplay;
			}
			set
			{
				m_isLiveReplay = value;
			}
		}

		/// <summary>
		/// No change notification; UpdateDrawingActivation and UpdateToolbarVisibilities read it
		/// when they next run.
		/// </summary>
		public bool IsSmallDevice
		{
			get
			{
				return m_isSmallDevice;
			}
			set
			{
				m_isSmallDevice = value;
			}
		}

		public bool IsDeviceLandscape
		{
			get
			{
				return m_isDeviceLandscape;
			}
			set
			{
				if (value == this.m_isDeviceLandscape)
					return;

				this.m_isDeviceLandscape = value;
				RaisePropertyChanged("IsDeviceLandscape");
			}
		}

		public bool IsInSectorEditMode
		{
			get
			{
				return m_isInSectorEditMode;
			}
			set
			{
				if (value == m_isInSectorEditMode)
					return;

				m_isInSectorEditMode = value;
				RaisePropertyChanged("IsInSectorEditMode");
			}
		}

		public bool IsInSplitScreenMode
		{
			get
			{
				return m_isInSplitScreenMode;
			}
			set
			{
				if (value == m_isInSplitScreenMode)
					return;

				m_isInSplitScreenMode = value;
				RaisePropertyChanged("IsInSplitScreenMode");
			}
		}

		/// <summary>
		/// Public setter never takes the first locker; EnterEditKeyPosition_Execute calls
		/// SetTaggerModePrivate with handleLock2 true instead.
		/// </summary>
		public TaggerMode TaggerMode
		{
			get
			{
				return m_taggerMode;
			}
			set
			{
				SetTaggerModePrivate(value,handleLock2: false);
			}
		}

		/// <summary>
		/// Switches between playback and sector editor, adjusting drawing target, panel expansion
		/// and editor button; same value or a blocked sector leaves the mode unchanged.
		/// </summary>
		private void SetTaggerModePrivate(TaggerMode value, bool handleLock2)
		{
			if (value == m_taggerMode)
				return;

			// Checked before locking, so a non-editable sector never acquires the lock.
			if (value == TaggerMode.SectorEditor && CanEditCurrentSector == false)
			{
				SystemUIHandler.LocalShellHandler.Alert(GetResourceString("IDS_CANNOT_EDIT_STILLSHOT"));
				return;
			}

			// The lock taken here, like the one taken in
			// PlaybackControlsViewModel_OpenSectorEditorRequested, is released by
			// CommitSectorDrawing when the sector target is left.
			if (handleLock2 && value == TaggerMode.SectorEditor && m_documentLocker.TryAcquireLock() == false)
			{
				SystemUIHandler.LocalShellHandler.Alert(GetResourceString("IDS_CANNOT_EDIT_STILLSHOT_MATCH_IS_LOCKED"));
				RaiseLockStatusChanged();
				return;
			}

			TaggerMode oldValue = m_taggerMode;
			m_taggerMode = value;

			ITaggerEditingToolFactory tef = m_editingToolFactory as ITaggerEditingToolFactory;
			if (tef != null)
				tef.SetTaggerMode(m_taggerMode);

			if (m_taggerMode == TaggerMode.Playback)
			{
				// Leaving the editor sets drawing target None, which commits the sector drawing,
				// then restores the navigator expansion saved on entry.
				if (oldValue == TaggerMode.SectorEditor)
				{
					DrawingTarget = EditTarget.None;
					PresenterItemNavigatorViewModel.IsExpanded = m_documentNavigatorWasExpanded;
					m_playbackControlsViewModel.SectorEditorButtonDisplayMode = SectorEditorButtonDisplayMode.EditSector;
				}

				IsInSectorEditMode = false;
				PresenterItemInfoViewModel.IsAvailable = true;
				this.PlaybackControlsViewModel.IsExpanded = true;
			}
			else if (m_taggerMode == TaggerMode.SectorEditor)
			{
				// Enter edit mode of remote export to reload item if removed from cache last UI usage
				IDrawingDocumentOwner sector = VideoPlayerViewModel.SpecialSector;
				// A remotely persisted sector is asked to enter edit mode before editing begins.
				if (sector != null && sector is IPresenterItemRemotePersist)
				{
					((IPresenterItemRemotePersist)sector).EnterEditMode();
				}

				if (IsFullView == true)
					IsFullView = false;

				DrawingTarget = EditTarget.CurrentSector;
				IsInSectorEditMode = true;
				PresenterItemInfoViewModel.IsAvailable = false;

				// The navigator expansion is saved here and restored when returning to playback.
				m_documentNavigatorWasExpanded = PresenterItemNavigatorViewModel.IsExpanded;
				PresenterItemNavigatorViewModel.IsExpanded = false;
				PlaybackControlsViewModel.IsExpanded = false;
			}

			RaisePropertyChanged("TaggerMode");
			RaisePropertyChanged("IsNavigationBarVisible");
		}

		/// <summary>
		/// Changing the target commits any drawing on the old one, then rebinds the drawing owner
		/// and recomputes activation.
		/// </summary>
		public EditTarget DrawingTarget
		{
			get
			{
				return m_drawingTarget;
			}
			set
			{
				EditTarget adjustedValue = value;
				// Example: in single-sector mode a request for CurrentSector becomes
				// CurrentSection, so playlist sectors are never edited directly.
				if (UseSingleSectorMode && adjustedValue == EditTarget.CurrentSector)
					adjustedValue = EditTarget.CurrentSection;

				if (m_drawingTarget == adjustedValue)
					return;

				// Setting CurrentSector also needs a special sector in the player, since
				// UpdateDrawingDocumentOwnerFromDrawingTarget throws ArgumentException without
				// one.
				if (adjustedValue == EditTarget.CurrentSector && !CanEditCurrentSector)
				{
					SystemUIHandler.LocalShellHandler.Alert(GetResourceString("IDS_CANNOT_EDIT_STILLSHOT"));
					return;
				}

				// If we switch the target, commit any existing drawings
				if (m_drawingTarget != EditTarget.None)
					CommitSectorDrawing();

				m_drawingTarget = adjustedValue;
				UpdateDrawingDocumentOwnerFromDrawingTarget();
				UpdateDrawingActivation();

				RaisePropertyChanged("DrawingTarget");
			}
		}

		/// <summary>
		/// False while this instance holds either locker.
		/// </summary>
		public override bool CanCloseDocument
		{
			get
			{
				return !(
					(m_documentLocker != null && m_documentLocker.IsLockedByMe()) ||
					(m_documentLocker2 != null && m_documentLocker2.IsLockedByMe()));
			}
		}

		private void RaiseLockStatusChanged()
		{
			// The notification is posted to the dispatcher, so listeners read CanCloseDocument
			// after the current lock change finishes.
			ExtendedDispatcher.Dispatcher.BeginInvoke(
						(new Action(() =>
							{
								RaisePropertyChanged("CanCloseDocument");
							})));
		}


		/// <summary>
		/// Drawing is active only if enabled and: for a section target, when jogging-dependent
		/// controls show and not on a small device with the navigator open; for a sector target,
		/// always.
		/// </summary>
		private void UpdateDrawingActivation()
		{
			if (DrawingViewModel != null)
			{
				bool isActive = false;
				if (IsDrawingEnabled)
				{
					if (DrawingTarget == EditTarget.CurrentSection)
					{
						if (IsSmallDevice && IsMatchNavigatorVisible)
							isActive = false;
						else
							isActive = PlaybackControlsViewModel.AreJoggingDependentControlsVisible;
					}
					else if (DrawingTarget == EditTarget.CurrentSector)
						isActive = true;
					else
						isActive = false;
				}

				DrawingViewModel.IsActive = isActive;
			}
		}

		/// <summary>
		/// True with no special sector or an editable one; a remote sector is asked to enter edit
		/// mode first, so even this check has a side effect.
		/// </summary>
		public bool CanEditCurrentSector
		{
			get
			{
				IDrawingDocumentOwner sector = VideoPlayerViewModel.SpecialSector;
				// Enter edit mode of remote export to reload item if removed from cache last UI usage
				if (sector != null && sector is IPresenterItemRemotePersist)
				{
					((IPresenterItemRemotePersist)sector).EnterEditMode();
				}

				if (sector != null && !((IPresenterItem)sector).IsEditable)
					return false;

				return true;
			}
		}
		#endregion static properties

		#region presentation mode

		public ICommand TogglePresentationModeCommand
		{
			get { return PlayerCommands.TogglePresentationModeCommand; }
		}

		/// <summary>
		/// Toggles presentation mode; TogglePresentationMode_CanExecute allows it only with a
		/// document open.
		/// </summary>
		private void TogglePresentationMode_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			PresentationMode = !PresentationMode;
			e.Handled = true;
		}

		private void TogglePresentationMode_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = PresenterItemDocument != null;
		}

		/// <summary>
		/// Presentation mode pauses on key positions, stops pausing at the last section's cue-out,
		/// and starts or stops audio annotation playback.
		/// </summary>
		public bool PresentationMode
		{
			get
			{
				return m_presentationMode;
			}
			set
			{
				if (m_presentationMode != value)
				{
					// The section slide is re-enabled on every switch, in either direction.
					m_presentationViewModel.ShouldDisplaySectionSlide = true;

					m_presentationMode = value;
					PauseOnKeyPosition = value;
					RaisePropertyChanged("PresentationMode");
					VideoPlayerViewModel.PauseOnLastSectionCueOutReached = !m_presentationMode;
					if (m_presentationMode)
					{
						if (m_audioAnnotationPlayerAndRecorderViewModel.CanStartPlay)
							m_audioAnnotationPlayerAndRecorderViewModel.StartPlay();
					}
					else
					{
						if (m_audioAnnotationPlayerAndRecorderViewModel.CanStopPlay)
							m_audioAnnotationPlayerAndRecorderViewModel.StopPlay();
					}
				}
			}
		}
		#endregion editor mode

		#region presentation editor

		/// <summary>
		/// Created lazily into a static field, so every instance binds the same RoutedCommand.
		/// </summary>
		public ICommand ToggleEditorPaneCommand
		{
			get
			{
				if (m_ToggleEditorPane == null)
					m_ToggleEditorPane = new RoutedCommand("Tagger.ToggleEditorPane", typeof(PresenterCommands));
				return m_ToggleEditorPane;
			}
		}

		private void ToggleEditorPane_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			EditorPaneVisible = !EditorPaneVisible;
			e.Handled = true;
		}

		private void ToggleEditorPane_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = PresenterItemDocument != null;
		}


		public bool EditorPaneVisible
		{
			get
			{
				return m_editorPaneVisible;
			}
			set
			{
				if( m_editorPaneVisible != value)
				{
					m_editorPaneVisible = value;
					RaisePropertyChanged("EditorPaneVisible");
				}
			}
		}


		/// <summary>
		/// Same lazy static creation as ToggleEditorPaneCommand.
		/// </summary>
		public ICommand HideEditorPaneCommand
		{
			get
			{
				if (m_HideEditorPane == null)
					m_HideEditorPane = new RoutedCommand("Tagger.HideEditorPane", typeof(PresenterCommands));
				return m_HideEditorPane;
			}
		}

		private void HideEditorPane_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			EditorPaneVisible = false;
		}

		private void HideEditorPane_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = PresenterItemDocument != null;
		}

		public ICommand OpenPresenterItemInfoEditorCommand
		{
			get
			{
				return PresenterCommands.OpenPresenterItemInfoEditorCommand;
			}
		}

		/// <summary>
		/// With no item in the parameter, the player's special sector is used; the event is raised
		/// and marked handled only when both an item and a subscriber exist.
		/// </summary>
		private void OpenPresenterItemInfoEditor_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			OpenPresenterItemInfoEditorParams param = e.Parameter as OpenPresenterItemInfoEditorParams;
			if (param != null)
			{
				if (param.PresenterItem == null && VideoPlayerViewModel != null)
				{
					// For e.g. taking a stillshot from tagger view
					param.PresenterItem = VideoPlayerViewModel.SpecialSector;
				}
				if (param.PresenterItem != null && OpenPresenterItemInfoEditorRequested != null)
				{
					OpenPresenterItemInfoEditorRequested(param);
					e.Handled = true;
				}
			}
		}

		private void OpenPresenterItemInfoEditor_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = PresenterItemDocument != null;
		}

		public ICommand ClosePresenterItemInfoEditorCommand
		{
			get
			{
				return PresenterCommands.ClosePresenterItemInfoEditorCommand;
			}
		}

		/// <summary>
		/// Only marks the command handled; the editor is closed elsewhere.
		/// </summary>
		private void ClosePresenterItemInfoEditor_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			e.Handled = true;
		}


		private void ClosePresenterItemInfoEditor_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = PresenterItemDocument != null;
		}


		#endregion editor

		#region coach playback

		/// <summary>
		/// Text showing the player's offset from the special sector's rounded-down cue-in, or an
		/// empty string with no special sector.
		/// </summary>
		public string SpecialSectorDeltaTime
		{
			get
			{
				string result = string.Empty;

				IPresenterItemSector sector = VideoPlayerViewModel.SpecialSector;
	
				if (sector != null)
				{
					long roundedCueInPosition = VideoPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayerTransportBasic.RoundVideoPosition(sector.CueIn, VideoPositionRoundingMode.ROUND_DOWN);
					long deltaTime = VideoPlayerViewModel.VideoFieldPosition - roundedCueInPosition;

					// Right at cue-in and not moved since selection, the gap to the previous
					// item's cue-in is shown instead: cue-ins 100 and 60 give "Δ " plus the
					// formatted 40.
					if (deltaTime == 0 && !m_positionChangedAfterSelection)
					{
						long prevSectorTime = m_presenterItemNavigatorViewModel.GetPreviousItemCueInInList(sector);
						long roundedPrevSectorTime = VideoPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayerTransportBasic.RoundVideoPosition(prevSectorTime, VideoPositionRoundingMode.ROUND_DOWN);
						// Delta to prev Sector
						deltaTime = roundedCueInPosition - roundedPrevSectorTime;

						result = "\u0394 " + DataFormatter.FormatReferenceTime(deltaTime, 2, false);
					}
					else if (deltaTime >= 0)
						result = "+ " + DataFormatter.FormatReferenceTime(deltaTime, 2, false);
					else if (deltaTime < 0)
						result = "- " + DataFormatter.FormatReferenceTime(System.Math.Abs(deltaTime), 2, false);
					return result;
				}
				return result;
			}
		}

		/// <summary>
		/// Set true when a sector's cue-out is reached or playlist growth fails; cleared when
		/// playback starts or the special sector changes.
		/// </summary>
		public bool IsPlayOptionsVisible
		{
			get
			{
				return m_isPlayOptionsVisible;
			}
			set
			{
				if (value == m_isPlayOptionsVisible)
					return;

				m_isPlayOptionsVisible = value;

				RaisePropertyChanged("IsPlayOptionsVisible");
			}
		}

		public bool IsPresenterItemInfoEditorVisible
		{
			get
			{
				return m_isPresenterItemInfoEditorVisible;
			}
			set
			{
				if (value == m_isPresenterItemInfoEditorVisible)
					return;

				m_isPresenterItemInfoEditorVisible = value;

				RaisePropertyChanged("IsPresenterItemInfoEditorVisible");
			}
		}

		public bool IsTextPropertyEditorVisible
		{
			get
			{
				return m_isTextPropertyEditorVisible;
			}
			set
			{
				if (value == m_isTextPropertyEditorVisible)
					return;

				m_isTextPropertyEditorVisible = value;

				RaisePropertyChanged("IsTextPropertyEditorVisible");
				RaisePropertyChanged("IsNavigationBarVisible");
			}
		}

		/// <summary>
		/// True only when the navigator exists and is expanded, full view is off, and any tagger
		/// editing tool allows showing it.
		/// </summary>
		public bool IsMatchNavigatorVisible
		{
			get
			{
				bool v = true;
				ITaggerEditingToolViewModel editingToolViewModel = DrawingViewModel?.EditingToolViewModel as ITaggerEditingToolViewModel;
				if (editingToolViewModel != null)
					v = editingToolViewModel.ShowMatchNavigator;

				return m_presenterItemNavigatorViewModel != null && m_presenterItemNavigatorViewModel.IsExpanded && v && IsFullView == false;
			}
		}
		
		/// <summary>
		/// Has no equality check, so every assignment recomputes toolbars and drawing activation
		/// and raises the three notifications.
		/// </summary>
		public bool IsFullView
		{
			get
			{
				return m_isFullView;
			}
			set
			{
				m_isFullView = value;

				UpdateToolbarVisibilities();
				UpdateDrawingActivation();

				RaisePropertyChanged("IsFullView");
				RaisePropertyChanged("IsMatchNavigatorVisible");
				RaisePropertyChanged("IsNavigationBarVisible");
			}
		}

		/// <summary>
		/// Every listed condition must hold; an editing tool can hide the bar, and collapsing the
		/// large timeline or opening search hides it too.
		/// </summary>
		public bool IsNavigationBarVisible
		{
			get
			{
				bool v = true;
				ITaggerEditingToolViewModel editingToolViewModel = DrawingViewModel.EditingToolViewModel as ITaggerEditingToolViewModel;
				if (editingToolViewModel != null)
					v = editingToolViewModel.ShowNavigationBar;

				return IsFullView == false && IsTextPropertyEditorVisible == false && TaggerMode != TaggerMode.SectorEditor &&
					DrawingViewModel.IsDrawing == false && v &&
					PlaybackControlsViewModel.AreJoggingDependentControlsVisible && PlaybackControlsViewModel.IsLargeTimelineExpanded2
					&& PresenterItemNavigatorViewModel.SearchViewModel.IsSearchExpanded == false;
			}
		}

		/// <summary>
		/// Conditions for adding a new sector: we are not currently editing an existing sector.
		/// </summary>
		bool CanCreateSector
		{
			get
			{
				if (VideoPlayerViewModel == null)
					return false;

				return CanEditSector == false;
			}
		}

		/// <summary>
		/// True only for a zero-duration special sector; sectors with duration do not count as
		/// editable here.
		/// </summary>
		private bool CanEditSector
		{
			get
			{
				if (VideoPlayerViewModel == null)
					return false;

				IPresenterItemSector specialSector = VideoPlayerViewModel.SpecialSector;
				return specialSector != null && !specialSector.IsDurationNotZero;
			}
		}

		/// <summary>
		/// An editing tool view model dictates all four toolbar flags; without one, full view and
		/// active drawing collapse the playback toolbar and timeline.
		/// </summary>
		private void UpdateToolbarVisibilities()
		{
			if (m_playbackControlsViewModel != null)
			{
				bool defaultValue = m_isFullView == false;

				if (DrawingViewModel != null)
				{
					ITaggerEditingToolViewModel editingToolViewModel = DrawingViewModel.EditingToolViewModel as ITaggerEditingToolViewModel;
					if (editingToolViewModel != null)
					{
						DrawingViewModel.IsToolbarExpanded1 = editingToolViewModel.ShowDrawingToolbar;
						m_playbackControlsViewModel.IsExpanded = editingToolViewModel.ShowPlaybackControls;
						m_playbackControlsViewModel.IsToolbarExpanded = editingToolViewModel.ShowPlaybackToolbar;
						m_playbackControlsViewModel.IsLargeTimelineExpanded1 = editingToolViewModel.ShowLargeTimeline;
						return;
					}

					defaultValue = defaultValue && (DrawingViewModel.IsDrawing == false);
				}

				// If we don't have an editing tool view model to ask, we use some sensible
				// defaults. The drawing toolbar is always visible for now, if no tool view
				// model is there.
				DrawingViewModel.IsToolbarExpanded1 = true;
				m_playbackControlsViewModel.IsExpanded = (m_taggerMode == TaggerMode.Playback) ? true : false;
				m_playbackControlsViewModel.IsToolbarExpanded = defaultValue;
				// Example: on a small device with the navigator open the large timeline stays
				// collapsed even outside full view.
				m_playbackControlsViewModel.IsLargeTimelineExpanded1 = defaultValue && !(IsSmallDevice && IsMatchNavigatorVisible);
			}
		}

		/// <summary>
		/// Runs when the editing tool changes; it restores pause-on-key-position saved when the
		/// previous tool started and disables it for a tool that blocks sector navigation.
		/// </summary>
		private void DoEditingToolChanged()
		{
			// We've observed in the past that some code does not handle ObjectUpdated for sectors, probably
			// because an if ( OldValue != value ) { ObjectUpdated(); } or similar, or the check for IsProperty()
			// is missing somewhere. By explicitly checking for the current editing tool again, we should be safe to show
			// the control anyway.
			ITaggerEditingToolViewModel taggerEditingToolViewModel = DrawingViewModel.EditingToolViewModel as ITaggerEditingToolViewModel;
			if (taggerEditingToolViewModel == m_currentTaggerEditingToolViewModel)
				return;

			// If the home player had entered coach mode, played a video which had the default
			// pause on key position on, and came back, the key position would in effect be disabled (subscription to frame
			// change). We restore it after leaving coach mode, and only enable it in coach mode if
			// necessary.
			if (m_currentTaggerEditingToolViewModel != null)
				SetPauseOnKeyPosition(m_pauseOnKeyPositionBeforeStartingEditingTool);
			m_currentTaggerEditingToolViewModel = taggerEditingToolViewModel;

			// Freeing the player is a very important precondition to get value out of
			// the coaching toolkit. See also SetSpecialSectorFromCurrentPosition().
			if (m_currentTaggerEditingToolViewModel != null)
			{
				// Saved before possibly disabling, so the next tool change can restore it.
				m_pauseOnKeyPositionBeforeStartingEditingTool = PauseOnKeyPosition;
				if (!m_currentTaggerEditingToolViewModel.AllowSectorNavigation)
					SetPauseOnKeyPosition(false);
			}
		}

		// Simulates end of routine page's requirement of player to be ready until the home player
		// can play back the actual synchronized file list.
		// Forcing IsBusy to be true would be an alternative, maybe a bit more obvious. We chose
		// to force a change of isReady instead. The reason for this is that since mult cams,
		// buffering and extensions are not players anymore, we don't want to go that far.
		private void PretendToBeReady()
		{
			// Nothing in this class resets the flag, so once set IsReady stays true and IsBusy
			// ignores the player's busy state for this instance.
			m_pretendToBeReady = true;

			RaisePropertyChanged("IsReady");
			RaisePropertyChanged("IsBusy");
		}
		public bool IsReady
		{
			get
			{
				return VideoPlayerViewModel.IsReady || m_pretendToBeReady;
			}
		}

		public bool IsDocumentLoaded
		{
			get
			{
				if (VideoPlayerViewModel == null)
					return false;

				return VideoPlayerViewModel.IsDocumentLoaded;
			}
		}

		/// <summary>
		/// Example: player busy and pretend-ready set gives false unless a playlist is growing.
		/// </summary>
		public bool IsBusy
		{
			get
			{
				return (VideoPlayerViewModel.IsBusy && !m_pretendToBeReady) || IsGrowingDocument;
			}
		}

		/// <summary>
		/// Growth state is mirrored to the navigator's busy flag and feeds IsBusy.
		/// </summary>
		public bool IsGrowingDocument
		{
			get
			{
				return m_isGrowingDocument;
			}
			set
			{
				m_isGrowingDocument = value;
				m_presenterItemNavigatorViewModel.IsBusy = value;

				RaisePropertyChanged("IsBusy");
				RaisePropertyChanged("IsGrowingDocument");
			}
		}
		#endregion coach playback


		#region variants

		/// <summary>
		/// Callback on special section change
		/// </summary>
		protected override void HandleSingleSectionChanged()
		{
			// In single-sector mode a section change moves drawing to the new section and rebinds
			// the owner to the drawing target.
			IPresenterItemSection newSection = VideoPlayerViewModel.CurrentSection;
			SetDrawingDocument(newSection);
			UpdateDrawingDocumentOwnerFromDrawingTarget();
		}

		/// <summary>
		/// Runs on the player's SpecialSector change; in new mode it picks drawing target and
		/// editor button, and opens the editor for a sector created by OpenSectorEditorRequested.
		/// </summary>
		private void HandleSpecialSectorChanged2()
		{
			IPresenterItemSector specialSector = VideoPlayerViewModel != null ? VideoPlayerViewModel.SpecialSector : null;

			// A sector is in edit mode as soon as it has duration
			if (IsNewMode)
			{
				// A zero-duration special sector offers editing; otherwise drawing goes to the
				// section and the button offers adding.
				if (CanEditSector)
				{

					DrawingTarget = EditTarget.None;
					m_playbackControlsViewModel.SectorEditorButtonDisplayMode = SectorEditorButtonDisplayMode.EditSector;
				}
				else
				{
					DrawingTarget = EditTarget.CurrentSection;
					m_playbackControlsViewModel.SectorEditorButtonDisplayMode = SectorEditorButtonDisplayMode.AddSector;
				}



				// The flag set by OpenSectorEditorRequested is consumed here once the new sector
				// becomes special.
				if (m_openSectorEditorOnSectorChange && specialSector != null)
				{
					DrawingTarget = EditTarget.CurrentSector;
					m_openSectorEditorOnSectorChange = false;
					SetTaggerModePrivate(TaggerMode.SectorEditor,handleLock2: false);
				}
			}
			
			// Show/Hide PlayOptions
			IsPlayOptionsVisible = false;

			// Update UI
			m_presenterItemInfoViewModel.PresenterItem = specialSector;

		}

		/// <summary>
		/// Callback for special sector changed
		/// </summary>
		/// <param name="specialSector">The new special sector</param>
		protected override void HandleSpecialSectorChanged(IPresenterItemSector specialSector)
		{
			// The outgoing sector's drawing is committed before anything switches to the new one.
			CommitSectorDrawing();
			// Resets the flag that CheckIfVideoPositionChanged sets, so SpecialSectorDeltaTime
			// shows the gap to the previous item again.
			m_positionChangedAfterSelection = false;

			// Cast to IPresenterItem selects the sector overload of ConfigNavigatorAndInfoEditor.
			ConfigNavigatorAndInfoEditor((IPresenterItem)specialSector);

			// If there is a special sector with zero duration, use its drawing document.
			// Else, use the section.
			if (specialSector != null && !specialSector.IsDurationNotZero)
				SetDrawingDocument(specialSector);
			else
				SetDrawingDocument(VideoPlayerViewModel.CurrentSection);

			// Config Drawing Editor
			ConfigDrawingMode();

			if (PresentationMode && m_audioAnnotationPlayerAndRecorderViewModel.CanStartPlay)
				m_audioAnnotationPlayerAndRecorderViewModel.StartPlay();
		}

		/// <summary>
		/// Callback for special section changed
		/// </summary>
		/// <param name="specialSection">The new special section</param>
		protected override void HandleSpecialSectionChanged(IPresenterItemSection specialSection)
		{
			// Commits sector drawing before the section drawing takes over.
			CommitSectorDrawing();

			// If there is a special sector, the drawing document of the section is visible - so set that one.
			// Otherwise, set the section to be the target of the drawing editing.
			SetDrawingDocument(VideoPlayerViewModel.CurrentSection);
			UpdateDrawingDocumentOwnerFromDrawingTarget();

			ConfigNavigatorAndInfoEditor(specialSection);

			// The info panel shows the section only when its document has more than one child;
			// otherwise it is cleared.
			if (specialSection != null && specialSection.ParentDocument != null &&
				specialSection.ParentDocument.GetChildCount() > 1)
			{
				m_presenterItemInfoViewModel.PresenterItem = specialSection;
			}
			else
				m_presenterItemInfoViewModel.PresenterItem = null;
		}

		/// <summary>
		/// Ignored while a special sector is set; otherwise drawing follows the section and the
		/// navigator is told the new context.
		/// </summary>
		protected void CurrentSectionChanged(IPresenterItemSection currentSection)
		{
			if (VideoPlayerViewModel.SpecialSector == null)
			{
				CommitSectorDrawing();
				SetDrawingDocument(VideoPlayerViewModel.CurrentSection);
				UpdateDrawingDocumentOwnerFromDrawingTarget();

				if (PresenterItemNavigatorViewModel != null)
					PresenterItemNavigatorViewModel.UpdateSectionContext(currentSection);
			}
		}

		/// <summary>
		/// True for a growable playlist with no sector after the current one that can grow at the
		/// end; it is also true when the player's navigation is missing.
		/// </summary>
		private bool CanGrowDocument()
		{
			ISmartPlaylist smartplaylist = PresenterItemDocument as ISmartPlaylist;
			if (smartplaylist != null && smartplaylist.IsGrowable)
			{
				IVideoPlayerInterfaceProvider ip = VideoPlayerViewModel.VideoPlayerInterfaceProvider;
				if (ip == null)
					return true;

				ISectionNavigation sn = ip.SectionNavigation;
				if (sn == null)
					return true;

				ISectorNavigationFilter filter = VideoPlayerViewModel;
				IPresenterItemSector nextSector = sn.GetNextSector(false, filter);

				if (nextSector == null && smartplaylist.CanGrow(PlaylistGrowPosition.End))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Starts asynchronous growth when the playlist has no next sector and can grow; returns
		/// true when growth started or navigation is missing, and sets showPlayOptions false when
		/// it cannot grow.
		/// </summary>
		private bool TryGrowDocument(PlaylistGrowPosition growPosition, ref bool showPlayOptions, bool presentNextSectorWhenDocumentGrown)
		{
			ISmartPlaylist smartplaylist = PresenterItemDocument as ISmartPlaylist;
			if (smartplaylist != null && smartplaylist.IsGrowable)
			{
				IVideoPlayerInterfaceProvider ip = VideoPlayerViewModel.VideoPlayerInterfaceProvider;
				if (ip == null)
					return true;

				ISectionNavigation sn = ip.SectionNavigation;
				if (sn == null)
					return true;

				ISectorNavigationFilter filter = VideoPlayerViewModel;
				IPresenterItemSector nextSector = sn.GetNextSector(false, filter);

				if (nextSector == null)
				{
					if (smartplaylist.CanGrow(growPosition))
					{
						IsGrowingDocument = true;
						// Stored so Playlist_Grown knows whether to present the next sector;
						// scroll-driven growth sets the scrolling flag instead.
						m_presentNextSectorWhenDocumentGrown = presentNextSectorWhenDocumentGrown;
						m_isGrowingByScrolling = false;
						smartplaylist.GrowAsync(growPosition);
						return true;
					}
					else
						showPlayOptions = false;
				}
			}
			return false;
		}

		/// <summary>
		/// Adds the new playlist sections to the navigator and then continues playback according to
		/// how the growth was started.
		/// </summary>
		protected override void Playlist_Grown(ISmartPlaylist playlist, List<IPlaylistSection> newPlaylistSections, PlaylistGrowPosition growPosition)
		{
			if (m_presenterItemNavigatorViewModel != null)
			{
				// Growth is handled only when the navigator shows sectors only, as OpenDocument
				// sets for playlists; otherwise NotSupportedException is thrown.
				if (m_presenterItemNavigatorViewModel.ShowSectorsOnly == false)
					throw new NotSupportedException();

				var newPresenterItemSections = new List<IPresenterItemSection>();
				foreach (var psection in newPlaylistSections)
					newPresenterItemSections.Add((IPresenterItemSection)psection);

				// NOTE: this should actually cause a DocumentGrown event to be fired,
				// which should cause the fallthrough code in Init() to automatically
				// present the correct sector (if the playlist grew in a way which
				// should not make us present sectors unconditionally).
				m_presenterItemNavigatorViewModel.AddSections(newPresenterItemSections, growPosition, false);
			}

			this.IsGrowingDocument = false;
			// If we are in coach mode, always start playing back as soon as we know we already
			// have a sector to start playing with.
			if (m_isGrowingByScrolling == false)
			{
				// Multi-play continues with the next event paused, a cue-out-triggered growth
				// presents it playing, and otherwise the play options are shown.
				if (VideoPlayerViewModel.IsMultiPlay == true)
					PresentNextSector(PlayModeEnum.PLAY_ONE_SECTOR_PAUSE, eventsOnly: true);
				else if (m_presentNextSectorWhenDocumentGrown == true)
					PresentNextSector(PlayModeEnum.PLAY_ONE_SECTOR_PLAY, eventsOnly: true);
				else
					IsPlayOptionsVisible = true;
			}
		}

		/// Callback for the list of sectors being changed GrowPlaylist
		protected override void Playlist_GrowFailed(ISmartPlaylist playlist)
		{
			// Failure ends growth, stops multi-play and shows the play options so the user can
			// choose.
			this.IsGrowingDocument = false;
			VideoPlayerViewModel.IsMultiPlay = false;
			IsPlayOptionsVisible = true;
			if (m_presenterItemNavigatorViewModel != null)
				m_presenterItemNavigatorViewModel.NotifyGrowDocumentFailed();
		}

		/// <summary>
		/// Callback to open the document async
		/// </summary>
		/// <param name="presenterItemDocument"></param>
		/// <param name="userState"></param>
		private void GlobalCacheManager_MatchLoaded(IPresenterItemDocument presenterItemDocument, object userState)
		{
			// Unsubscribes first so one load opens the document once.
			RegisterGlobalCacheChanged(null);
			// OpenDocument stores the start reference and play mode in the user state; without
			// them the document opens at its own reference and plays one section.
			if (userState is DCPReferenceAndPlayMode)
			{
				// If a playmode is sent as user state, we assume we're supposed to play that.
				var data = userState as DCPReferenceAndPlayMode;
				OpenDocumentInternal(presenterItemDocument, data.ContentReference, null, data.PlayMode);
			}
			else
			{
				OpenDocumentInternal(presenterItemDocument, presenterItemDocument.ContentReference, null, PlayModeEnum.PLAY_ONE_SECTION);
			}
		}

		/// Callback for tagging event updated
		protected override void TaggingViewModel_SegmentUpdated(object sender, SegmentUpdatedEventArgs e)
		{
			base.TaggingViewModel_SegmentUpdated(sender, e);
		}

		/// Callback for tagging event added
		protected override void TaggingViewModel_SegmentCreated(object sender, SegmentCreatedEventArgs e)
		{
			// After the base handler, the navigator adds or updates the segment, passing whether
			// it came from the tagging session.
			base.TaggingViewModel_SegmentCreated(sender, e);

			// Update tagging control
			if (m_presenterItemNavigatorViewModel != null)
				m_presenterItemNavigatorViewModel.AddOrUpdatePresenterItem(e.Segment, e.IsTaggingSessionRemoteEvent);
		}

		/// Callback for tagging events added
		protected override void TaggingViewModel_SegmentsCreated(object sender, SegmentsCreatedEventArgs e)
		{
			// Segments created together are added to the navigator in one call.
			base.TaggingViewModel_SegmentsCreated(sender, e);

			// Update tagging control
			if ( m_presenterItemNavigatorViewModel != null)
			{
				var sectors = new List<IPresenterItemSector>();
				foreach (IPresenterItemSegment segment in e.Segments)
					sectors.Add(segment);

				m_presenterItemNavigatorViewModel.AddSectors(sectors);
			}
		}

		/// Callback for tagging drawing created
		protected override void TaggingViewModel_SegmentImageCreationStarted(object sender, SegmentImageEventArgs e)
		{
			// The first locker is held for the whole image creation and the buffer source gets a
			// reference; both are released in TaggingViewModel_SegmentImageCreationFinished.
			base.TaggingViewModel_SegmentImageCreationStarted(sender, e);
			if (m_documentLocker != null)
			{
				if (!m_documentLocker.TryAcquireLock())
				{
					throw new Exception("TaggingViewModel_SegmentImageCreationStarted: could not acquire lock unexpectedly");
				}
				RaiseLockStatusChanged();
			}
			else
				throw new Exception("TaggingViewModel_SegmentImageCreationStarted: m_documentLocker == null");

			if (m_bufferSource != null)
				m_bufferSource.AddRef();
		}

		/// Callback for tagging drawing created
		protected override void TaggingViewModel_SegmentImageCreationFinished(object sender, SegmentImageEventArgs e)
		{
			// Dispose balances the AddRef taken when creation started.
			base.TaggingViewModel_SegmentImageCreationFinished(sender, e);

			if (m_bufferSource != null)
				m_bufferSource.Dispose();

			if (m_documentLocker != null)
			{
				// When ReleaseLock returns true and DisposeDerived was deferred, the locker and
				// tagging view model are disposed now and the instance leaves the static pending
				// list.
				if (m_documentLocker.ReleaseLock())
				{
					if (m_isDisposePending == true)
					{
						m_documentLocker.Dispose();
						m_documentLocker = null;

						DisposeTaggingViewModel();
						m_isDisposePending = false;
						g_taggerViewModelsToDispose.Remove(this);
					}
				}
				else
				{
					RaiseLockStatusChanged();
				}
			}
			else
				throw new Exception("TaggingViewModel_SegmentImageCreationFinished: m_documentLocker == null");
		}

		#endregion variants


		#region event handlers


		/// <summary>
		/// An expansion change updates toolbars and drawing activation and is saved in the tagger
		/// settings so it persists.
		/// </summary>
		private void PresenterItemNavigatorViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.IsProperty(sender, "IsExpanded"))
			{
				UpdateToolbarVisibilities();
				UpdateDrawingActivation();

				if (m_taggerSettings != null)
					m_taggerSettings.ShowMatchNavigator = m_presenterItemNavigatorViewModel.IsExpanded;
				RaisePropertyChanged("IsMatchNavigatorVisible");
			}
		}

		private void SearchViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.IsProperty(sender, "IsSearchExpanded"))
			{
				RaisePropertyChanged("IsNavigationBarVisible");
			}
		}

		private void PresenterItemNavigatorViewModel_DocumentGrown(List<IPresenterItem> newPresenterItems, PlaylistGrowPosition growPosition)
		{
		}

		// might be called with title info in the future
		private void PresenterItemNavigatorViewModel_GrowDocumentRequested(PlaylistGrowPosition growPosition)
		{
			var playlist = m_presenterItemNavigatorViewModel.PresenterItemDocument as ISmartPlaylist;
			if (playlist != null && playlist.CanGrow(growPosition))
			{
				IsGrowingDocument = true;
				m_presentNextSectorWhenDocumentGrown = false;
				m_isGrowingByScrolling = true;
				playlist.GrowAsync(growPosition);
			}
		}

		/// <summary>
		/// Reacts to the player's property changes: position tracking, special sector, section,
		/// play state, jogging and readiness.
		/// </summary>
		private void VideoPlayerViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.IsProperty(sender, "VideoPosition"))
			{
				if (KeepKeyPositionSelectedOnPlay == true)
					CheckIfVideoPositionChanged();
			}
			else if (e.IsProperty(sender, "SpecialSector"))
			{
				HandleSpecialSectorChanged2();
			}
			else if (e.IsProperty(sender, "CurrentSection"))
			{
				// The navigator always follows the player's section index.
				m_presenterItemNavigatorViewModel.CurrentSectionIndex = VideoPlayerViewModel.CurrentSectionIndex;

				if (UseSingleSectorMode == true)
				{
					HandleSingleSectionChanged();
				}
				else
				{
					// While a special sector is set, the section change is left to the sector
					// handling.
					if (VideoPlayerViewModel.SpecialSector != null)
						return;

					// Localization might be triggered - if the player is located at a position
					// in the first section, but has no current sector, the topic slide should
					// be shown. If we are playing back, it should be hidden while playing back
					// and shown while pausing.
					bool isPlaying = false;

					// The section slide is hidden while playing and shown while paused.
					if (VideoPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayerTransportBasic.LastPlayPauseState == TransportState.PLAYING)
					{
						isPlaying = true;
						m_presentationViewModel.ShouldDisplaySectionSlide = false;
					}
					else
					{
						isPlaying = false;
						m_presentationViewModel.ShouldDisplaySectionSlide = true;
					}

					if (VideoPlayerViewModel.VideoPosition == 0 && !isPlaying)
						HandleSpecialSectionChanged(VideoPlayerViewModel.CurrentSection);
					else
						HandleSpecialSectionChanged(VideoPlayerViewModel.CurrentSection);
				}

			}
			else if (e.IsProperty(sender, "IsPlaying"))
			{
				bool newIsPlaying = VideoPlayerViewModel.IsPlaying;

				// On the paused-to-playing edge the large timeline and drawing toolbar collapse
				// after 1500 ms, unless the timer is cancelled first.
				if (newIsPlaying == true)
				{
					IsPlayOptionsVisible = false;

					if (m_isPlaying == false)
					{
						m_enterFullViewTimer.TimedInvoke(1500, () =>
						{
							if (m_hideNavBarAndLargeTimelineOnPlay && m_playbackControlsViewModel != null)
								m_playbackControlsViewModel.IsLargeTimelineExpanded2 = false;

							if (DrawingViewModel != null)
								DrawingViewModel.IsToolbarExpanded2 = false;
						});
					}
				}
				else
				{
					// On the playing-to-paused edge multi-play restores them after 500 ms; a
					// single play restores them at once after cancelling any pending collapse.
					if (m_isPlaying == true)
					{
						if (VideoPlayerViewModel.IsMultiPlay)
						{
							m_enterFullViewTimer.TimedInvoke(500, () =>
							{
								if (m_hideNavBarAndLargeTimelineOnPlay)
									m_playbackControlsViewModel.IsLargeTimelineExpanded2 = true;

								DrawingViewModel.IsToolbarExpanded2 = true;
							});
						}
						else
						{
							m_enterFullViewTimer.Cancel();

							if (m_hideNavBarAndLargeTimelineOnPlay)
								m_playbackControlsViewModel.IsLargeTimelineExpanded2 = true;

							DrawingViewModel.IsToolbarExpanded2 = true;
						}
					}
				}
				// Stored so the next change can tell a real play/pause edge from a repeated
				// notification.
				m_isPlaying = newIsPlaying;

				
			}
			else if (e.IsProperty(sender, "IsJogging"))
			{
				m_playbackControlsViewModel.IsJogging = VideoPlayerViewModel.IsJogging;
			}
			else if (e.IsProperty(sender, "IsDocumentLoaded"))
			{
				RaisePropertyChanged("IsDocumentLoaded");
			}
			else if (e.IsProperty(sender, "IsReady"))
			{
				RaisePropertyChanged("IsReady");
			}
			else if (e.IsProperty(sender, "IsBusy"))
			{
				RaisePropertyChanged("IsBusy");
			}
		}

		/// <summary>
		/// Audio annotation starts whenever the player reports reaching a play-to sector and
		/// playback is possible.
		/// </summary>
		void VideoPlayerViewModel_PlayToSectorReached(IPresenterItemSector sector)
		{
			if (m_audioAnnotationPlayerAndRecorderViewModel != null &&
				m_audioAnnotationPlayerAndRecorderViewModel.CanStartPlay)
			{
				m_audioAnnotationPlayerAndRecorderViewModel.StartPlay();
			}
		}

		private void VideoPlayerViewModel_LastSectionCueOutReached()
		{}

		/// <summary>
		/// At a sector's cue-out, a growable playlist first tries to grow; otherwise multi-play
		/// stops and play options appear for a sector with duration.
		/// </summary>
		private void VideoPlayerViewModel_CurrentSectorCueOutReached()
		{
			bool showPlayOptionsNoChange = true;
			bool growingStarted = TryGrowDocument(PlaylistGrowPosition.End, ref showPlayOptionsNoChange, false);
			if (growingStarted)
				return;

			VideoPlayerViewModel.IsMultiPlay = false;

			IPresenterItemSector currentSector = VideoPlayerViewModel.SpecialSector;
			if (currentSector == null)
				return;

			IPresenterItemSectorViewModel currentSectorViewModel = currentSector.Extension as IPresenterItemSectorViewModel;
			if (currentSectorViewModel == null)
				return;
			
			if (!currentSectorViewModel.IsDurationNotZero)
				return;

			this.CanPresentNextSector(PlayModeEnum.PLAY_MULTIPLE, eventsOnly: true);
			IsPlayOptionsVisible = true;
		}

		/// <summary>
		/// Maps media failures to user messages; network losses ask whether to retry, other
		/// failures show an alert and some mark the tagger ready.
		/// </summary>
		private void VideoPlayerViewModel_ErrorOccurred(object sender, Component.Media.VideoExceptionEventArgs e)
		{
			var mfex = e.ErrorException as MediaFailedException;
			if (mfex != null)
			{
				string errorResourceId = null;
				string errorResourceString = null;
				bool showErrorModally = true;
				bool resetTimelines = true;
				if (mfex.ErrorType == MediaFailedErrorType.connectionLost ||
					mfex.ErrorType == MediaFailedErrorType.siteNotReachable ||
					mfex.ErrorType == MediaFailedErrorType.serverNotReachable)
				{
					string networkErrorResourceId = "IDS_TAGGER_NO_NETWORK";
					if (mfex.ErrorType == MediaFailedErrorType.siteNotReachable)
						networkErrorResourceId = "IDS_TAGGER_NO_NETWORK_WIFI_OK_NO_INTERNET";
					else if (mfex.ErrorType == MediaFailedErrorType.serverNotReachable)
						networkErrorResourceId = "IDS_TAGGER_NO_NETWORK_SERVER_NOT_REACHED";

					// The retry question is posted to the dispatcher; retry runs the error's
					// recovery action, cancel or no action marks the tagger ready.
					ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
					{
						bool retry = SystemUIHandler.LocalShellHandler.Confirm(GetResourceString(networkErrorResourceId),
							GetResourceString("IDS_RETRY"), GetResourceString("IDS_CANCEL"));
						if (retry && e.RecoveryAction != null)
							e.RecoveryAction();
						else
							PretendToBeReady();
					}));
					showErrorModally = false;
					resetTimelines = false;
				}
				else if (mfex.ErrorType == MediaFailedErrorType.connectionTimeOut)
				{
					errorResourceId = "IDS_TAGGER_NO_NETWORK_DURING_PLAYBACK";
					showErrorModally = false;
					resetTimelines = false;
				}
				else if (mfex.ErrorType == MediaFailedErrorType.videoFileError)
				{
					// Without a URL a generic not-found text is shown; with one the URL is
					// formatted into the message and the exception is not attached.
					if (mfex.Url == null)
						errorResourceId = "IDS_TAGGER_VIDEO_FILE_NOT_FOUND";
					else
					{
						errorResourceString = string.Format(GetResourceString("IDS_TAGGER_SPECIFIC_VIDEO_FILE_NOT_FOUND"), mfex.Url);
						resetTimelines = false;
					}
				}
				else if (mfex.ErrorType == MediaFailedErrorType.remoteVideoFileError)
					errorResourceId = "IDS_TAGGER_REMOTE_VIDEO_FILE_NOT_FOUND";
				else if (mfex.ErrorType == MediaFailedErrorType.invalidFileFormat)
					errorResourceId = "IDS_TAGGER_VIDEO_FILE_INVALID_FORMAT";
				else if (mfex.ErrorType == MediaFailedErrorType.noBuffer)
				{
					// No resource id is set, so no message is shown at all.
					showErrorModally = false;
				}
				else if (mfex.ErrorType == MediaFailedErrorType.unknown)
					errorResourceId = "IDS_TAGGER_VIDEO_FILE_UNKNOWN_ERROR";

				if (errorResourceId != null || errorResourceString != null)
				{
					// Modal errors mark the tagger ready so it does not wait for a player that
					// failed.
					if (showErrorModally == true)
						PretendToBeReady();
					if (errorResourceString == null)
						errorResourceString = GetResourceString(errorResourceId);

					// Errors that reset timelines pass the exception along with the message.
					if (resetTimelines == true)
						SystemUIHandler.LocalShellHandler.Alert(errorResourceString, mfex);
					else
						SystemUIHandler.LocalShellHandler.Alert(errorResourceString);
				}
			}
		}

		#endregion event handlers


		#region helpers

		/// <summary>
		/// Returns the navigation's current sector, using the filter when given; otherwise falls
		/// back to the single sector or special sector, but only when that sector has duration.
		/// </summary>
		private IPresenterItemSector GetCurrentSector(ISectorNavigationFilter sectorNavigationFilter)
		{
			IVideoPlayerInterfaceProvider ip = VideoPlayerViewModel.VideoPlayerInterfaceProvider;
			if (ip == null)
				return null;

			ISectionNavigation sn = ip.SectionNavigation;
			if (sn == null)
				return null;

			IPresenterItemSector returnSector = null;
			if (sectorNavigationFilter != null)
				returnSector = sn.GetCurrentSector(sectorNavigationFilter);
			else
				returnSector = sn.GetCurrentSector();
			if (returnSector != null)
				return returnSector;

			if (UseSingleSectorMode == true)
				returnSector = VideoPlayerViewModel.SingleSector;

			if (returnSector == null)
				returnSector = VideoPlayerViewModel.SpecialSector;
			if (returnSector != null && returnSector.IsDurationNotZero)
				return returnSector;

			return null;
		}

		/// <summary>
		/// Marks that playback has left the special sector's rounded-down cue-in;
		/// HandleSpecialSectorChanged clears the flag again.
		/// </summary>
		private void CheckIfVideoPositionChanged()
		{
			if (VideoPlayerViewModel.SpecialSector != null)
			{
				IPresenterItemSector currentSpecialSector = VideoPlayerViewModel.SpecialSector;
				long roundedCueInPosition = VideoPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayerTransportBasic.RoundVideoPosition(currentSpecialSector.CueIn, VideoPositionRoundingMode.ROUND_DOWN);
				if (VideoPlayerViewModel.VideoFieldPosition - roundedCueInPosition != 0)
					m_positionChangedAfterSelection = true;
			}
		}

		/// <summary>
		/// Set the document owner of the drawing document according to <see cref="DrawingTarget"/>.
		/// </summary>
		private void UpdateDrawingDocumentOwnerFromDrawingTarget()
		{
			IDrawingDocumentOwner target = null;
			if (DrawingTarget == EditTarget.CurrentSector)
			{
				// A sector target requires a special sector; without one this throws
				// ArgumentException.
				IPresenterItemSector sector = VideoPlayerViewModel.SpecialSector;
				if (sector == null)
					throw new ArgumentException("Cannot set current drawing target to sector while no sector selected");

				target = sector;
			}
			else if (DrawingTarget == EditTarget.CurrentSection)
				target = VideoPlayerViewModel.CurrentSection;
			else
				target = null;

			if (target != null)
			{
				if (target.DrawingDocument == null)
					target.DrawingDocument = CreateDrawingDocument();
			}

			SetDrawingDocumentOwner(target);
		}

		/// <summary>
		/// Set the document owner of the drawing document.
		/// </summary>
		private void SetDrawingDocumentOwner(IDrawingDocumentOwner documentOwner)
		{
			DrawingViewModel.DrawingDocumentOwner = documentOwner;

			// Drawing on a scene locks that scene's parent match; other owners get no locking.
			IPresenterItemScene section = documentOwner as IPresenterItemScene;
			if (section != null)
			{
				DrawingViewModel.DocumentLocking = new PIMatchLocker(section.ParentMatch);
			}
			else
			{
				DrawingViewModel.DocumentLocking = null;
			}

			IPresenterItemSector sector = documentOwner as IPresenterItemSector;
			// A zero-duration sector gets a new manager checkpointed now, so CommitSectorDrawing
			// detects changes made since selection.
			if (sector != null && !sector.IsDurationNotZero)
			{
				m_sectorDrawingDocumentModificationManager = new DrawingDocumentModificationManager(sector);
				m_sectorDrawingDocumentModificationManager.SetCheckPoint();
			}
			else
				m_sectorDrawingDocumentModificationManager = null;
		}

		/// <summary>
		/// Commit a sector drawing if there is one.
		/// </summary>
		protected void CommitSectorDrawing()
		{
			// Commit sector drawing
			if (DrawingTarget == EditTarget.None)
				return;

			IPresenterItem drawingSector = DrawingViewModel.DrawingDocumentOwner as IPresenterItem;
			if (drawingSector == null)
				return;

			if (DrawingViewModel != null)
			{
				// Deselect the selected object
				DrawingViewModel.ClearSelection();
			}

			if (drawingSector is IPresenterItemSector && DrawingTarget == EditTarget.CurrentSector)
			{
				IPresenterItemSector sector = drawingSector as IPresenterItemSector;

				if (SectorIsPartOfCurrentDocument(sector))
				{
					// Rebuild sector image & thumbnail only if the drawing document is actually new
					if (sector.ParentSection != null)
					{
						bool changed = false;
						// The change tracker must belong to this sector; a mismatch throws.
						if (m_sectorDrawingDocumentModificationManager != null && sector == m_sectorDrawingDocumentModificationManager.DrawingDocumentOwner)
							changed = m_sectorDrawingDocumentModificationManager.HasDrawingDocumentChanged();
						else
							throw new Exception("sector != m_sectorDrawingDocumentModificationManager.DrawingDocumentOwner");

						// Image rebuild and database update happen only for real changes and not
						// while the document closes.
						if (changed && !m_isClosingDocument)
						{
							TaggingViewModel.CreateDrawingImageAndThumbnailAsync(sector);

							if( PresenterItemDocument.PresenterContext.IsWeb == false)
							{
								IPresenterItemMatch match = PresenterItemDocument as IPresenterItemMatch;
								IPresenterItemSegment segment = sector as IPresenterItemSegment;
								if (match != null && segment != null)
								{
									match.UpdateDB(PresenterItemPropertyEnum.ModifiedDate, m_fastUpdateHintFactory.CreateSegmentModifiedHint(segment));
								}
							}

							sector.ModifiedDate = DateTime.UtcNow;
						}
						// Released whether or not the drawing changed, balancing the acquire made
						// when the sector editor was opened.
						m_documentLocker.ReleaseLock();
						RaiseLockStatusChanged();

						if (m_audioAnnotationPlayerAndRecorderViewModel.CanStopPlay)
							m_audioAnnotationPlayerAndRecorderViewModel.StopPlay();
						if (m_audioAnnotationPlayerAndRecorderViewModel.CanStopRecord)
							m_audioAnnotationPlayerAndRecorderViewModel.StopRecord();
					}
				}
			}
		}

		/// <summary>
		/// Both recording flags affect whether the current item shows an audio comment.
		/// </summary>
		void AudioAnnotationPlayerAndRecorderViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.IsProperty(sender, "IsRecordingEnabled"))
				RaisePropertyChanged("CurrentPresenterItemHasAudioComment");

			else if (e.IsProperty(sender, "IsRecording"))
				RaisePropertyChanged("CurrentPresenterItemHasAudioComment");
		}


		#endregion helpers


		#region drawing viewmodel

		private void DrawingViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.IsProperty(sender, "IsDrawing"))
			{
				UpdateToolbarVisibilities();
				RaisePropertyChanged("IsNavigationBarVisible");
			}
			else if ( e.IsProperty(sender,"CurrentDrawingTool") )
			{
				UpdateToolbarVisibilities();
				RaisePropertyChanged("IsNavigationBarVisible");
			}
			else if ( e.IsProperty(sender, "EditingToolViewModel") )
			{
				// An editing tool change also restores or disables pause-on-key-position before
				// toolbars are recomputed.
				DoEditingToolChanged();
				UpdateToolbarVisibilities();
				RaisePropertyChanged("IsNavigationBarVisible");
				RaisePropertyChanged("IsMatchNavigatorVisible");
			}
		}

		/// <summary>
		/// Assigns only when the value differs, because every IsFullView assignment raises
		/// notifications.
		/// </summary>
		private void DrawingViewModel_FullViewRequested(bool activate)
		{
			if (activate != IsFullView)
				IsFullView = activate;
		}

		#endregion drawing viewmodel

		#region playback controls viewmodel

		private void PlaybackControlsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.IsProperty(sender, "AreJoggingDependentControlsVisible"))
			{
				UpdateDrawingActivation();
				RaisePropertyChanged("IsNavigationBarVisible");
			}
			else if (e.IsProperty(sender, "IsLargeTimelineExpanded2"))
			{
				RaisePropertyChanged("IsNavigationBarVisible");
			}
		}

		/// <summary>
		/// Opens the sector editor, first creating a blank zero-duration event when no such sector
		/// is selected; the lock taken here is released in CommitSectorDrawing.
		/// </summary>
		private void PlaybackControlsViewModel_OpenSectorEditorRequested(object sender, EventArgs e)
		{
			// a lock is required for new sector mode too, because we can cancel this creation attempt to edit later
			bool isNewSectorCreated = CanCreateSector;

			if (!isNewSectorCreated && !CanEditCurrentSector)
			{
				SystemUIHandler.LocalShellHandler.Alert(GetResourceString("IDS_CANNOT_EDIT_STILLSHOT"));
				return;
			}

			if (m_documentLocker.TryAcquireLock() == false)
			{
				SystemUIHandler.LocalShellHandler.Alert(GetResourceString("IDS_CANNOT_EDIT_STILLSHOT_MATCH_IS_LOCKED"));
				return;
			}

			RaiseLockStatusChanged();

			if (isNewSectorCreated)
			{
				if (StillshotTaken != null)
					StillshotTaken.Invoke();

				// The new sector becomes special asynchronously; HandleSpecialSectorChanged2 sees
				// this flag and switches to the editor.
				m_openSectorEditorOnSectorChange = true;
				AddEvent(null);
			}

			// The lock is already held here, so the mode change does not lock again.
			SetTaggerModePrivate(TaggerMode.SectorEditor, handleLock2: false);
		}

		/// <summary>
		/// Adds an event at the current position in playback mode only, holding the first locker
		/// while the segment is created and synced.
		/// </summary>
		private void PlaybackControlsViewModel_AddEventRequested(object sender, EventArgs e)
		{
			if (m_taggerMode != TaggerMode.Playback)
			{
				SystemUIHandler.LocalShellHandler.Alert(GetResourceString("IDS_CANNOT_EDIT_STILLSHOT"));
				return;
			}

			if (m_documentLocker.TryAcquireLock() == false)
			{
				SystemUIHandler.LocalShellHandler.Alert(GetResourceString("IDS_CANNOT_EDIT_STILLSHOT_MATCH_IS_LOCKED"));
				return;
			}

			RaiseLockStatusChanged();

			if (StillshotTaken != null)
				StillshotTaken.Invoke();
			EventButton eventButton = null;
			if (TaggingViewModel.Panel.Tools != null && TaggingViewModel.Panel.Tools.Count > 0)
			{
				EventButton button = TaggingViewModel.Panel.Tools[0];
				if (button != null)
				{
					eventButton = new EventButton();
					button.DeepCopyTo(eventButton);
					IPresenterItemSection section = VideoPlayerViewModel.CurrentSection;
					if (section != null)
					{
						// Example: template label "Goal" in a section with 3 children becomes
						// "Goal(4)".
						int eventCount = section.GetChildCount() + 1;
						eventButton.Label = string.Format("{0}({1})", eventButton.Label, eventCount);
					}
				}
			}
			else
			{
				// Without panel tools a 10-second event with 10-second preroll is made;
				// TimeSpan.MinValue makes AddEvent use the current position.
				eventButton = new EventButton()
				{
					Label = string.Empty,
					Position = TimeSpan.MinValue,
					Duration = TimeSpan.FromSeconds(kDefaultDuration),
					Preroll = TimeSpan.FromSeconds(kDefaultPreroll),
					Color = ColorTag.SELECTION,
				};
			}
			
			IPresenterItemSegment segment = AddEvent(eventButton);
			if (m_presenterItemNavigatorViewModel != null)
				m_presenterItemNavigatorViewModel.SelectDocument();

			// Add to the Service
			if (segment != null)
				AddSegmentToTaggingSession(segment);
			m_documentLocker.ReleaseLock();
			RaiseLockStatusChanged();

		}

		/// <summary>
		/// Same play/pause rule as TogglePlayPause, without its null check on the player.
		/// </summary>
		private void PlaybackControlsViewModel_TogglePlayPauseRequested(object sender, EventArgs e)
		{
			if (UseSingleSectorMode && IsPlayOptionsVisible)
			{
				PresentNextSector(PlayModeEnum.PLAY_ONE_SECTOR_PAUSE, eventsOnly: true);
				return;
			}
			VideoPlayerViewModel.TogglePlayPause();
		}

		private void PlaybackControlsViewModel_JumpToLiveRequested(object sender, EventArgs e)
		{
			// long.MaxValue asks for the end of the current section, adjusted by the player's live
			// offset.
			if (VideoPlayerViewModel != null)
				VideoPlayerViewModel.JumpInCurrentSection(long.MaxValue, VideoPlayerViewModel.LiveOffset, PlayModeEnum.PLAY_START_NO_EFFECT);

			if (m_presenterItemNavigatorViewModel != null)
				m_presenterItemNavigatorViewModel.IsVideoPositionLive = true;
		}

		#endregion playback controls viewmodel 

		#region TaggingSession

		private void TaggingSession_TaggingEventAdded(ITaggingSessionClient sender, string serverEventId, EventDescription eventDescription)
		{
			Logger.LogInfo(string.Format("************ TaggingSession_TaggingEventAdded  serverEventId={0}   cueIn={1} cueOut={2}  name={3}",
				serverEventId, ToSec(eventDescription.CueIn), ToSec(eventDescription.CueOut), eventDescription.Label));

			if (m_taggingSession == null)
				return;

			// The change is applied later on the dispatcher; the null check before posting ignores
			// events after disposal.
			ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
			{
				AddEventFromTaggingSession(serverEventId, eventDescription);
			}));
		}

		/// <summary>
		/// Formats t divided by 10 000 000 with two decimals, so 25 000 000 becomes "2.50"; the
		/// separator follows the current culture.
		/// </summary>
		private string ToSec(long t)
		{
			double s = t * 100d / 1e9;
			return string.Format("{0:0.00}", s);
		}

		private void TaggingSession_TaggingEventRemoved(ITaggingSessionClient sender, string serverEventId)
		{
			Logger.LogInfo(string.Format("************ TaggingSession_TaggingEventRemoved  serverEventId={0}", serverEventId));

			if (m_taggingSession == null)
				return;

			ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
			{
				RemoveEventByTaggingSession(serverEventId);
			}));
		}

		private void TaggingSession_TaggingEventUpdated(ITaggingSessionClient sender, string serverEventId, EventDescription eventDescription)
		{
			Logger.LogInfo(string.Format("************ TaggingSession_TaggingEventUpdated  serverEventId={0}   cueIn={1} cueOut={2}  name={3}",
				serverEventId, ToSec(eventDescription.CueIn), ToSec(eventDescription.CueOut), eventDescription.Label));

			if (m_taggingSession == null)			
				return;

			ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
			{
				UpdateEventByTaggingSession(serverEventId, eventDescription);
			}));
		}

		/// <summary>
		/// Builds the session's description from a segment; the colour is sent as its enum name and
		/// keywords as a list of lists.
		/// </summary>
		private EventDescription CreateEventDescriptionFromSegment(IPresenterItemSegment segment)
		{
			var eventDescription = new EventDescription();
			eventDescription.Label = segment.Name;
			eventDescription.Description = segment.Description;
			eventDescription.CueIn = segment.CueIn;
			eventDescription.CueOut = segment.CueOut;
			eventDescription.Color = segment.Color.ToString(); ;

			// The keyword list is created only when the segment has at least one keyword class, so
			// an empty list also gives null.
			if (!segment.IsKeywordListNull)
			{
				foreach (var keywordClass in segment.KeywordList)
				{
					if (eventDescription.Keywords == null)
						eventDescription.Keywords = new List<List<string>>();

					var keywordClassList = new List<string>();

					foreach (string keyword in keywordClass)
						keywordClassList.Add(keyword);

					eventDescription.Keywords.Add(keywordClassList);
				}
			}
			else
				eventDescription.Keywords = null;

			return eventDescription;
		}

		/// <summary>
		/// Copies selected parts of a remote description into a segment; copyDuration keeps the
		/// local cue-in and only moves the cue-out.
		/// </summary>
		private void CopyEventDescriptionToSegment(EventDescription eventDescription, 
			IPresenterItemSegment segment, bool copyProperties, bool copyCueInAndCueOut, bool copyDuration, bool copyKeywords)
		{
			if (copyProperties)
			{
				ColorTag color;
				// Parsing is case-sensitive; an unknown colour name becomes BLANK.
				if (!Enum.TryParse<ColorTag>(eventDescription.Color, false, out color))
					color = ColorTag.BLANK;

				if (eventDescription.Label != segment.Name)
					segment.Name = eventDescription.Label;
				if (eventDescription.Description != segment.Description)
					segment.Description = eventDescription.Description;
				if (color != segment.Color)
					segment.Color = color;
			}

			if (copyCueInAndCueOut )
			{
				segment.CueIn = eventDescription.CueIn;
				segment.CueOut = eventDescription.CueOut;
			}

			if (copyDuration)
			{
				// Example: a remote event from 100 to 170 with local cue-in 95 gives local cue-out
				// 165.
				long duration = eventDescription.CueOut - eventDescription.CueIn;
				segment.CueOut = segment.CueIn + duration;
			}

			if (copyKeywords)
				Tagger.TaggingViewModel.CopyKeywordListToSegment(segment, eventDescription.Keywords);
		}

		/// <summary>
		/// The upload is posted to the dispatcher and then runs asynchronously, so the caller is
		/// not delayed.
		/// </summary>
		private void AddSegmentToTaggingSession(IPresenterItemSegment segment)
		{
			if (m_taggingSession == null)
				return;

			// Background task with error handling
			ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
			{
				AddSegmentToTaggingSessionAsync(segment);
			}));
		}

		private async void AddSegmentToTaggingSessionAsync(IPresenterItemSegment segment)
		{
			// The field is read once so clearing it during the await does not affect this call.
			ITaggingSessionClient session = m_taggingSession;
			if (session == null)
				return;

			// Events are sent only to a synchronized session.
			if (!session.IsSynchronized)
				return;

			if (session.HasLocalEventInMap(segment.Id)) // this indicates a design bug or threading issue somewhere
				throw new InvalidOperationException();

			try
			{
				Logger.LogInfo("**********************************************");
				Logger.LogInfo(string.Format("****A AddSegmentToTaggingSessionAsync BEFORE  id={0} refId={1}  cueIn={2} cueOut={3}  name={4}",
					segment.Id, segment.ReferenceId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name));

				var eventDescription = CreateEventDescriptionFromSegment(segment);
				string serverEventId = await session.AddTaggingEventAsync(eventDescription);
				// Only after the server returns its id is the mapping recorded; incoming events
				// with a mapped id are treated as echoes.
				session.AddSharedToLocalEventMap(serverEventId, segment.Id);

				Logger.LogInfo(string.Format("****B AddSegmentToTaggingSessionAsync AFTER  id={0} refId={1}  cueIn={2} cueOut={3}  name={4} serverEventId={5}",
					segment.Id, segment.ReferenceId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name, serverEventId));
				Logger.LogInfo("**********************************************");
			}
			catch (Exception ex)
			{
				Logger.LogInfo(string.Format("****B AddSegmentToTaggingSessionAsync AFTER  id={0} refId={1}  cueIn={2} cueOut={3}  name={4}  ex={5}",
					segment.Id, segment.ReferenceId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name, ex));
				Logger.LogInfo("**********************************************");
			}
		}

		/// <summary>
		/// Creates a local segment for a remote event unless it is an echo or carries a negative
		/// cue-in.
		/// </summary>
		private IPresenterItemSegment AddEventFromTaggingSession(string serverEventId, EventDescription eventDescription)
		{
			if (m_taggingSession == null)
				return null;

			if (m_taggingSession.HasSharedEventInMap(serverEventId)) // this happens when we echo the add from sharing service, the ui is already correct in that case
			{
				try
				{
					// kepp this in because i've seen this happen in the past, and i'm not sure i have fixed it permanently
					throw new Exception();
				}
				catch (Exception)
				{
				}

				long localId = m_taggingSession.LocalIdForSharedEventId(serverEventId);
				Logger.LogInfo(string.Format("************ AddEventFromTaggingSession NOTHING TO DO  serverEventId={0}   cueIn={1} cueOut={2}  name={3}  localId={4}",
				serverEventId, ToSec(eventDescription.CueIn), ToSec(eventDescription.CueOut), eventDescription.Label, localId));
				return null;
			}

			if (eventDescription.CueIn < 0) // ingore non synchronized events, these are just from our own client
			{
				Logger.LogInfo(string.Format("************ AddEventFromTaggingSession IGNORED serverEventId={0}   cueIn={1} cueOut={2}  name={3}",
				serverEventId, eventDescription.CueIn, eventDescription.CueOut, eventDescription.Label));
				return null;
			}

			Logger.LogInfo(string.Format("************ AddEventFromTaggingSession BEFORE TaggingVM.CreateSegment  serverEventId={0}   cueIn={1} cueOut={2}  name={3}",
				serverEventId, ToSec(eventDescription.CueIn), ToSec(eventDescription.CueOut), eventDescription.Label));

			ColorTag color;
			if (!Enum.TryParse<ColorTag>(eventDescription.Color, false, out color))
				color = ColorTag.BLANK;

			// Example: a remote event with cue-in equal to cue-out gets a cue-out 0.1 s later so a
			// segment with duration is created.
			if (eventDescription.CueOut <= eventDescription.CueIn) // if incoming event has cueOut<=cueIn fix it to ensure we create a segment
			{
				long duration = TimeConversion.SecondsToReferenceTime(0.1);
				eventDescription.CueOut = eventDescription.CueIn + duration;
				Logger.LogInfo(string.Format("************ AddEventFromTaggingSession fixed cueOut of a variable event serverEventId={0}   cueIn={1} cueOut={2}  name={3}",
				serverEventId, ToSec(eventDescription.CueIn), ToSec(eventDescription.CueOut), eventDescription.Label));
			}

			// Set only around creation so adding a remote segment keeps the player's special
			// sector.
			VideoPlayerViewModel.KeepSpecialSectorWhenAddingSector = true;
			var segment = TaggingViewModel.CreateSegment(
			eventDescription.Label,
			eventDescription.CueIn,
			0,
			eventDescription.CueOut - eventDescription.CueIn,
			color,
			eventDescription.Keywords,
			true,
			true,
			true);
			VideoPlayerViewModel.KeepSpecialSectorWhenAddingSector = false;

			// Recording the mapping lets later updates and removals find this segment by its
			// server id.
			m_taggingSession.AddSharedToLocalEventMap(serverEventId, segment.Id);

			Logger.LogInfo(string.Format("************ AddEventFromTaggingSession After TaggingVM.CreateSegment serverEventId={0}   cueIn={1} cueOut={2}  name={3}",
				serverEventId, ToSec(eventDescription.CueIn), ToSec(eventDescription.CueOut), eventDescription.Label));
			Logger.LogInfo(string.Format("************ AddEventFromTaggingSession After TaggingVM.CreateSegment newSeg id={0} refId={1}  cueIn={2} cueOut={3}  name={4}",
				segment.Id, segment.ReferenceId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name));

			return segment;
		}

		private void RemoveSegmentFromTaggingSession(IPresenterItemSegment segment)
		{
			if (m_taggingSession == null)
				return;

			// Background task with error handling
			ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
			{
				RemoveSegmentFromTaggingSessionAsync(segment);
			}));
		}

		/// <summary>
		/// Looks up the server id for the segment; an unmapped segment is only logged.
		/// </summary>
		private async void RemoveSegmentFromTaggingSessionAsync(IPresenterItemSegment segment)
		{
			ITaggingSessionClient session = m_taggingSession;
			if (session == null)
				return;

			string serverEventId = session.SharedIdForLocalEventId(segment.Id);
			if (serverEventId == null)
			{
				Logger.LogInfo(string.Format("****(-) RemoveSegmentFromTaggingSessionAsync serverEventId == null!  id={0} refId={1}  cueIn={2} cueOut={3}  name={4}",
					segment.Id, segment.ReferenceId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name));
				return;
			}
			
			try
			{
				Logger.LogInfo("**********************************************");
				Logger.LogInfo(string.Format("****A RemoveSegmentFromTaggingSessionAsync BEFORE  id={0} refId={1}  cueIn={2} cueOut={3}  name={4}  serverEventId={5}",
					segment.Id, segment.ReferenceId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name, serverEventId));

				// this is checked first in the server code, so remove it from our local id map independently on the server response
				// to avoid handling events when they're just the echo of our own operation
				session.RemoveSharedToLocalEventMap(serverEventId);

				await session.RemoveTaggingEventAsync(serverEventId);
				Logger.LogInfo(string.Format("****B RemoveSegmentFromTaggingSessionAsync AFTER  id={0} refId={1}  cueIn={2} cueOut={3}  name={4}  serverEventId={5}",
					segment.Id, segment.ReferenceId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name, serverEventId));
				Logger.LogInfo("**********************************************");
			}
			catch (Exception ex)
			{
				Logger.LogInfo(string.Format("****B RemoveSegmentFromTaggingSessionAsync EXCEPTION  id={0} refId={1}  cueIn={2} cueOut={3}  name={4}  serverEventId={5}  ex={6}",
					segment.Id, segment.ReferenceId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name, serverEventId, ex));
				Logger.LogInfo("**********************************************");
			}
		}

		/// <summary>
		/// Applies a remote removal to the open match; unmapped ids and segments not found are only
		/// logged.
		/// </summary>
		private void RemoveEventByTaggingSession(string serverEventId)
		{
			if (m_taggingSession == null)
				return;

			if (!m_taggingSession.HasSharedEventInMap(serverEventId)) // this happens when we echo the add from sharing service, the ui is already correct in that case
			{
				Logger.LogInfo(string.Format("************ RemoveEventByTaggingSession NOTHING TO DO  serverEventId={0}", serverEventId));
				return;
			}

			long localId = m_taggingSession.LocalIdForSharedEventId(serverEventId);
			Logger.LogInfo(string.Format("************ RemoveEventByTaggingSession DeleteSectorPrivate serverEventId={0}   localId={1}", serverEventId, localId));

			IPresenterItemMatch doc = PresenterItemDocument as IPresenterItemMatch; // only remove events from current document

			if (doc == null)
				return;

			var segment = PIHelper.FindSegment(localId, doc);
			if (segment == null)
			{
				Logger.LogInfo(string.Format("************ RemoveEventByTaggingSession segment == null!! serverEventId={0}   localId={1}", serverEventId, localId));
				return;
			}

			Logger.LogInfo(string.Format("************ A RemoveEventByTaggingSession BEFORE DeleteSectorPrivate serverEventId={0}   localId={1}  cueIn={2} cueOut={3}  name={4}",
				serverEventId, localId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name));

			// The mapping goes first, and DeleteSectorPrivate is used instead of DeleteSector so
			// the removal is not sent back to the session.
			m_taggingSession.RemoveSharedToLocalEventMap(serverEventId);
			bool ok = DeleteSectorPrivate(segment);

			Logger.LogInfo(string.Format("************ B RemoveEventByTaggingSession AFTER DeleteSectorPrivate serverEventId={0}   localId={1}  cueIn={2} cueOut={3}  name={4} ok={5}",
				serverEventId, localId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name, ok));
		}

		private void UpdateSegmentToTaggingSession(IPresenterItemSegment segment)
		{
			if (m_taggingSession == null)
				return;

			// Background task with error handling
			ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
			{
				UpdateSegmentToTaggingSessionAsync(segment);
			}));
		}

		/// <summary>
		/// Sends the segment's current description to the session when it has a server id.
		/// </summary>
		private async void UpdateSegmentToTaggingSessionAsync(IPresenterItemSegment segment)
		{
			ITaggingSessionClient session = m_taggingSession;
			if (session == null)
				return;

			try
			{
				Logger.LogInfo("**********************************************");
				Logger.LogInfo(string.Format("****A UpdateSegmentToTaggingSession BEFORE  id={0} refId={1}  cueIn={2} cueOut={3}  name={4}",
					segment.Id, segment.ReferenceId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name));

				var eventDescription = CreateEventDescriptionFromSegment(segment);
				string serverEventId = session.SharedIdForLocalEventId(segment.Id);
				if (serverEventId == null)
				{
					Logger.LogInfo(string.Format("************ UpdateEventByTaggingSession NOTHING TO DO  serverEventId=null"));
					return;
				}
				await session.UpdateTaggingEventAsync(serverEventId, eventDescription);

				Logger.LogInfo(string.Format("****B UpdateSegmentToTaggingSession AFTER  id={0} refId={1}  cueIn={2} cueOut={3}  name={4} serverEventId={5}",
					segment.Id, segment.ReferenceId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name, serverEventId));
				Logger.LogInfo("**********************************************");
			}
			catch (Exception ex)
			{
				Logger.LogInfo(string.Format("****B UpdateSegmentToTaggingSession AFTER  id={0} refId={1}  cueIn={2} cueOut={3}  name={4}  ex={5}",
					segment.Id, segment.ReferenceId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name, ex));
				Logger.LogInfo("**********************************************");
			}
		}

		/// <summary>
		/// Applies a remote update, keeping the local position for small moves and adopting larger
		/// ones.
		/// </summary>
		private void UpdateEventByTaggingSession(string serverEventId, EventDescription eventDescription)
		{
			if (m_taggingSession == null)
				return;

			if (!m_taggingSession.HasSharedEventInMap(serverEventId)) // this happens when we echo the add from sharing service, the ui is already correct in that case
			{
				Logger.LogInfo(string.Format("************ UpdateEventByTaggingSession NOTHING TO DO  serverEventId={0}", serverEventId));
				return;
			}

			long localId = m_taggingSession.LocalIdForSharedEventId(serverEventId);
			Logger.LogInfo(string.Format("************ UpdateEventByTaggingSession serverEventId={0}   localId={1}", serverEventId, localId));

			IPresenterItemMatch doc = PresenterItemDocument as IPresenterItemMatch; // only update events from current document

			if (doc == null)
				return;

			var segment = PIHelper.FindSegment(localId, doc);
			if (segment == null)
			{
				Logger.LogInfo(string.Format("************ UpdateEventByTaggingSession segment == null!! serverEventId={0}   localId={1}", serverEventId, localId));
				return;
			}

			Logger.LogInfo(string.Format("************ A1 UpdateEventByTaggingSession REMOTE BEFORE CopyEventDescriptionToSegment serverEventId={0} cueIn={1} cueOut={2}  name={3}  description={4}",
				serverEventId, ToSec(eventDescription.CueIn), ToSec(eventDescription.CueOut), eventDescription.Label, eventDescription.Description));
			Logger.LogInfo(string.Format("************ A2 UpdateEventByTaggingSession LOCAL  BEFORE CopyEventDescriptionToSegment serverEventId={0}   localId={1}  cueIn={2} cueOut={3}  name={4}  description={5}",
				serverEventId, localId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name, segment.Description));

			bool copyCueInAndCueOut = false;
			bool copyDuration = false;

			long oldDuration = segment.CueOut - segment.CueIn;
			long newDuration = eventDescription.CueOut - eventDescription.CueIn;

			long oneSec = TimeConversion.SecondsToReferenceTime(1.0); // one second

			bool durationChanged = newDuration != oldDuration;

			if (durationChanged)
				copyDuration = true;

			// Example: local 10 s to 15 s and remote 10.4 s to 17 s move by 0.4 s, so only the
			// 7-second duration is copied; remote 20 s to 25 s moves by 10 s, so its rounded-down
			// cue-in plus 5 seconds is taken.
			long seekDelta = eventDescription.CueIn - segment.CueIn;
			if (System.Math.Abs(seekDelta) >= oneSec)
			{
				copyCueInAndCueOut = true;
				copyDuration = false;
				long roundedPosition = VideoPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayerTransportBasic.RoundVideoPosition(eventDescription.CueIn, VideoPositionRoundingMode.ROUND_DOWN);
				eventDescription.CueIn = roundedPosition;
				eventDescription.CueOut = eventDescription.CueIn + newDuration;
			}

			CopyEventDescriptionToSegment(eventDescription, segment, true, copyCueInAndCueOut, copyDuration, copyKeywords: true);

			IPresenterItemSection section = segment.ParentSection;
			// The section reorders the sector after its cue-in may have moved.
			if (section != null)
				section.RepositionSector(segment); // should raise objectupdated for the item

			IPresenterItemSector specialSectorInPlayer = VideoPlayerViewModel.SpecialSector;
			// The player's play range is refreshed when the updated segment is the one playing and
			// its timing changed.
			if (segment == specialSectorInPlayer && (copyCueInAndCueOut || durationChanged))
				VideoPlayerViewModel.SetPlayRange(specialSectorInPlayer.ParentSection, specialSectorInPlayer.CueIn, specialSectorInPlayer.CueOut);

			// update the list of presenter items, keep in mind this is usually already done by whatever code caused the update to
			// call into the tagging session service. It's also sane to be resistant against changes where duration hasn't changed.
			if (m_presenterItemNavigatorViewModel != null)
				m_presenterItemNavigatorViewModel.AddOrUpdatePresenterItem(segment, false);

			Logger.LogInfo(string.Format("************ A2 UpdateEventByTaggingSession LOCAL  AFTER  CopyEventDescriptionToSegment serverEventId={0}   localId={1}  cueIn={2} cueOut={3}  name={4}  description={5}",
				serverEventId, localId, ToSec(segment.CueIn), ToSec(segment.CueOut), segment.Name, segment.Description));
		}
		#endregion TaggingSession

		#region navigator and infoeditor init

		/// <summary>
		/// Gives the navigator the document and selects the start sector, resolving it from a
		/// segment content reference when none was passed.
		/// </summary>
		private void InitNavigatorAndInfoEditor(IPresenterItemDocument presenterItemDocument, DCPReference initContentReference, IPresenterItemSector initSector)
		{
			try
			{
				if (PresenterItemNavigatorViewModel != null)
					PresenterItemNavigatorViewModel.PresenterItemDocument = presenterItemDocument;

				if (initSector == null && initContentReference != null && initContentReference.IsSegment)
					initSector = PIHelper.FindPresenterItem(initContentReference, presenterItemDocument) as IPresenterItemSector;

				ConfigNavigatorAndInfoEditor((IPresenterItem)initSector);
			}
			catch (Exception )
			{
				throw ;
			}
		}

		/// <summary>
		/// The annotation target follows the navigator's selected item when it can be annotated,
		/// otherwise null.
		/// </summary>
		private void UpdateAudioAnnotationPlayerAndRecorderViewModel()
		{
			if (this.AudioAnnotationPlayerAndRecorderViewModel != null)
			{
				if (this.PresenterItemNavigatorViewModel != null)
				{
					var annotatableItem = this.PresenterItemNavigatorViewModel.SelectedPresenterItem as IAnnotatableItem;
					if (annotatableItem != this.AudioAnnotationPlayerAndRecorderViewModel.AnnotatableItem)
						this.AudioAnnotationPlayerAndRecorderViewModel.AnnotatableItem = annotatableItem;
				}
				else
					this.AudioAnnotationPlayerAndRecorderViewModel.AnnotatableItem = null;
			}
		}

		/// <summary>
		/// Selects a sector in the navigator and annotates it, or with no sector restores the
		/// navigator's player context; nothing happens without a document.
		/// </summary>
		private void ConfigNavigatorAndInfoEditor(IPresenterItem sector)
		{
			if (PresenterItemDocument != null)
			{
				if (sector != null)
				{
					if (this.PresenterItemNavigatorViewModel != null)
						this.PresenterItemNavigatorViewModel.SelectSector(sector.ContentReference.SegmentId);

					if (this.AudioAnnotationPlayerAndRecorderViewModel != null)
						this.AudioAnnotationPlayerAndRecorderViewModel.AnnotatableItem = sector as IAnnotatableItem;
				}
				else
				{
					if (this.PresenterItemNavigatorViewModel != null)
						this.PresenterItemNavigatorViewModel.RestoreVideoPlayerParentContext();
					UpdateAudioAnnotationPlayerAndRecorderViewModel();
				}
			}
		}

		/// <summary>
		/// Section version; the annotation target is refreshed even without a document.
		/// </summary>
		private void ConfigNavigatorAndInfoEditor(IPresenterItemSection section)
		{
			if (PresenterItemDocument != null)
			{
				if (section != null)
				{
					if (this.PresenterItemNavigatorViewModel != null)
						this.PresenterItemNavigatorViewModel.SelectSection(section.ContentReference.SceneId);
				}
				else
				{
					if (this.PresenterItemNavigatorViewModel != null)
						this.PresenterItemNavigatorViewModel.RestoreVideoPlayerParentContext();
				}
			}
			UpdateAudioAnnotationPlayerAndRecorderViewModel();
		}

		#endregion navigator and infoeditor init

		#region drawing doc


		/// <summary>
		/// Configure the drawing mode
		/// </summary>
		private void ConfigDrawingMode()
		{
			if (m_modifiedSector != null && SectorIsPartOfCurrentDocument(m_modifiedSector))
			{
				// Rebuild sector image & thumbnail only if the drawing document is actually new
				if (m_modifiedSector.ParentSection != null)
				{
					TaggingViewModel.CreateDrawingImageAndThumbnailAsync(m_modifiedSector);

					IPresenterItemMatch match = PresenterItemDocument as IPresenterItemMatch;
					IPresenterItemSegment sector = m_modifiedSector as IPresenterItemSegment;
					if (match != null && sector != null)
						match.UpdateDB(PresenterItemPropertyEnum.ModifiedDate, m_fastUpdateHintFactory.CreateSegmentModifiedHint(sector));
				}
			}

			m_modifiedSector = null;

			SetDrawingDocumentOwner(m_visibleDrawingDocumentOwner);
		}



		/// <summary>
		/// Moves the MatchLoaded subscription to the given context; null only removes it.
		/// </summary>
		private void RegisterGlobalCacheChanged(IPresenterContext presenterContext)
		{
			if (m_registeredPresenterContext != null)
				m_registeredPresenterContext.GlobalCacheManager.MatchLoaded -= GlobalCacheManager_MatchLoaded;

			m_registeredPresenterContext = presenterContext;

			if (m_registeredPresenterContext != null)
				m_registeredPresenterContext.GlobalCacheManager.MatchLoaded += GlobalCacheManager_MatchLoaded;
		}

		/// <summary>
		/// Subscribed in Activate on activation and removed by UnRegisterVideoPlayerViewModel on
		/// deactivation.
		/// </summary>
		private void RegisterVideoPlayerViewModel()
		{
			if (VideoPlayerViewModel != null)
			{
				VideoPlayerViewModel.PropertyChanged += VideoPlayerViewModel_PropertyChanged;
				VideoPlayerViewModel.LastSectionCueOutReached += VideoPlayerViewModel_LastSectionCueOutReached;
				VideoPlayerViewModel.CurrentSectorCueOutReached += VideoPlayerViewModel_CurrentSectorCueOutReached;
				VideoPlayerViewModel.ErrorOccurred += VideoPlayerViewModel_ErrorOccurred;
				VideoPlayerViewModel.PlayToSectorReached += VideoPlayerViewModel_PlayToSectorReached;
			}
		}

		private void UnRegisterVideoPlayerViewModel()
		{
			if (VideoPlayerViewModel != null)
			{
				VideoPlayerViewModel.PropertyChanged -= VideoPlayerViewModel_PropertyChanged;
				VideoPlayerViewModel.LastSectionCueOutReached -= VideoPlayerViewModel_LastSectionCueOutReached;
				VideoPlayerViewModel.CurrentSectorCueOutReached -= VideoPlayerViewModel_CurrentSectorCueOutReached;
				VideoPlayerViewModel.ErrorOccurred -= VideoPlayerViewModel_ErrorOccurred;
				VideoPlayerViewModel.PlayToSectorReached -= VideoPlayerViewModel_PlayToSectorReached;
			}
		}
		#endregion

		#region command bindings


		/// <summary>
		/// Every command is bound both locally and globally with the same handlers.
		/// </summary>
		private void InitCommandBindings()
		{
			// Local Command bindings
			AddLocalCommandBinding(TogglePresentationModeCommand, TogglePresentationMode_Execute, TogglePresentationMode_CanExecute);
			AddLocalCommandBinding(ToggleEditorPaneCommand, ToggleEditorPane_Execute, ToggleEditorPane_CanExecute);
			AddLocalCommandBinding(HideEditorPaneCommand, HideEditorPane_Execute, HideEditorPane_CanExecute);
			AddLocalCommandBinding(EnterEditKeyPositionCommand, EnterEditKeyPosition_Execute, EnterEditKeyPosition_CanExecute);
			AddLocalCommandBinding(OpenPresenterItemInfoEditorCommand, OpenPresenterItemInfoEditor_Execute, OpenPresenterItemInfoEditor_CanExecute);
			AddLocalCommandBinding(ClosePresenterItemInfoEditorCommand, ClosePresenterItemInfoEditor_Execute, ClosePresenterItemInfoEditor_CanExecute);

			// Global Command bindings
			AddGlobalCommandBinding(TogglePresentationModeCommand, TogglePresentationMode_Execute, TogglePresentationMode_CanExecute);
			AddGlobalCommandBinding(ToggleEditorPaneCommand, ToggleEditorPane_Execute, ToggleEditorPane_CanExecute);
			AddGlobalCommandBinding(HideEditorPaneCommand, HideEditorPane_Execute, HideEditorPane_CanExecute);
			AddGlobalCommandBinding(EnterEditKeyPositionCommand, EnterEditKeyPosition_Execute, EnterEditKeyPosition_CanExecute);
			AddGlobalCommandBinding(OpenPresenterItemInfoEditorCommand, OpenPresenterItemInfoEditor_Execute, OpenPresenterItemInfoEditor_CanExecute);			
			AddGlobalCommandBinding(ClosePresenterItemInfoEditorCommand, ClosePresenterItemInfoEditor_Execute, ClosePresenterItemInfoEditor_CanExecute);

		}
		#endregion

		/// <summary>
		/// Static, so shared by all instances through ToggleEditorPaneCommand.
		/// </summary>
		private static RoutedCommand m_ToggleEditorPane = null;

		private static RoutedCommand m_HideEditorPane = null;
		
		/// <summary>
		/// Set when DisposeDerived must wait for image creation; cleared when
		/// TaggingViewModel_SegmentImageCreationFinished completes it.
		/// </summary>
		private bool m_isDisposePending = false;
		/// <summary>
		/// Keeps deferred-dispose instances referenced until their image creation finishes.
		/// </summary>
		private static List<ITaggerViewModel> g_taggerViewModelsToDispose = new List<ITaggerViewModel>();
		/// <summary>
		/// Read by ConfigDrawingMode and cleared when a sector is deleted.
		/// </summary>
		private IPresenterItemSector m_modifiedSector = null;
		private TaggerMode m_taggerMode = TaggerMode.Playback;
		private DCPReference m_initContentReference = null;

		private bool m_presentationMode = false;
		private bool m_editorPaneVisible = false;
		private bool m_isPlayOptionsVisible = false;
		private bool m_isPresenterItemInfoEditorVisible = false;
		private bool m_isTextPropertyEditorVisible = false;
		private bool m_isFullView = false;
		private bool m_isGrowingDocument = false;

		// sub-viewmodels
		private IPresenterItemNavigatorViewModel m_presenterItemNavigatorViewModel = null;
		private IPresentationViewModel m_presentationViewModel = null;
		private ITaggerLayoutViewModel m_taggerLayoutViewModel = null;
		private IPlaybackControlsViewModel m_playbackControlsViewModel = null;
		private IPresenterItemInfoViewModel m_presenterItemInfoViewModel = null;
		private IAudioAnnotationPlayerAndRecorderViewModel m_audioAnnotationPlayerAndRecorderViewModel = null;
		private IPresenterItemEditorPageControlViewModel m_presenterItemInfoEditorPagesViewModel = null;
		private IEditingToolFactory m_editingToolFactory = null;

		private ITaggingSessionClient m_taggingSession = null;

		/// <summary>
		/// Set once playback leaves the special sector's cue-in; SpecialSectorDeltaTime then shows
		/// the offset instead of the gap.
		/// </summary>
		private bool m_positionChangedAfterSelection = false;

		private NonZeroDurationSectorNavigationFilter m_nonZeroDurationSectorNavigationFilter;
		/// <summary>
		/// Tracks drawing changes on a zero-duration sector since it became the drawing owner.
		/// </summary>
		private DrawingDocumentModificationManager m_sectorDrawingDocumentModificationManager = null;
		private List<DrawingDocumentModificationManager> m_sectionDrawingDocumentModificationManagers;

		/// <summary>
		/// First locker, for sector editing, adding events, image creation and drawing commits; may
		/// outlive the document while held.
		/// </summary>
		RefCountedPIMatchLocker m_documentLocker = null;
		/// <summary>
		/// Second locker, for deleting sectors; disposed whenever a match closes.
		/// </summary>
		RefCountedPIMatchLocker m_documentLocker2 = null;
		/// <summary>
		/// True during CloseDocument, where it stops image rebuilds in CommitSectorDrawing.
		/// </summary>
		bool m_isClosingDocument = false;

		// media buffer source for medialess documents
		private IMediaBufferSource m_bufferSource = null;

		/// <summary>
		/// Schedules toolbar collapse and restore on play-state edges; cancelled on dispose.
		/// </summary>
		private LastActionDispatcherTimer m_enterFullViewTimer = new LastActionDispatcherTimer();

		/// <summary>
		/// Selection flag of the document's view model saved by OpenDocument and restored on close.
		/// </summary>
		bool m_oldSelectedFlag = false;

		#region static properties

		// if isLiveReplay is true, TaggerVM is opened in home mode with live playback
		private bool m_isLiveReplay = false;
		private bool m_isSmallDevice = false;
		private bool m_isDeviceLandscape = false;
		private bool m_isInSectorEditMode = false;
		private bool m_isInSplitScreenMode = false;
		/// <summary>
		/// Navigator expansion saved on entering the sector editor and restored on leaving it.
		/// </summary>
		private bool m_documentNavigatorWasExpanded = false;
		private EditTarget m_drawingTarget = EditTarget.None;
		/// <summary>
		/// Pause-on-key-position saved when a tagger editing tool starts.
		/// </summary>
		bool m_pauseOnKeyPositionBeforeStartingEditingTool = false;
		private ITaggerEditingToolViewModel m_currentTaggerEditingToolViewModel = null;
		private bool m_pretendToBeReady = false;
		private bool m_presentNextSectorWhenDocumentGrown = false;
		/// <summary>
		/// True for growth started by scrolling, so Playlist_Grown adds items without presenting.
		/// </summary>
		private bool m_isGrowingByScrolling = false;
		bool m_isPlaying = false;
		private bool m_hideNavBarAndLargeTimelineOnPlay = false;
		/// <summary>
		/// Set by OpenSectorEditorRequested and consumed by HandleSpecialSectorChanged2.
		/// </summary>
		private bool m_openSectorEditorOnSectorChange = false;
		private IPresenterContext m_registeredPresenterContext = null;
		public event OpenPresenterItemInfoEditorRequestedHandler OpenPresenterItemInfoEditorRequested;
		public event StillshotTakenHandler StillshotTaken;

		#endregion static properties

		#region global constants

		/// <summary>
		/// Seconds, passed to TimeSpan.FromSeconds for the default event made without panel tools.
		/// </summary>
		private const double kDefaultPreroll = 10.0;
		private const double kDefaultDuration = 10.0;
		#endregion

	}
}
