using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Library.Base;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Media;
using Renmevik.Windows.Input;
using System;
using System.Windows.Input;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Interfaces exposed by a trimmer (used by views)
    /// </summary>
    public interface IVideoTrimmerViewModel : IMainViewModel
    {
        /// <summary>
        /// Triggers the cancel command implementation on the VideoTrimmer 
        /// </summary>
        ICommand CancelCommand { get; }

        /// <summary>
        /// Triggers the start command implementation on the VideoTrimmer 
        /// </summary>
        ICommand StartCommand { get; }

        /// <summary>
        /// native timestamp of cue-in. Set to modify. Cannot be modified when playback is running
        /// </summary>
        long CueIn { get; set; }

        /// <summary>
        /// native timestamp of cue-out. Set to modify. Cannot be modified when playback is running
        /// </summary>
        long CueOut { get; set; }

        /// <summary>
        /// indicates if the start operation is allowed or not
        /// </summary>
        bool CanStart { get; }

        /// <summary>
        /// indicates if the cancel operation is allowed or not
        /// </summary>
        bool CanCancel { get; }

        /// <summary>
        /// cancel trimming
        /// </summary>
        void Cancel();

        /// <summary>
        /// start trimming
        /// </summary>
        void Start();

        /// <summary>
        /// toggle preview play and pause
        /// </summary>
        void TogglePlayPause();

        /// <summary>
        /// viewmodel of the video player within the trimmer
        /// </summary>
        IVideoPlayerViewModel VideoPlayerViewModel { get; }

        /// <summary>
        /// progress of conversion as a ratio 0..1
        /// </summary>
        float ConversionProgress { get; }

        /// <summary>
        /// last error that occurred
        /// </summary>
        Exception LastError { get; }

        /// <summary>
        /// event raised when finished 
        /// </summary>
        event EventHandler<DCPReference> Finished;

        /// <summary>
        /// event raised when is Canceled
        /// </summary>
        event EventHandler Canceled;

        /// <summary>
        /// event raised when conversion failed
        /// </summary>
        event EventHandler Failed;

        /// <summary>
        /// Enables/Disables the trimmer viewmodel. 
        /// VideopPlayer will be used to preview the result
        /// </summary>
        /// <param name="activate"></param>
        void Activate(bool activate);

        /// <summary>
        /// indicates if the trimmer is active
        /// </summary>
        bool IsActive { get; }
    }

    /// <summary>
    /// Basic Viewmodel of a VideoTrimmer.
    ///     Uses a player to preview the composition of the source asset
    ///     Subclasses, will do extra before/after work related to composition or playback
    /// Attention: this viewmodel speaks only with the presenter model. It does not even know that it is being used within a tagger session
    /// </summary>
    public abstract class VideoTrimmerViewModel : DisposableViewModelBase, IVideoTrimmerViewModel
    {
        /// <summary>
        /// viewmodel used to playback the source asset
        /// </summary>
        IMatchPlayerViewModel m_matchPlayerViewModel;

        /// <summary>
        /// match created as for the playback of the source asset
        /// </summary>
        IPresenterItemMatch m_previewMatch;

        /// <summary>
        /// cancel command
        /// </summary>
        ICommand m_cancelCommand;

        /// <summary>
        /// execute command
        /// </summary>
        ICommand m_executeCommand;

        /// <summary>
        /// component factory
        /// </summary>
        protected IVideoComponentFactory m_videoComponentFactory;

        /// <summary>
        /// presenter context
        /// </summary>
        protected IPresenterContext m_presenterContext;

        /// <summary>
        /// a video converter for making the actual "trimming"
        /// </summary>
        IVideoConverter m_trimmer;

        /// <summary>
        /// progress of trimming
        /// </summary>
        float m_conversionProgress;

        /// <summary>
        /// indicates if the trimmer is active
        /// </summary>
        bool m_isActive;

        /// <summary>
        /// cue-in in native coordinates last set by the user
        /// </summary>
        protected long m_cueIn;

        /// <summary>
        /// cue-out in native coordinates last set by the user
        /// </summary>
        protected long m_cueOut;

        /// <summary>
        /// last eror that was encountered
        /// </summary>      
        Exception m_lastError;

        /// <summary>
        /// URL of the source asset that we need the convert
        /// </summary>
        protected abstract string AssetURL { get; }

        /// <summary>
        /// ctor
        /// </summary>
        protected VideoTrimmerViewModel(IVideoComponentFactory videoComponentFactory, ICompositionView compositionView, IPresenterContext presenterContext, IPlaybackSettings playbackSettings)
        {
            m_videoComponentFactory = videoComponentFactory;
            m_presenterContext = presenterContext;
            m_matchPlayerViewModel = new MatchPlayerViewModel(videoComponentFactory, compositionView, playbackSettings);
            m_trimmer = videoComponentFactory.CreateVideoConverter();
            m_trimmer.StateChanged += Trimmer_StateChanged;
            m_trimmer.ProgressChanged += Trimmer_ProgressChanged;

            RegisterMatchPlayerErrorHandler();

            InitCommandBindings();
        }

        #region Cancel Command

        /// <summary>
        /// bindable cancel command
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (m_cancelCommand == null)
                {
                    m_cancelCommand = new Renmevik.Windows.Input.RoutedCommand("CancelCommand", typeof(VideoTrimmerViewModel));
                }
                return m_cancelCommand;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            Cancel();
            e.Handled = true;
        }

        #endregion
        #region CanExecute Command

        private void Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCancel;
        }

        #endregion
        #region Execute Command
        /// <summary>
        /// bindable execute command
        /// </summary>
        public ICommand StartCommand
        {
            get
            {
                if (m_executeCommand == null)
                {
                    m_executeCommand = new Renmevik.Windows.Input.RoutedCommand("ExecuteCommand", typeof(VideoTrimmerViewModel));

                }
                return m_executeCommand;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Start_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            Start();
            e.Handled = true;
        }

        #endregion
        #region CanExecute Command

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Start_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanStart;
        }

        #endregion

        /// <summary>
        /// add command bindings
        /// </summary>
        private void InitCommandBindings()
        {
            AddLocalCommandBinding(CancelCommand, Cancel_Execute, Cancel_CanExecute);
            AddLocalCommandBinding(StartCommand, Start_Execute, Start_CanExecute);
        }

        /// <summary>
        /// DISPOSE
        /// </summary>
        protected override void DisposeDerived()
        {
            UnregisterMatchPlayerErrorHandler();

            if (m_trimmer != null)
            {
                m_trimmer.StateChanged -= Trimmer_StateChanged;
                m_trimmer.ProgressChanged -= Trimmer_ProgressChanged;
                m_trimmer.Dispose();
                m_trimmer = null;
            }
            if (m_matchPlayerViewModel != null)
            {
                m_matchPlayerViewModel.Dispose();
                m_matchPlayerViewModel = null;
            }
            if (m_previewMatch != null)
            {
                if (m_isActive)
                {
                    m_previewMatch.DeleteMatch();
                }
                m_previewMatch = null;
            }
            if (m_matchPlayerViewModel != null)
            {
                m_matchPlayerViewModel.Dispose();
                m_matchPlayerViewModel = null;
            }
            if (m_videoComponentFactory != null)
            {
                m_videoComponentFactory = null;
            }
            if (m_presenterContext != null)
            {
                m_presenterContext = null;
            }
        }

        #region Trimming properties

        /// <summary>
        /// set trim, cue-in
        /// </summary>
        public long CueIn
        {
            get { return m_cueIn; }
            set
            {
                if (m_matchPlayerViewModel.IsPlaying)
                    m_matchPlayerViewModel.Pause();

                long cueIn = long.MinValue;
                long cueOut = long.MaxValue;
                m_matchPlayerViewModel.GetPlayRange(m_matchPlayerViewModel.CurrentSection, out cueIn, out cueOut);
                m_matchPlayerViewModel.SetPlayRange(m_matchPlayerViewModel.CurrentSection, value, cueOut);
                m_matchPlayerViewModel.GetPlayRange(m_matchPlayerViewModel.CurrentSection, out cueIn, out cueOut);

                m_cueIn = cueIn;

                m_matchPlayerViewModel.SetVideoPosition(cueIn, SetPositionPlayMode.NoChange, PositioningMode.Relative);
            }
        }

        /// <summary>
        /// set trim, cue-out
        /// </summary>
        public long CueOut
        {
            get { return m_cueOut; }
            set
            {
                if (m_matchPlayerViewModel.IsPlaying)
                    m_matchPlayerViewModel.Pause();

                long cueIn = long.MinValue;
                long cueOut = long.MaxValue;
                m_matchPlayerViewModel.GetPlayRange(m_matchPlayerViewModel.CurrentSection, out cueIn, out cueOut);
                m_matchPlayerViewModel.SetPlayRange(m_matchPlayerViewModel.CurrentSection, cueIn, value);
                m_matchPlayerViewModel.GetPlayRange(m_matchPlayerViewModel.CurrentSection, out cueIn, out cueOut);

                m_cueOut = cueOut;

                m_matchPlayerViewModel.SetVideoPosition(cueOut, SetPositionPlayMode.NoChange, PositioningMode.Relative);
            }
        }
        #endregion

        #region Flags

        /// <summary>
        /// indicates if the operation can start
        /// </summary>
        public bool CanStart
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// indicates if the operation can be cancelled
        /// </summary>
        public bool CanCancel
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Executable actions

        /// <summary>
        /// abort tirmming if run
        /// </summary>
        public void Cancel()
        {
            if (m_trimmer.State == MediaConverterState.Running)
            {
                m_trimmer.Cancel();
            }
            else if (m_trimmer.State == MediaConverterState.Idle)
            {
                RaiseCancelEvent();
            }
        }

        /// <summary>
        /// start trimming
        /// save( start processing )
        /// </summary>
        public virtual void Start()
        {
            // pause playback if running
            if (m_matchPlayerViewModel != null && m_matchPlayerViewModel.IsPlaying)
            {
                m_matchPlayerViewModel.Pause();
            }

            // create a conversion document
            IConversionDocument conversionDocument = CreateConversionDocument();

            // starts the trimming
            m_trimmer.Start(conversionDocument);
        }

        /// <summary>
        /// called when overall progress changed
        /// </summary>
        /// <param name="converter">converter that throws the event</param>
        void Trimmer_ProgressChanged(IMediaConverter converter
            )
        {
            // dispatcher work
            ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
            {
                System.Console.WriteLine("Progress=" + converter.Progress.Ratio.ToString());
                ConversionProgress = (float)converter.Progress.Ratio;
            }));
        }

        /// <summary>
        /// called when trimming tate changed
        /// </summary>
        /// <param name="converter">converter that throws the event</param>
        /// <param name="conversionDocument"></param>
        /// <param name="oldState"></param>
        /// <param name="newState"></param>
        void Trimmer_StateChanged(IMediaConverter converter, IConversionDocument conversionDocument, MediaConverterState oldState, MediaConverterState newState)
        {
            // dispatcher work
            ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() =>
            {
                System.Console.WriteLine("OldState=" + oldState.ToString());
                System.Console.WriteLine("NewState=" + newState.ToString());
                // if the state moved to completed, we fire the event that the scene is now ready to be used
                if (newState == MediaConverterState.Completed)
                {
                    OnFinish(conversionDocument);
                }
                else if (newState == MediaConverterState.Cancelled)
                {
                    OnCancel();
                }
                else if (newState == MediaConverterState.Failed)
                {
                    OnFail();
                }
            }));
        }

        /// <summary>
        /// toggle preview play and pause, rewinding to cue-in when outside the range
        /// </summary>
        public void TogglePlayPause()
        {
            long position = this.m_matchPlayerViewModel.VideoPosition;
            if (!this.m_matchPlayerViewModel.IsPlaying)
            {
                long min = long.MinValue;
                long max = long.MaxValue;
                m_matchPlayerViewModel.GetPlayRange(m_matchPlayerViewModel.CurrentSection, out min, out max);

                long delta = TimeConversion.SecondsToReferenceTime(0.2); //5 frames
                if (position < min)
                {
                    m_matchPlayerViewModel.SetVideoPosition(min, SetPositionPlayMode.NoChange);
                }
                else if (position >= max - delta)
                {
                    m_matchPlayerViewModel.SetVideoPosition(min, SetPositionPlayMode.NoChange);
                }
            }
            this.m_matchPlayerViewModel.TogglePlayPause();
        }

        /// <summary>
        /// enable/disable trimmer
        /// </summary>
        public void Activate(bool activate)
        {
            if (activate)
            {
                m_previewMatch = CreateMatchForPreview(AssetURL, "Preview");
                if (m_previewMatch != null)
                {
                    LoadPreview();
                }
                m_isActive = true;
            }
            else
            {
                if (m_previewMatch != null)
                {
                    ClosePreview();
                }
                m_isActive = false;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// viewmodel of the playback
        /// </summary>
        public IVideoPlayerViewModel VideoPlayerViewModel
        {
            get
            {
                return m_matchPlayerViewModel;
            }
        }

        /// <summary>
        /// progress conversion
        /// </summary>
        public float ConversionProgress
        {
            get { return m_conversionProgress; }
            set
            {
                m_conversionProgress = value;
                RaisePropertyChanged(nameof(ConversionProgress));
            }
        }

        /// <summary>
        /// last error that occurred
        /// </summary>
        public virtual Exception LastError
        {
            get { return m_lastError; }
            protected set
            {
                m_lastError = value;
                RaisePropertyChanged(nameof(LastError));
            }
        }

        public bool IsActive
        {
            get
            {
                return m_isActive;
            }
        }

        #endregion

        #region Finish, cancel, fail

        /// <summary>
        /// called when video was fully trimmed/imported
        /// </summary>
        protected abstract void OnFinish(IConversionDocument conversionDocument);

        protected abstract IConversionDocument CreateConversionDocument();

        /// <summary>
        /// called when importing was cancelled
        /// </summary>
        protected virtual void OnCancel()
        {
            RaiseCancelEvent();
        }

        /// <summary>
        /// raises cancel event
        /// </summary>
        protected virtual void RaiseCancelEvent()
        {
            // fire the event that the scene was cancelled
            if (Canceled != null)
            {
                Canceled(this, new EventArgs());
            }
        }

        /// <summary>
        /// called when importing failed
        /// </summary>
        protected virtual void OnFail()
        {
            RaiseFailEvent();
        }

        /// <summary>
        /// raises fail event
        /// </summary>
        protected virtual void RaiseFailEvent()
        {
            // fire the event that the scene failed
            if (Failed != null)
            {
                Failed(this, new EventArgs());
            }
        }

        /// <summary>
        /// raises finish event
        /// </summary>
        protected virtual void RaiseFinishEvent(DCPReference reference)
        {
            if (Finished != null)
            {
                Finished(this, reference);
            }
        }

        /// <summary>
        /// event raised when the trimming has ended
        /// </summary>
        public event EventHandler<DCPReference> Finished;

        /// <summary>
        /// event raised when the trimming session has been aborted
        /// </summary>
        public event EventHandler Canceled;

        /// <summary>
        /// event raised when the importing has failed
        /// </summary>
        public event EventHandler Failed;

        #endregion

        #region Preview

        /// <summary>
        /// create a temporary match in presenter used for the preview
        /// </summary>
        IPresenterItemMatch CreateMatchForPreview(string url, string name)
        {
            try
            {
                // create the match
                IPresenterItemMatch newMatch = (IPresenterItemMatch)m_presenterContext.GlobalCacheManager.PresenterItemFactory.CreateTempMatch(true);

                // set the name
                newMatch.Name = name;

                // add the scene
                if (!TaggerViewModelBase.StaticAddScene(newMatch, url, m_videoComponentFactory))
                {
                    // failed error
                    LastError = new MediaFailedException(MediaFailedErrorType.InvalidFileType);
                    // cleanup
                    newMatch.DeleteMatch();
                    return null;
                }
                return newMatch;
            }
            catch (Exception ex)
            {
                if (SystemUIHandler != null)
                {
                    SystemUIHandler.ReportException(new Exception("Cannot create match", ex));
                }
            }
            return null;
        }

        /// <summary>
        /// load preview
        /// </summary>
        protected void LoadPreview()
        {
            // connect the video player
            m_matchPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayer.Connect();
            try
            {
                // set the document
                if (m_previewMatch.SceneList.Count > 0)
                {
                    IPresenterItemScene scene = m_previewMatch.SceneList[0];

                    IDocument sceneDocument = scene.DrawingDocument;
                    Math.Rect2 sceneRect = new Math.Rect2(false);

                    // try to obtain the scenes viewbox
                    if (sceneDocument != null)
                    {
                        sceneRect = sceneDocument.ViewBox;
                    }

                    // if is not valid then we have to compute it
                    if (!sceneRect.IsValid)
                    {
                        sceneRect = Renmevik.Model.Session.ViewBoxHelper.ComputeViewBoxFromMediaProperties(scene.MediaProperties);

                        // update the viewbox if needed
                        if (sceneDocument != null)
                        {
                            sceneDocument.ViewBox = sceneRect;
                        }
                    }
                    // set the vieport
                    m_matchPlayerViewModel.ViewBoxManager.OriginalViewBox = sceneRect;
                    m_cueIn = 0;
                    m_cueOut = scene.MediaProperties.Duration;
                }
                m_matchPlayerViewModel.OpenDocument(m_previewMatch, m_previewMatch.ContentReference, PlayModeEnum.Idle);
            }
            catch (Exception ex)
            {
                if (SystemUIHandler != null)
                {
                    SystemUIHandler.ReportException(new Exception("Cannot open match", ex));
                }
            }
        }

        /// <summary>
        /// close preview and cleanup
        /// </summary>
        protected void ClosePreview()
        {
            // disconnect 
            m_matchPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayer.Disconnect();

            if (m_matchPlayerViewModel != null)
            {
                m_matchPlayerViewModel.CloseDocument();
            }

            try
            {
                m_previewMatch.DeleteMatch();
            }
            catch (Exception ex)
            {
                LastError = ex;
            }
        }

        /// <summary>
        /// register with match player
        /// </summary>
        void RegisterMatchPlayerErrorHandler()
        {
            // register a handler of video playback errors
            m_matchPlayerViewModel.ErrorOccurred += MatchPlayerViewModel_ErrorOccurred;

            // hook cue-out event
            m_matchPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayerEvents.SectionCueOutReached += VideoPlayerEvents_SectionCueOutReached;
        }

        /// <summary>
        /// unregister from match player
        /// </summary>
        void UnregisterMatchPlayerErrorHandler()
        {
            // unregister the video player error handler
            m_matchPlayerViewModel.ErrorOccurred -= MatchPlayerViewModel_ErrorOccurred;

            // unhook cue-out event
            m_matchPlayerViewModel.VideoPlayerInterfaceProvider.VideoPlayerEvents.SectionCueOutReached -= VideoPlayerEvents_SectionCueOutReached;
        }

        /// <summary>
        /// called when error occurred playing back a video
        /// </summary>
        void MatchPlayerViewModel_ErrorOccurred(object sender, VideoExceptionEventArgs e)
        {
            MediaFailedException exception = e.ErrorException as MediaFailedException;
            LastError = exception ?? e.ErrorException;
        }

        /// <summary>
        /// on cue-out event, stop playback
        /// </summary>
        void VideoPlayerEvents_SectionCueOutReached(object sender, VideoEventArgs e)
        {
            if (m_matchPlayerViewModel.IsPlaying)
            {
                m_matchPlayerViewModel.Stop();
            }
        }
        #endregion
    }
}
