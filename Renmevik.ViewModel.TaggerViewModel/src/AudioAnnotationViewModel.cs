/*
 * Ties a node to a player it does not own: a change to the node's AudioUrl plays that URL, and
 * every player state change sets the node to Stopped. The subscriptions are made in the
 * constructor and removed in DisposeDerived without disposing the player.
 */
using System.ComponentModel;
using Renmevik.Component.Media;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    public class AudioAnnotationViewModel : DisposableViewModelBase, IAudioAnnotationViewModel
    {
        private IAudioPlayer m_audioPlayer;
        private IAudioAnnotationNode m_audioAnnotationNode;

        public AudioAnnotationViewModel(IAudioPlayer audioPlayer, IAnnotatableItem annotatableItem, IAudioAnnotationNode audioAnnotationNode)
        {
            m_audioPlayer = audioPlayer;
            m_audioPlayer.AudioPlayerStateChanged += AudioPlayer_AudioPlayerStateChanged;
            m_audioAnnotationNode = audioAnnotationNode;
            m_audioAnnotationNode.PropertyChanged += AudioAnnotationNode_PropertyChanged;
        }

        protected override void DisposeDerived()
        {
            if (m_audioPlayer != null)
            {
                m_audioPlayer.AudioPlayerStateChanged -= AudioPlayer_AudioPlayerStateChanged;
                m_audioPlayer = null;
            }
            if (m_audioAnnotationNode != null)
            {
                m_audioAnnotationNode.PropertyChanged -= AudioAnnotationNode_PropertyChanged;
                m_audioAnnotationNode = null;
            }

            base.DisposeDerived();
        }

        public IAudioAnnotationNode AudioAnnotationNode
        {
            get { return m_audioAnnotationNode; }
        }

        private void AudioAnnotationNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name must match exactly, so a notification with a null or empty property name
            // starts no playback.
            if (e.PropertyName == "AudioUrl")
            {
                m_audioPlayer.Play(m_audioAnnotationNode.AudioUrl);
            }
        }

        private void AudioPlayer_AudioPlayerStateChanged(object sender, AudioEventArgs audioEventArgs)
        {
            // Runs for every player state event, whatever the arguments carry.
            m_audioAnnotationNode.State = AudioAnnotationNodeState.Stopped;
        }
    }
}
