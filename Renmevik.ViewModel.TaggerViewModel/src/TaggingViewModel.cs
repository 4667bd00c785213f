/*
 * Creates tagged segments in the video player's current scene and saves them to the database.
 * Segments come from event buttons through a routed command, from a template segment, or from
 * importing the scenes of another notebook. Thumbnail and drawing images are rendered
 * asynchronously by an image composer. Each file-image request is recorded in a pending-job list,
 * and OnCreateFileImageCompleted saves a segment again only once no job for it remains. A notebook
 * import holds a reference-counted lock on the current match: the import takes one reference and
 * each imported segment that gets images takes another. Completions release these references
 * through HandleNotebookImportFinished, which reports progress and raises SegmentsCreated when the
 * last one goes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Renmevik.Common;
using Renmevik.Component;
using Renmevik.Component.Media;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.ViewModel.Media;
using Renmevik.Model.Data;
using System.ComponentModel;
using System.Linq;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;


namespace Renmevik.ViewModel.Tagger
{
	public class TaggingViewModel : DisposableViewModelBase, ITaggingViewModel
	{
		#region Members 

		/// <summary>
		/// Created from the factory in the constructor and owned by this instance. It is set to
		/// null on dispose, which makes every image-creation method skip its work.
		/// </summary>
		private IImageComposer m_imageComposer;

		/// <summary>
		/// Static, so one command object is shared by all instances. It is created lazily by the
		/// CreateEventCommand getter.
		/// </summary>
		private static RoutedCommand m_CreateEventCommand;

 		private IDocumentFastUpdateHintFactory m_fastUpdateHintFactory;

		private bool m_keepKeyPositionSelectedOnPlay;

		/// <summary>
		/// Pending file-image requests. An entry is added before the composer is called and removed
		/// in OnCreateFileImageCompleted. ShouldSaveSegment counts the entries per segment.
		/// </summary>
		private List<CreateFileImageClientObject> m_asynchFileImageClientJobs;

		/// <summary>
		/// Non-null while a notebook import or its image jobs still hold the match lock;
		/// ImportNotebook refuses to start while it is set. It is read and replaced only under
		/// m_matchLockerLock.
		/// </summary>
		private RefCountedPIMatchLocker m_matchLocker;

		private double m_importNotebookProgress;

		private ImportNotebookState m_importNotebookState;

		/// <summary>
		/// Segments from the running import, kept until the last image completes so that
		/// HandleNotebookImportFinished can pass them to SegmentsCreated.
		/// </summary>
		private List<IPresenterItemSegment> m_importedSegments;

		private object m_matchLockerLock = new object();

		/// <summary>
		/// Completed and requested image counts for the running import. Their ratio is the progress
		/// reported by HandleNotebookImportFinished.
		/// </summary>
		private int m_createdImageCount;

		private int m_totalImageCount;

		private long m_composerPositionBeforeImportNotebook;

        #endregion

		#region Construction and Initialization

        public TaggingViewModel(IVideoComponentFactory videoComponentFactory
            , IVideoPlayerViewModel videoPlayerViewModel
            , IDocumentFastUpdateHintFactory fastUpdateHintFactory)
        {
			// Only the factory is checked here; the view model and the hint factory are stored as
			// given, and a null hint factory selects the plain database updates in SaveSegment and
			// SaveScene.
			Renmevik.Common.Guard.ArgumentNull( "videoComponentFactory", videoComponentFactory );
			m_imageComposer = videoComponentFactory.CreateImageComposer();
			m_fastUpdateHintFactory = fastUpdateHintFactory;
            VideoPlayerViewModel = videoPlayerViewModel;
			m_asynchFileImageClientJobs = new List<CreateFileImageClientObject>();
			// Starts as Finished so that no import appears to be running before ImportNotebook is
			// called.
			m_importNotebookState = ImportNotebookState.Finished;
            InitCommandBindings();
        }

        protected override void DisposeDerived()
        {
			// Disposing the composer here stops any further image requests, because each Create
			// method tests m_imageComposer for null.
			if( m_imageComposer != null )
			{
				m_imageComposer.Dispose();
				m_imageComposer = null;
			}
            base.DisposeDerived();
        }

        #endregion   

		#region ITaggingViewModel

        public TaggingPanel Panel
        {
            get;
            set;
        }

        public IVideoPlayerViewModel VideoPlayerViewModel
        {
            get;
            private set;
        }

		public bool KeepKeyPositionSelectedOnPlay
		{
			get { return m_keepKeyPositionSelectedOnPlay; }
			set { m_keepKeyPositionSelectedOnPlay = value; }
		}

        public ImportNotebookState ImportNotebookState
        {
            get { return m_importNotebookState; }
            private set
            {
				// Raises PropertyChanged only when the state actually changes, so setting Finished
				// twice notifies once.
				if( value == m_importNotebookState )
				{
					return;
				}
				m_importNotebookState = value;

                RaisePropertyChanged( "ImportNotebookState" );
            }
        }

		public double ImportNotebookProgress
		{
			get { return m_importNotebookProgress; }
			private set
			{
				// Unlike ImportNotebookState, this raises PropertyChanged on every assignment,
				// even when the value is unchanged.
				m_importNotebookProgress = value;
				RaisePropertyChanged( "ImportNotebookProgress" );
			}
		}

        public ICommand CreateEventCommand
        {
            get
            {
                // Lazy creation of the shared static command, owned by PresenterCommands for
                // routing.
                if (m_CreateEventCommand == null)
                {
                    m_CreateEventCommand = new RoutedCommand("Tagging.CreateEvent", typeof(PresenterCommands));
                }
                return m_CreateEventCommand;
            }
        }

		private void CreateEventCommand_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			// The player position is the default. An EventButton with a non-negative Position
			// overrides it, so a negative Position means "use the player".
			long videoPosition = VideoPlayerViewModel.VideoPosition;
			if( e.Parameter is EventButton )
			{
				EventButton button = ( EventButton ) e.Parameter;
				if( button.Position.Ticks >= 0 )
				{
					videoPosition = button.Position.Ticks;
				}

				// Preroll is subtracted and clamped at zero in CreateSegment. For example,
				// position 50, preroll 20 and duration 100 give a segment from 30 to 130.
				this.CreateSegment( button.Label, videoPosition, button.Preroll.Ticks, button.Duration.Ticks, button.Color, null, false, false, false );
			}
			else
			{
				// Without a button, a zero-length "KeyPosition" segment with no color is created
				// at the player position.
				this.CreateSegment( "KeyPosition", videoPosition, 0, 0, ColorTag.None, null, false, false, false );
			}
		}

        private void CreateEventCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always enabled.
            e.CanExecute = true;
        }

		#endregion
       
		#region Create Thumbnails

		public void CreateThumbnailImageAsync( IPresenterItemSector sector )
		{
			// GetSegment unwraps storyboard sectors. Any sector that resolves to no segment makes
			// the call a no-op.
			IPresenterItemSegment segment = GetSegment( sector );

			if( sector != null && segment != null && m_imageComposer != null )
			{
				// The old thumbnail is cleared before the new one is requested.
				segment.Thumbnail = null;

				IDrawingDocumentOwner documentSource = VideoPlayerViewModel.VideoPlayerInterfaceProvider as IDrawingDocumentOwner;
				if( documentSource != null )
				{
					if( documentSource.DrawingDocument != null )
					{
						long minTimestamp = VideoPlayerViewModel.VideoPlayerInterfaceProvider.SectionNavigation.GetSectionStart( sector.ParentSection );
						// The image is rendered from a clone taken now, not from the player's live
						// document.
						IDocument snapshotDocument = ( IDocument ) documentSource.DrawingDocument.Clone();
						ThumbnailDescriptor thumbnailDescriptor = MediaHelper.CreateThumbnailDescriptor( sector, false );
						// Converts the sector's cue-in into an absolute player time. For example,
						// a section starting at 1,000 with CueIn 250 renders at 1,250.
						thumbnailDescriptor.Position = minTimestamp + sector.CueIn;
						CreateFileImageClientObject createFileImageClientObject = new CreateFileImageClientObject
						{
							DestProperty = CreateImageDestPropertyEnum.Thumbnail,
							Segment = segment,
							ThumbnailDescriptor = thumbnailDescriptor
						};
                        
						if( SegmentImageCreationStarted != null )
						{
							SegmentImageCreationStarted( this, new SegmentImageEventArgs( segment ) );
						}
						// The job is recorded before the composer is called, so even an immediate
						// completion finds and removes it.
						m_asynchFileImageClientJobs.Add( createFileImageClientObject );
						m_imageComposer.CreateFileImageAsync( snapshotDocument, thumbnailDescriptor, OnCreateFileImageCompleted, createFileImageClientObject );
					}
				}
			}
		}

		public void CreateDrawingImageAsync( IPresenterItemSector sector )
		{
			IPresenterItemSegment segment = GetSegment( sector );

			if( sector != null && segment != null && m_imageComposer != null && VideoPlayerViewModel != null )
			{
				// Same flow as CreateThumbnailImageAsync, but it clears DrawingUrl and uses the
				// drawing-image descriptor, so the completion sets the drawing image instead.
				segment.DrawingUrl = null;

				IDrawingDocumentOwner documentSource = VideoPlayerViewModel.VideoPlayerInterfaceProvider as IDrawingDocumentOwner;
				if( documentSource != null )
				{
					if( documentSource.DrawingDocument != null )
					{
						long minTimestamp = VideoPlayerViewModel.VideoPlayerInterfaceProvider.SectionNavigation.GetSectionStart( sector.ParentSection );
						IDocument snapshotDocument = ( IDocument ) documentSource.DrawingDocument.Clone();
						ThumbnailDescriptor thumbnailDescriptor = MediaHelper.CreateDrawingImageThumbnailDescriptor( sector, true );
						thumbnailDescriptor.Position = minTimestamp + sector.CueIn;
						CreateFileImageClientObject createFileImageClientObject = new CreateFileImageClientObject
						{
							DestProperty = CreateImageDestPropertyEnum.DrawingImage,
							Segment = segment,
							ThumbnailDescriptor = thumbnailDescriptor
						};

						if( SegmentImageCreationStarted != null )
						{
							SegmentImageCreationStarted( this, new SegmentImageEventArgs( segment ) );
						}
						m_asynchFileImageClientJobs.Add( createFileImageClientObject );
						m_imageComposer.CreateFileImageAsync( snapshotDocument, thumbnailDescriptor, OnCreateFileImageCompleted, createFileImageClientObject );
					}
				}
			}
		}

		public void CreateDrawingImageAndThumbnailAsync( IPresenterItemSector sector )
		{
			IPresenterItemSegment segment = GetSegment( sector );

			if( sector != null && segment != null && m_imageComposer != null && VideoPlayerViewModel != null )
			{
				// Both images are cleared and then requested as two jobs on the same segment.
				// ShouldSaveSegment therefore saves the segment only after the second of them
				// completes.
				segment.DrawingUrl = null;
				segment.Thumbnail = null;

				IDrawingDocumentOwner documentSource = VideoPlayerViewModel.VideoPlayerInterfaceProvider as IDrawingDocumentOwner;
				if( documentSource != null )
				{
					if( documentSource.DrawingDocument != null )
					{
						long minTimestamp = VideoPlayerViewModel.VideoPlayerInterfaceProvider.SectionNavigation.GetSectionStart( sector.ParentSection );
						IDocument snapshotDocument = ( IDocument ) documentSource.DrawingDocument.Clone();
						ThumbnailDescriptor thumbnailDescriptor = MediaHelper.CreateThumbnailDescriptor( sector, false );
						thumbnailDescriptor.Position = minTimestamp + sector.CueIn;
						CreateFileImageClientObject createFileImageClientObject = new CreateFileImageClientObject
						{
							DestProperty = CreateImageDestPropertyEnum.Thumbnail,
							Segment = segment,
							ThumbnailDescriptor = thumbnailDescriptor
						};

						if( SegmentImageCreationStarted != null )
						{
							SegmentImageCreationStarted( this, new SegmentImageEventArgs( segment ) );
						}
						m_asynchFileImageClientJobs.Add( createFileImageClientObject );
						m_imageComposer.CreateFileImageAsync( snapshotDocument, thumbnailDescriptor, OnCreateFileImageCompleted, createFileImageClientObject );


						ThumbnailDescriptor drawingThumbnailDescriptor = MediaHelper.CreateDrawingImageThumbnailDescriptor( sector, true );
						drawingThumbnailDescriptor.Position = minTimestamp + sector.CueIn;
						CreateFileImageClientObject drawingFileImageClientObject = new CreateFileImageClientObject
						{
							DestProperty = CreateImageDestPropertyEnum.DrawingImage,
							Segment = segment,
							ThumbnailDescriptor = drawingThumbnailDescriptor
						};

						if( SegmentImageCreationStarted != null )
						{
							SegmentImageCreationStarted( this, new SegmentImageEventArgs( segment ) );
						}
						m_asynchFileImageClientJobs.Add( drawingFileImageClientObject );
						// The same cloned snapshot is passed to both requests.
						m_imageComposer.CreateFileImageAsync( snapshotDocument, drawingThumbnailDescriptor, OnCreateFileImageCompleted, drawingFileImageClientObject );
					}
				}
			}
		}


		public void CreateMemoryDrawingImageAsync( IPresenterItemSector sector, CreateMemoryImageCompletedHandler completedHandler, ICreateMemoryImageClientObject clientObject )
		{
			IPresenterItemSegment segment = GetSegment( sector );

			if( sector != null && segment != null && m_imageComposer != null && VideoPlayerViewModel != null )
			{
				IDrawingDocumentOwner documentSource = VideoPlayerViewModel.VideoPlayerInterfaceProvider as IDrawingDocumentOwner;
				if( documentSource != null )
				{
					if( documentSource.DrawingDocument != null )
					{
						long minTimestamp = VideoPlayerViewModel.VideoPlayerInterfaceProvider.SectionNavigation.GetSectionStart( sector.ParentSection );
						// Unlike the file-image methods, this passes the live drawing document
						// rather than a clone.
						IDocument snapshotDocument = documentSource.DrawingDocument;
						ThumbnailDescriptor thumbnailDescriptor = MediaHelper.CreateDrawingImageThumbnailDescriptor( sector, true );
						// A null DestPath keeps the result in memory. The request is not added to
						// the pending-job list, and its completion goes to the caller's handler,
						// so nothing here saves the segment or releases the match lock.
						thumbnailDescriptor.DestPath = null;
						thumbnailDescriptor.Position = minTimestamp + sector.CueIn;

						// Only the concrete CreateMemoryImageClientObject receives the descriptor;
						// other implementations are passed through unchanged.
						if( clientObject is CreateMemoryImageClientObject )
						{
							( clientObject as CreateMemoryImageClientObject ).ThumbnailDescriptor = thumbnailDescriptor;
						}

						m_imageComposer.CreateMemoryImageAsync( snapshotDocument, thumbnailDescriptor, completedHandler, clientObject );
					}
				}
			}
		}

		#endregion 

		#region Create Segment

		public IPresenterItemSegment CreateSegment( IPresenterItemSegment segmentTemplate, long videoPosition, bool createThumbnail, bool createDrawingImage )
		{
			// Returns null when the current section is not a scene.
			IPresenterItemScene currentScene = VideoPlayerViewModel.CurrentSection as IPresenterItemScene;
			if( currentScene != null )
			{
				long start = videoPosition;
				// The template's length is kept, but no preroll is applied. For example, a
				// template from 200 to 500 at position 1,000 gives a segment from 1,000 to 1,300.
				long end = start + segmentTemplate.CueOut - segmentTemplate.CueIn;
				IPresenterItemSegment newSegment = currentScene.ParentMatch.PresenterContext.GlobalCacheManager.PresenterItemFactory.CreateSegment( currentScene, start, end, string.Empty );
				newSegment.Color = segmentTemplate.Color;
				// The template's drawing is copied only for zero-length segments while
				// KeepKeyPositionSelectedOnPlay is set.
				if( KeepKeyPositionSelectedOnPlay && !newSegment.IsDurationNotZero && segmentTemplate.DrawingDocument != null )
				{
					IDrawingDocumentOwner source = segmentTemplate;
					if( source != null && source.HasDrawingDocument )
					{
						newSegment.DrawingDocument = segmentTemplate.DrawingDocument.Clone() as IDocument;
						// Shifts the clone's time-code references by minus the segment start. The
						// clone is then connected to the scene's data-source and image-resource
						// managers.
						ShiftTimeCodeRefTimesVisitor shiftVisitor = new ShiftTimeCodeRefTimesVisitor( ( -start ) );
						newSegment.DrawingDocument.Accept( shiftVisitor );

						currentScene.ConnectDataSourceManager( newSegment.DrawingDocument );
						currentScene.ConnectImageResourceManager( newSegment.DrawingDocument );
					}
				}

				if( createThumbnail )
				{
					CreateThumbnailImageAsync( newSegment );
				}
				if( createDrawingImage )
				{
					CreateDrawingImageAsync( newSegment );
				}

				// The segment is saved right away as added. Any images requested above save it
				// again, as modified, when they complete.
				SaveSegment( newSegment, true );

				if( SegmentCreated != null )
				{
					SegmentCreated( this, new SegmentCreatedEventArgs( newSegment, false ) );
				}

				return newSegment;
			}
			return null;
		}

		public static void CopyKeywordListToSegment( IPresenterItemSegment segment, List<List<string>> keywordList )
		{
			// Removes existing keywords one at a time from index 0 until none remain.
			while( segment.KeywordList.Count > 0 )
			{
				Keyword keywordToRemove = segment.KeywordList[ 0 ];
				segment.RemoveKeyword( keywordToRemove );
			}
			// A null list only clears the keywords. Each inner list becomes one Keyword, so an
			// empty inner list adds a keyword with no parts.
			if( keywordList != null )
			{
				foreach( var keyword in keywordList )
				{
					Keyword newKeyword = new Keyword( keyword.ToArray() );
					segment.AddKeyword( newKeyword );
				}
			}
		}

		public IPresenterItemSegment CreateSegment( string label, long videoPosition, long preroll, long duration, ColorTag color, List<List<string>> keywordList, bool createThumbnail, bool createDrawingImage, bool isTaggingSessionRemoteEvent )
		{
			IPresenterItemScene currentScene = VideoPlayerViewModel.CurrentSection as IPresenterItemScene;
			if( currentScene != null )
			{
				// Preroll moves the start back but never below zero. The end is measured from the
				// clamped start, so position 30, preroll 50 and duration 100 give 0 to 100.
				long start = System.Math.Max( 0, videoPosition - preroll );
				long end = start + duration;
				IPresenterItemSegment newSegment = currentScene.ParentMatch.PresenterContext.GlobalCacheManager.PresenterItemFactory.CreateSegment( currentScene, start, end, label );
				newSegment.Color = color;
				if( keywordList != null )
				{
					CopyKeywordListToSegment( newSegment, keywordList );
				}
				// Zero-length segments receive a clone of the current scene's drawing, shifted so
				// its time codes are relative to the segment start.
				if( !newSegment.IsDurationNotZero && currentScene.DrawingDocument != null )
				{
					newSegment.DrawingDocument = currentScene.DrawingDocument.Clone() as IDocument;
					ShiftTimeCodeRefTimesVisitor shiftVisitor = new ShiftTimeCodeRefTimesVisitor( ( -start ) );
					newSegment.DrawingDocument.Accept( shiftVisitor );

					currentScene.ConnectDataSourceManager( newSegment.DrawingDocument );
					currentScene.ConnectImageResourceManager( newSegment.DrawingDocument );
				}

				if( createThumbnail )
				{
					CreateThumbnailImageAsync( newSegment );
				}
				if( createDrawingImage )
				{
					CreateDrawingImageAsync( newSegment );
				}


				SaveSegment( newSegment, true );

				if( SegmentCreated != null )
				{
					// The remote flag only travels in the event arguments; it is not otherwise
					// used here.
					SegmentCreated( this, new SegmentCreatedEventArgs( newSegment, isTaggingSessionRemoteEvent ) );
				}

				return newSegment;
			}
			return null;
		}

		#endregion 

		#region Events

        public event SegmentUpdatedEventHandler SegmentUpdated;
		public event SegmentCreatedEventHandler SegmentCreated;
		public event SegmentsCreatedEventHandler SegmentsCreated;
		public event SegmentImageCreationStartedEventHandler SegmentImageCreationStarted;
		public event SegmentImageCreationFinishedEventHandler SegmentImageCreationFinished;

		public delegate void CompletionHandler( bool isFinished );

		#endregion

		#region Import Notebook

		public List<IPresenterItemSegment> ImportNotebook( IPresenterItemMatch notebook , int sceneToImport , SynchronizationMethod synchronizationMethod , long synchronizationPosition , bool createThumbnail , bool createDrawingImage, out bool isImportAllowed )
		{
			lock( m_matchLockerLock )
			{
				// A locker that still exists means an earlier import or its image jobs have not
				// finished, so this import is refused.
				if( m_matchLocker != null )
				{
					isImportAllowed = false;
					return null;
				}

				IPresenterItemMatch currentMatch = VideoPlayerViewModel.Document as IPresenterItemMatch;
				m_matchLocker = new RefCountedPIMatchLocker( currentMatch );

				// If the match cannot be locked, the new locker is disposed and cleared so that
				// the next import can try again.
				if( !m_matchLocker.TryAcquireLock() )
				{
					isImportAllowed = false;
					m_matchLocker.Dispose();
					m_matchLocker = null;
					return null;
				}

				isImportAllowed = true;
				// Set before the import's own reference is released, so that the catch block does
				// not release it a second time.
				bool ownLockReleased = false;
				try
				{

				ImportNotebookProgress = 0.0;
				ImportNotebookState = ImportNotebookState.Importing;
				m_composerPositionBeforeImportNotebook = VideoPlayerViewModel.ComposerPosition;
				m_createdImageCount = 0;
				m_totalImageCount = 0;

				int sourceSceneCount = 0;
				List<IPresenterItemSegment> newTotalList = new List<IPresenterItemSegment>();
				bool firstScene = true;
				DateTime firstRecordingTime = DateTime.MinValue;
				var currentScene = VideoPlayerViewModel.CurrentSection as IPresenterItemScene;

				foreach ( var sourceScene in notebook.SceneList)
				{
					// A sceneToImport of -1 imports every scene; any other value imports only the
					// scene at that index. The counter advances for skipped and imported scenes
					// alike.
					if (sourceSceneCount != sceneToImport && sceneToImport != -1)
					{
						sourceSceneCount++;
						continue;
					}
					if( firstScene )
					{
						// The first imported scene sets the reference time. sceneDiff keeps later
						// scenes spaced by their creation-time gap.
						firstRecordingTime = sourceScene.CreatedDate;
						firstScene = false;
					}
						long sceneDiff = ( sourceScene.CreatedDate - firstRecordingTime ).Ticks;
						long offset = 0;
						bool firstSegment = true;
						foreach( var segment in sourceScene.SegmentList )
						{
							if( firstSegment )
							{
								// Recomputed for each scene from its first segment:
								// synchronizationPosition minus that segment's cue-in.
								offset = synchronizationPosition - segment.CueIn;
								firstSegment = false;
							}
							long cueIn = segment.CueIn;
							long cueOut = segment.CueOut;
							long duration = cueOut - cueIn;
							switch( synchronizationMethod )
							{
								case SynchronizationMethod.UseRecordingTime:
									// Maps by wall-clock time. For example, a source scene created
									// at 10:00:00 with cueIn 5 s, against a player scene created
									// at 09:59:50, gives cueIn 15 s.
									DateTime recordingStartTime = sourceScene.CreatedDate;
									DateTime playerRecordingTime = currentScene.CreatedDate;
									cueIn = ( recordingStartTime + TimeSpan.FromTicks( cueIn ) - playerRecordingTime ).Ticks;
									cueOut = cueIn + duration;
									break;
								case SynchronizationMethod.PlayheadOnFirstEvent:
									// The first event lands on the playhead. For example, with
									// sync 60 s and first cueIn 10 s the offset is 50 s, so a
									// segment at 25 s maps to 75 s, plus sceneDiff for later
									// scenes.
									cueIn = sceneDiff + cueIn + offset;
									cueOut = cueIn + duration;
									break;
								case SynchronizationMethod.PlayheadOnFirstScene:
									// Places the scene's time zero at the playhead, plus
									// sceneDiff. Any other synchronization method leaves the cue
									// times unchanged.
									cueIn = sceneDiff + cueIn + synchronizationPosition;
									cueOut = cueIn + duration;
									break;
							}

							// The upper limit stops 0.2 s before the scene's cue-out. For example,
							// in a scene from 0 to 100 s, a segment from -5 s to 3 s becomes 0 to
							// 3 s, and one ending at 100 s is cut to 99.8 s.
							long minTimeLength = TimeConversion.SecondsToReferenceTime( 0.200 );
							long playerMin = currentScene.CueIn;
							long playerMax = currentScene.CueOut - minTimeLength;
							//cut out events that start before or end after the playertimeframe
							if( cueOut > playerMin && cueIn < playerMax )
							{
								if( cueIn < playerMin )
								{
									cueIn = playerMin;
								}
								if( cueOut > playerMax )
								{
									cueOut = playerMax;
								}
								var presenterItemFactory = currentScene.PresenterContext.GlobalCacheManager.PresenterItemFactory;
								var newSegment = presenterItemFactory.CreateSegment( currentScene, cueIn, cueOut, segment.Name );
								newSegment.Color = segment.Color;
								newSegment.Description = segment.Description;
								// Keywords are deep-copied into the new segment. Its drawing is a
								// clone of the current scene's document.
								segment.KeywordList.DeepCopyTo( newSegment.KeywordList );

								if( currentScene.DrawingDocument != null )
								{
									newSegment.DrawingDocument = currentScene.DrawingDocument.Clone() as IDocument;
								}

								// Takes one extra lock reference for each segment that will get
								// images. Its last completing image job releases that reference
								// through HandleNotebookImportFinished.
								if( createThumbnail | createDrawingImage )
								{
									m_matchLocker.TryAcquireLock();
								}

								if( createThumbnail )
								{
									// Image requests must run on the dispatcher's thread. When the
									// import runs elsewhere, they are queued with BeginInvoke, so
									// the job is recorded later.
									if( ExtendedDispatcher.Dispatcher.CheckAccess() )
									{
										CreateThumbnailImageAsync(newSegment);
									}
									else
									{
										ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
										{
											CreateThumbnailImageAsync(newSegment);
										}));
									}
									
									// Counts requested images for the progress ratio. The counter
									// is incremented on this thread even when the request itself
									// is deferred.
									m_totalImageCount ++;
								}
								if( createDrawingImage )
								{

									if (ExtendedDispatcher.Dispatcher.CheckAccess())
									{
										CreateDrawingImageAsync(newSegment);
									}
									else
									{
										ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
										{
											CreateDrawingImageAsync(newSegment);
										}));
									}
									m_totalImageCount++;
								}

								SaveSegment( newSegment , true );

								newTotalList.Add( newSegment );

							}

						}
						sourceSceneCount++;
					}
				// The scene is updated only when at least one segment was imported.
				if( newTotalList.Count > 0 )
				{
					SaveScene(currentScene, newTotalList);
				}
				m_importedSegments = newTotalList;
				ownLockReleased = true;
				// ReleaseLock returns true when this was the last reference, which means no image
				// job is pending, so the locker is disposed.
				if( m_matchLocker.ReleaseLock() )
				{
					m_matchLocker.Dispose();
					m_matchLocker = null;
				}
				// With no segments or no images requested, the import finishes here. Otherwise
				// HandleNotebookImportFinished finishes it after the last image.
				if( newTotalList.Count == 0 || ( !createDrawingImage && !createThumbnail ) )
				{
					ImportNotebookProgress = 1.0;
					ImportNotebookState = ImportNotebookState.Finished;
					if( SegmentsCreated != null )
					{
						SegmentsCreated( this , new SegmentsCreatedEventArgs( newTotalList ) );
					}
				}
				return newTotalList;
				}
				catch
				{
					// On failure, the import's own reference is released. The state is set back to
					// Finished only if that was the last reference, and the exception is rethrown.
					if( !ownLockReleased && m_matchLocker != null && m_matchLocker.ReleaseLock() )
					{
						m_matchLocker.Dispose();
						m_matchLocker = null;
						ImportNotebookState = ImportNotebookState.Finished;
					}
					throw;
				}
			}
		}

		#endregion 

		#region Private Methods

		private void InitCommandBindings()
		{
			this.AddLocalCommandBinding(CreateEventCommand, new ExecutedRoutedEventHandler(CreateEventCommand_Execute), new CanExecuteRoutedEventHandler(CreateEventCommand_CanExecute));
		}

		private bool ShouldSaveSegment( IPresenterItemSegment segment )
		{
			// True when no pending file-image job refers to this segment instance. A segment with
			// two outstanding images is therefore saved only after both complete.
			return m_asynchFileImageClientJobs.Count( x => ( x.Segment == segment ) ) == 0;
		}

		private void SaveSegment( IPresenterItemSegment segment , bool created )
		{
			if (segment.DrawingDocument != null)
			{
				// Evaluates the drawing's data at the segment's cue-in before the segment is
				// persisted.
				EvaluateDataVisitor evaluator = new EvaluateDataVisitor(new DataTime(segment.CueIn), false);
				segment.DrawingDocument.Accept(evaluator);
			}
			// Web contexts never write to the database here.
			if( !segment.PresenterContext.IsWeb )
			{
				if( m_fastUpdateHintFactory == null )
				{
					segment.UpdateDB( PresenterItemPropertyEnum.DefaultUpdate );
				}
				else
				{
					if( created )
					{
						segment.UpdateDB( PresenterItemPropertyEnum.DefaultUpdate , m_fastUpdateHintFactory.CreateSegmentAddedHint( segment ) );
					}
					else
					{
						segment.UpdateDB( PresenterItemPropertyEnum.DefaultUpdate , m_fastUpdateHintFactory.CreateSegmentModifiedHint( segment ) );
					}
					// With a hint factory, two updates are made: the added or modified segment
					// hint, then a match-modified hint.
					segment.UpdateDB( PresenterItemPropertyEnum.DefaultUpdate , m_fastUpdateHintFactory.CreateMatchModifiedHint() );
				}
			}
		}

		private void SaveScene( IPresenterItemScene scene, List<IPresenterItemSegment> segments )
		{
			if( m_fastUpdateHintFactory == null )
			{
				scene.UpdateDB( PresenterItemPropertyEnum.DefaultUpdate );
			}
			else
			{
				// SaveScene uses only the match-modified hint, since the segments were already
				// saved one by one.
				scene.UpdateDB( PresenterItemPropertyEnum.DefaultUpdate, m_fastUpdateHintFactory.CreateMatchModifiedHint() );
			}
		}

		private void OnCreateFileImageCompleted( bool success , ICreateFileImageClientObject clientObject )
		{
			try
			{
				bool matchUnlocked = false;
				var createFileImageClientObject = clientObject as CreateFileImageClientObject;
				if( createFileImageClientObject != null )
				{
					// Success requires both the composer's flag and the output file to exist on
					// disk.
					if( success && File.Exists( createFileImageClientObject.ThumbnailDescriptor.DestPath.LocalPath ) )
					{
						if( createFileImageClientObject.Segment != null && createFileImageClientObject.ThumbnailDescriptor != null )
						{
							if( createFileImageClientObject.DestProperty == CreateImageDestPropertyEnum.Thumbnail )
							{
								// The job is removed before ShouldSaveSegment runs, so the last
								// job for a segment sees zero remaining.
								m_asynchFileImageClientJobs.Remove( createFileImageClientObject );
								m_createdImageCount ++;
								//if not removed before finishing (e.g. because match has been left)
								if( createFileImageClientObject.Segment.Parent != null )
								{
									createFileImageClientObject.Segment.SetThumbnail( createFileImageClientObject.ThumbnailDescriptor.DestPath );
								}
							}
							else if( createFileImageClientObject.DestProperty == CreateImageDestPropertyEnum.DrawingImage )
							{
								m_asynchFileImageClientJobs.Remove( createFileImageClientObject );
								m_createdImageCount ++;
								//if not removed before finishing (e.g. because match has been left)
								if( createFileImageClientObject.Segment.Parent != null )
								{
									createFileImageClientObject.Segment.SetDrawingImage( createFileImageClientObject.ThumbnailDescriptor.DestPath );
								}
							}

							if( ShouldSaveSegment( createFileImageClientObject.Segment ) )
							{
								SaveSegment( createFileImageClientObject.Segment , false );

								// Returns true when this completion released the last import
								// reference. SegmentsCreated then covers the UI update.
								matchUnlocked = HandleNotebookImportFinished();

								//this is not the last event - trigger segment updated UI
								if( !matchUnlocked && SegmentUpdated != null )
								{
									SegmentUpdated( this , new SegmentUpdatedEventArgs( createFileImageClientObject.Segment ) );
								}
							}
						}
					}
					else
					{
						
						// A failed or missing image is still counted as done and the segment is
						// saved without it, so the import can still reach Finished.
						m_asynchFileImageClientJobs.Remove( createFileImageClientObject );
						m_createdImageCount ++;
						if( createFileImageClientObject.Segment != null )
						{
							if( ShouldSaveSegment( createFileImageClientObject.Segment ) )
							{
								SaveSegment( createFileImageClientObject.Segment , false );

								matchUnlocked = HandleNotebookImportFinished();
								if( !matchUnlocked && SegmentUpdated != null )
								{
									SegmentUpdated( this , new SegmentUpdatedEventArgs( createFileImageClientObject.Segment ) );
								}
							}
						}
					}
					// Raised for each completion of a CreateFileImageClientObject, whether the
					// image succeeded or failed.
					if( SegmentImageCreationFinished != null )
					{
						SegmentImageCreationFinished( this ,
							new SegmentImageEventArgs( createFileImageClientObject.Segment ) );
					}
				}
			}
			catch( Exception exception )
			{
				// Exceptions are logged rather than rethrown, since this runs as the composer's
				// callback.
				SystemUIHandler.LogError( exception );
			}
		}

		private bool HandleNotebookImportFinished()
		{
			bool unlocked = false;
			// Outside an import the locker is null, so this does nothing and returns false.
			lock( m_matchLockerLock )
			{
				if( m_matchLocker != null )
				{
					// The last reference finishes the import, publishes the stored segments and
					// clears the list.
					if( m_matchLocker.ReleaseLock() )
					{
						unlocked = true;
						m_matchLocker.Dispose();
						m_matchLocker = null;
						ImportNotebookProgress = 1.0;
						ImportNotebookState = ImportNotebookState.Finished;
						if( SegmentsCreated != null )
						{
							SegmentsCreated( this, new SegmentsCreatedEventArgs( m_importedSegments ) );
							m_importedSegments = null;
						}
					}
					else
					{
						// For example, 3 created images out of 8 requested gives a progress of
						// 0.375.
						ImportNotebookProgress = (double)m_createdImageCount / (double)m_totalImageCount;
					}
				}
			}
			return unlocked;
		}

		private IPresenterItemSegment GetSegment( IPresenterItemSector sector)
		{
			// A storyboard sector is unwrapped to its presenter item. Any other sector is cast
			// directly, which gives null when it is not a segment.
			if (sector is IStoryboardSector)
				return (sector as IStoryboardSector).PresenterItem as IPresenterItemSegment;
			return (sector as IPresenterItemSegment);
		}

		#endregion
	}
}
