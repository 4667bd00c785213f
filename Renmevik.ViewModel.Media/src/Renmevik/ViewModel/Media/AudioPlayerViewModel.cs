using System;
using Renmevik.Component.Media;

namespace Renmevik.ViewModel.Media
{
    /// <summary>
    /// Plays one sound file at a time: the one preloaded last.
    /// </summary>
    public interface IAudioPlayerViewModel : IDisposable
    {
        Uri AudioUrl { get; }

        PlayStopState PlayStopState { get; }

        long Position { get; }

        long Duration { get; }

        void Preload(Uri audioUrl);

        void Play();

        void Stop();
    }

    public class AudioPlayerViewModel : DisposableViewModelBase, IAudioPlayerViewModel
    {
        private IAudioPlayer m_audioPlayer;
        private Uri m_audioUrl;
        private PlayStopState m_playStopState = PlayStopState.Stop;

        public AudioPlayerViewModel(IAudioPlayer audioPlayer)
        {
            m_audioPlayer = audioPlayer;
            m_audioPlayer.MediaEnded += AudioPlayer_MediaEnded;
        }

        protected override void DisposeDerived()
        {
            if (m_audioPlayer != null)
            {
                m_audioPlayer.MediaEnded -= AudioPlayer_MediaEnded;
                m_audioPlayer = null;
            }
        }

        public Uri AudioUrl
        {
            get { return m_audioUrl; }
        }

        public PlayStopState PlayStopState
        {
            get { return m_playStopState; }
        }

        public long Position
        {
            get { return m_audioPlayer.Position; }
        }

        public long Duration
        {
            get { return m_audioPlayer.Duration; }
        }

        /// <summary>
        /// Stops what plays and readies another file (none for null).
        /// </summary>
        public void Preload(Uri audioUrl)
        {
            Stop();
            m_audioUrl = audioUrl;
            if (audioUrl != null)
            {
                m_audioPlayer.Preload(audioUrl);
            }
            RaisePropertyChanged("AudioUrl");
        }

        public void Play()
        {
            if (m_audioUrl == null)
            {
                return;
            }
            m_audioPlayer.Play(m_audioUrl);
            SetPlayStopState(PlayStopState.Play);
        }

        public void Stop()
        {
            if (m_playStopState == PlayStopState.Play)
            {
                m_audioPlayer.Stop();
                SetPlayStopState(PlayStopState.Stop);
            }
        }

        private void AudioPlayer_MediaEnded(object sender, AudioEventArgs e)
        {
            SetPlayStopState(PlayStopState.Stop);
        }

        private void SetPlayStopState(PlayStopState playStopState)
        {
            m_playStopState = playStopState;
            RaisePropertyChanged("PlayStopState");
        }
    }
}
