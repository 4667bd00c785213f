/*
 * Coordinates playing and recording a single audio comment on one annotatable item. The
 * constructor creates and owns an audio player, a player view model that wraps it, and a recorder
 * view model, and DisposeDerived releases them. Setting AnnotatableItem stops any activity and
 * preloads the item's first comment. The enabling properties keep play and record apart: play
 * needs at least one comment, record needs none. While either runs, a 100 ms timer pushes position
 * or duration updates; recorder state events end a recording, set LastError and raise
 * AudioRecordingFinished.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Library.Base;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    public class AudioAnnotationPlayerAndRecorderViewModel : DisposableViewModelBase, IAudioAnnotationPlayerAndRecorderViewModel
    {

        /// <summary>
        /// Created by the factory in the constructor and disposed in DisposeDerived, so this
        /// instance owns it; its state events drive the playback notifications.
        /// </summary>
        private IAudioPlayer m_audioPlayer;
        private IAudioPlayerViewModel m_audioPlayerViewModel;
        private IAudioAnnotationRecorderViewModel m_audioAnnotationRecorderViewModel;
        private IAnnotatableItem m_annotatableItem;
        private DispatcherTimer m_timer;
        private Exception m_lastError;
        /// <summary>
        /// Only reported through IsActive; the recorder gets the activation itself in Activate.
        /// </summary>
        private bool m_isActive = false;

        /// <summary>
        /// Per-instance number used only in the console trace lines.
        /// </summary>
        public int __AAID;
        private static int g_nextId;

        public AudioAnnotationPlayerAndRecorderViewModel(IVideoComponentFactory videoComponentFactory, ICaptureComponentFactory captureComponentFactory, ICompositionView compositionView)
        {
            // Takes the shared counter and then increments it, so the first instance gets 0, the
            // next 1, and so on.
            __AAID = g_nextId++;
            Console.WriteLine("################================== AudioAnnotationPlayerAndRecorderViewModel.ctr id=" + __AAID);

            // The player is built for the given composition view, then wrapped by
            // AudioPlayerViewModel, which handles preload, play, stop, position and duration.
            m_audioPlayer = videoComponentFactory.CreateAudioPlayer(compositionView);
            m_audioPlayer.AudioPlayerStateChanged += AudioPlayer_AudioPlayerStateChanged;
            m_audioPlayerViewModel = new AudioPlayerViewModel(m_audioPlayer);
            m_audioAnnotationRecorderViewModel = new AudioAnnotationRecorderViewModel(captureComponentFactory);
            m_audioAnnotationRecorderViewModel.RecorderStateChanged += AudioAnnotationRecorderViewModel_RecorderStateChanged;
        }

        protected override void DisposeDerived()
        {
            Console.WriteLine("################=================== AudioAnnotationPlayerAndRecorderViewModel.DISPOSEDERIVED id=" + __AAID);
            // The timer is stopped first so no tick can read the fields after they are nulled.
            StopTimer();
            if (m_audioPlayer != null)
            {
                // Unsubscribing before Dispose keeps the player from calling back into this object
                // while or after it is torn down.
                m_audioPlayer.AudioPlayerStateChanged -= AudioPlayer_AudioPlayerStateChanged;
                m_audioPlayer.Dispose();
                m_audioPlayer = null;
            }
            if (m_audioPlayerViewModel != null)
            {
                m_audioPlayerViewModel.Dispose();
                // After the fields are nulled, the guarded methods throw MediaComponentException
                // and the Is/Can properties report false or 0.
                m_audioPlayerViewModel = null;
            }
            if (m_audioAnnotationRecorderViewModel != null)
            {
                m_audioAnnotationRecorderViewModel.RecorderStateChanged -= AudioAnnotationRecorderViewModel_RecorderStateChanged;
                m_audioAnnotationRecorderViewModel.Dispose();
                m_audioAnnotationRecorderViewModel = null;
            }

            base.DisposeDerived();
        }

        public void Activate(bool activate)
        {
            // The flag is set before the null check, so it changes even when the method then
            // throws.
            if (activate)
                m_isActive = true;
            else
                m_isActive = false;

            if (m_audioAnnotationRecorderViewModel == null)
                throw new MediaComponentException("AudioAnnotationPlayerAndRecorderViewModel.Activate: m_audioAnnotationRecorderViewModel == null");

            m_audioAnnotationRecorderViewModel.Activate(activate);
        }


        public bool IsActive
        {
            get { return m_isActive; }
        }

        public IAnnotatableItem AnnotatableItem
        {
            get { return m_annotatableItem; }
            // The order matters: activity on the old item is stopped and its handler removed
            // before the new item is hooked, so no event from the old item reloads the player.
            set
            {
                if (m_audioPlayerViewModel == null)
                    throw new MediaComponentException("AudioAnnotationPlayerAndRecorderViewModel.AnnotatableItem.set: m_audioPlayerViewModel == null");

                if (this.IsPlaying)
                    StopPlay();

                // Only a recorder in the Started state is stopped here, because StopRecord throws
                // for any other state; a recorder in Recording is left as it is.
                if (this.IsRecording && this.CanStopRecord)
                    StopRecord();

                if (m_annotatableItem != null)
                {
                    m_annotatableItem.PropertyChanged -= AnnotatableItem_PropertyChanged;
                    // Passing null clears the player's current source, so the old item's audio is
                    // no longer loaded.
                    m_audioPlayerViewModel.Preload(null);
                }

                m_annotatableItem = value;

                if (m_annotatableItem != null)
                {
                    m_annotatableItem.PropertyChanged += AnnotatableItem_PropertyChanged;
                    // Loads the first audio comment of the new item, if there is one, so Play can
                    // start without a load step.
                    PreloadAudioPlayer();
                }

                // The Is/Can values are computed on each read, so every value that depends on the
                // item is announced again for bindings.
                RaisePropertyChanged("AnnotatableItem");
                RaisePropertyChanged("IsPlayingEnabled");
                RaisePropertyChanged("CanStartPlay");
                RaisePropertyChanged("CanStopPlay");
                RaisePropertyChanged("IsRecordingEnabled");
                RaisePropertyChanged("CanStartRecord");
                RaisePropertyChanged("CanStopRecord");
                RaisePropertyChanged("PlayingDuration");
                RaisePropertyChanged("IsPlaying");
                RaisePropertyChanged("CanDelete");
            }
        }

        // play methods

        public void StartPlay()
        {
            if (m_audioPlayerViewModel == null)
                throw new MediaComponentException("AudioAnnotationPlayerAndRecorderViewModel.StartPlay: m_audioPlayerViewModel == null");

            // A null AudioUrl means nothing is loaded, for example after Delete or a failed
            // preload, so a reload is tried before Play.
            if (m_audioPlayerViewModel.AudioUrl == null)
                PreloadAudioPlayer();

            m_audioPlayerViewModel.Play();
            // Starts the 100 ms refresh of PlayingPosition; StopPlay, the end of a recording, and
            // disposal stop it.
            StartTimer();
        }

        public void StopPlay()
        {
            if (m_audioPlayerViewModel == null)
                throw new MediaComponentException("AudioAnnotationPlayerAndRecorderViewModel.StopPlay: m_audioPlayerViewModel == null");

            m_audioPlayerViewModel.Stop();
            StopTimer();
        }

        public bool CanStartPlay
        {
            get { return IsPlayingEnabled && !this.IsPlaying; }
        }

        public bool CanStopPlay
        {
            get { return IsPlayingEnabled && this.IsPlaying; }
        }

        public bool IsPlayingEnabled
        {
            // True only for an item that has at least one audio comment and while nothing is
            // recording; IsRecordingEnabled needs an empty list, so the two never hold for the
            // same item at once.
            get { return m_annotatableItem != null && m_annotatableItem.AudioCommentList != null && m_annotatableItem.AudioCommentList.Count > 0 && !IsRecording; }
        }

        public bool IsPlaying
        {
            // Adds the IsPlayingEnabled check to the raw player state, so a player still in Play
            // reads as not playing once the item has no comments.
            get { return m_audioPlayerViewModel != null && IsPlayingEnabled && m_audioPlayerViewModel.PlayStopState == PlayStopState.Play; }
        }

        public long PlayingPosition
        {
            get { return m_audioPlayerViewModel != null ? m_audioPlayerViewModel.Position : 0; }
        }

        public long PlayingDuration
        {
            get { return m_audioPlayerViewModel != null ? m_audioPlayerViewModel.Duration : 0; }
        }

        // record methods

        public void StartRecord()
        {
            // State is checked before the try block, so a missing recorder or a non-Idle state
            // throws to the caller instead of being reported through LastError.
            if (m_audioAnnotationRecorderViewModel == null)
                throw new MediaComponentException("AudioAnnotationPlayerAndRecorderViewModel.StartRecord: m_audioAnnotationRecorderViewModel == null");
            if (m_audioAnnotationRecorderViewModel.RecorderState != RecorderState.Idle)
                throw new MediaComponentException("AudioAnnotationPlayerAndRecorderViewModel.StartRecord: m_audioAnnotationRecorderViewModel.RecorderState=" + m_audioAnnotationRecorderViewModel.RecorderState);

            // Clears any existing comments first, so calling this directly replaces the item's
            // earlier recording.
            Delete();

            try
            {
                m_audioAnnotationRecorderViewModel.StartRecord(m_annotatableItem);
                StartTimer();
            }
            catch (Exception ex)
            {
                // On a failed start the timer is stopped and the error is kept in LastError;
                // AudioRecordingFinished is raised so listeners see the end of a recording that
                // never began.
                StopTimer();
                LastError = ex;
                if (AudioRecordingFinished != null)
                    AudioRecordingFinished(this, m_annotatableItem);
            }
        }

        public void StopRecord()
        {
            if (m_audioAnnotationRecorderViewModel == null)
                throw new MediaComponentException("AudioAnnotationPlayerAndRecorderViewModel.StopRecord: m_audioAnnotationRecorderViewModel == null");
            // Only a Started recorder can be stopped; the timer is stopped later, when the
            // recorder reports its state change.
            if (m_audioAnnotationRecorderViewModel.RecorderState != RecorderState.Started)
                throw new MediaComponentException("AudioAnnotationPlayerAndRecorderViewModel.StopRecord: m_audioAnnotationRecorderViewModel.RecorderState=" + m_audioAnnotationRecorderViewModel.RecorderState);

            m_audioAnnotationRecorderViewModel.StopRecord();
        }

        public bool CanStartRecord
        {
            get
            {
                // Needs an item with no comments, no playback and an Idle recorder.
                return m_audioAnnotationRecorderViewModel != null && IsRecordingEnabled && m_audioAnnotationRecorderViewModel.RecorderState == RecorderState.Idle;
            }
        }

        public bool CanStopRecord
        {
            get
            {
                // Started is the only state StopRecord accepts, so this matches its precondition.
                return m_audioAnnotationRecorderViewModel != null && IsRecordingEnabled && m_audioAnnotationRecorderViewModel.RecorderState == RecorderState.Started;
            }
        }

        public bool IsRecordingEnabled
        {
            get
            {
                return m_audioAnnotationRecorderViewModel != null
                    && m_annotatableItem != null
                    && (m_annotatableItem.AudioCommentList == null || m_annotatableItem.AudioCommentList.Count == 0)
                    && !IsPlaying;
            }
        }

        public bool IsRecording
        {
            // Started and Recording both count, so the time between requesting a recording and its
            // capture already blocks playback and delete.
            get { return m_audioAnnotationRecorderViewModel != null && (m_audioAnnotationRecorderViewModel.RecorderState == RecorderState.Recording || m_audioAnnotationRecorderViewModel.RecorderState == RecorderState.Started); }
        }

        public long RecordedDuration
        {
            get { return m_audioAnnotationRecorderViewModel != null ? m_audioAnnotationRecorderViewModel.RecordedDuration : 0; }
        }

        public bool CanDelete
        {
            get
            {
                return m_audioPlayerViewModel != null
                    && m_audioAnnotationRecorderViewModel != null
                    && m_annotatableItem != null && m_annotatableItem.AudioCommentList != null && m_annotatableItem.AudioCommentList.Count > 0
                    && !IsRecording;
            }
        }

        public void Delete()
        {
            // Both view models must exist; a null item or a null comment list is a quiet no-op
            // instead.
            if (m_audioPlayerViewModel == null)
                throw new MediaComponentException("AudioAnnotationPlayerAndRecorderViewModel.Delete: m_audioPlayerViewModel == null");
            if (m_audioAnnotationRecorderViewModel == null)
                throw new MediaComponentException("AudioAnnotationPlayerAndRecorderViewModel.Delete: m_audioAnnotationRecorderViewModel == null");

            if (m_annotatableItem == null || m_annotatableItem.AudioCommentList == null)
                return;

            if (IsPlaying) StopPlay();

            // The player's source is cleared before the comments are removed, so the player no
            // longer holds the audio being deleted.
            m_audioPlayerViewModel.Preload(null);
            // Walks backwards so each removal shifts no entry that is still to be visited; with
            // three comments it removes index 2, then 1, then 0.
            for (int i = m_annotatableItem.AudioCommentList.Count - 1; i >= 0; i--)
            {
                AudioComment audioComment = m_annotatableItem.AudioCommentList[i];
                m_annotatableItem.RemoveAudioComment(audioComment, true);
            }
            RaisePropertyChanged("CanDelete");
            RaisePropertyChanged("IsPlayingEnabled");
            RaisePropertyChanged("IsRecordingEnabled");
            RaisePropertyChanged("CanStartPlay");
            RaisePropertyChanged("CanStopPlay");
        }

        public Exception LastError
        {
            get { return m_lastError; }
            private set { m_lastError = value; }
        }
        public event AudioRecordingFinishedHandler AudioRecordingFinished;

        // timer methods
        private void StartTimer()
        {
            // The timer is created only when none exists, so a second call while one runs leaves
            // the single 100 ms timer as it is.
            if (m_timer == null)
            {
                m_timer = new DispatcherTimer();
                m_timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                m_timer.Tick += m_timer_Tick;
                m_timer.Start();
            }
        }

        private void StopTimer()
        {
            if (m_timer != null)
            {
                m_timer.Stop();
                // The timer is discarded instead of reused, and the next StartTimer builds a fresh
                // one.
                m_timer = null;
            }
        }
        private void m_timer_Tick(object sender, EventArgs e)
        {
            // Ignores a tick that arrives after StopTimer has cleared the field.
            if (m_timer == null)
                return;

            // Playing takes precedence; at 100 ms this sends about ten updates a second of the
            // value that is changing.
            if (IsPlaying)
                RaisePropertyChanged("PlayingPosition");
            else if (IsRecording)
                RaisePropertyChanged("RecordedDuration");
        }

        // other methods
        private void PreloadAudioPlayer()
        {
            // Only the first comment in the list is loaded; a relative URI is resolved through the
            // item's MediaManager when there is one, otherwise it is passed on unchanged.
            if (m_annotatableItem != null && m_annotatableItem.AudioCommentList != null && m_annotatableItem.AudioCommentList.Count > 0)
            {
                try
                {
                    Uri uri = m_annotatableItem.AudioCommentList[0].AudioURL;
                    if (!uri.IsAbsoluteUri && m_annotatableItem.PresenterContext != null && m_annotatableItem.PresenterContext.MediaManager != null)
                        uri = m_annotatableItem.PresenterContext.MediaManager.GetAbsoluteUri(uri);
                    m_audioPlayerViewModel.Preload(uri);
                }
                catch (Exception)
                {
                    // cannot test if source exists
                }
            }
        }

        /// <summary>
        /// A player state change alters every value that depends on IsPlaying, including the
        /// recording gates that need playback to be stopped.
        /// </summary>
        void AudioPlayer_AudioPlayerStateChanged(object sender, AudioEventArgs audioEventArgs)
        {
            RaisePropertyChanged("PlayingPosition");
            RaisePropertyChanged("IsPlaying");

            RaisePropertyChanged("CanStartPlay");
            RaisePropertyChanged("CanStopPlay");
            RaisePropertyChanged("IsRecordingEnabled");
            RaisePropertyChanged("CanStartRecord");
            RaisePropertyChanged("CanStopRecord");
        }

        void AnnotatableItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reloads the player whenever the item reports a change to its comment list, for
            // example when a new recording is added.
            if (BindableObject.IsProperty(sender, e, "AudioCommentList"))
                PreloadAudioPlayer();
        }

        private void AudioAnnotationRecorderViewModel_RecorderStateChanged(IAnnotatableItem annotatableItem, RecorderState oldState, RecorderState newState, Exception error)
        {
            // A recording ends when it leaves Recording, or leaves Started without reaching
            // Recording: Started to Recording does not count, while Recording to Idle and Started
            // to Idle both do.
            if ((oldState == RecorderState.Recording && newState != RecorderState.Recording)
                || (oldState == RecorderState.Started && newState != RecorderState.Recording))
            {
                StopTimer();

                var mediaRecorderException = error as MediaRecorderException;

                // No error, or one of these three recorder error types, counts as a finished
                // recording, so the new audio is loaded and LastError is cleared.
                if (error == null
                    || (mediaRecorderException != null
                        && (mediaRecorderException.ErrorType == MediaRecorderErrorType.UnverifiableAudioState
                            || mediaRecorderException.ErrorType == MediaRecorderErrorType.RecordingDurationTooShort
                            || mediaRecorderException.ErrorType == MediaRecorderErrorType.RecordingProcessOverClientRequest)))
                {
                    // preload new recorded audio
                    if (annotatableItem == m_annotatableItem && m_annotatableItem.AudioCommentList != null && m_annotatableItem.AudioCommentList.Count > 0)
                    {
                        try
                        {
                            Uri uri = m_annotatableItem.AudioCommentList[0].AudioURL;
                            if (!uri.IsAbsoluteUri && m_annotatableItem.PresenterContext != null && m_annotatableItem.PresenterContext.MediaManager != null)
                                uri = m_annotatableItem.PresenterContext.MediaManager.GetAbsoluteUri(uri);
                            m_audioPlayerViewModel.Preload(uri);
                        }
                        catch (Exception)
                        {
                            // cannot test if source exists
                        }
                    }

                    LastError = null;
                }
                else if (mediaRecorderException != null
                    && mediaRecorderException.ErrorType == MediaRecorderErrorType.DestinationCanNotBeCreated)
                {
                    LastError = mediaRecorderException;
                }
                else
                {
                    LastError = error;
                }
                // Raised with the item named in the event, which may differ from the current
                // AnnotatableItem.
                if (AudioRecordingFinished != null)
                    AudioRecordingFinished(this, annotatableItem);
            }

            // These notifications go out on every recorder state change, including ones that do
            // not end a recording.
            RaisePropertyChanged("IsPlayingEnabled");
            RaisePropertyChanged("CanStartPlay");
            RaisePropertyChanged("CanStopPlay");
            RaisePropertyChanged("IsRecordingEnabled");
            RaisePropertyChanged("CanStartRecord");
            RaisePropertyChanged("CanStopRecord");
            RaisePropertyChanged("PlayingPosition");
            RaisePropertyChanged("IsPlaying");
            RaisePropertyChanged("PlayingDuration");
            RaisePropertyChanged("IsRecording");
            RaisePropertyChanged("RecordedDuration");
            RaisePropertyChanged("CanDelete");
        }
    }
}
