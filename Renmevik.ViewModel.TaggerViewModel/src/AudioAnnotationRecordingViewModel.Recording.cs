using System;
using Renmevik.Component.Media;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// The recording of an audio annotation node: the node shows the recording while it lasts,
    /// then plays the audio comment recorded for the item; each change of the recorder is passed on
    /// as RecordingStateChanged.
    /// </summary>
    public partial class AudioAnnotationRecordingViewModel
    {
        public void StartRecording()
        {
            m_audioAnnotationRecorderViewModel.RecorderStateChanged += Recording_RecorderStateChanged;
            m_audioAnnotationNode.State = AudioAnnotationNodeState.Recording;
            try
            {
                m_audioAnnotationRecorderViewModel.StartRecord(m_annotatableItem);
            }
            catch (Exception error)
            {
                m_audioAnnotationRecorderViewModel.RecorderStateChanged -= Recording_RecorderStateChanged;
                m_audioAnnotationNode.State = AudioAnnotationNodeState.Stopped;
                RaiseRecordingStateChanged(RecorderState.Idle, RecorderState.Idle, error);
            }
        }

        public void StopRecording()
        {
            if (m_audioAnnotationRecorderViewModel != null && m_audioAnnotationRecorderViewModel.RecorderState != RecorderState.Idle)
            {
                m_audioAnnotationRecorderViewModel.StopRecord();
            }
        }

        private void Recording_RecorderStateChanged(IAnnotatableItem annotatableItem, RecorderState oldState, RecorderState newState, Exception error)
        {
            if (newState == RecorderState.Idle)
            {
                m_audioAnnotationRecorderViewModel.RecorderStateChanged -= Recording_RecorderStateChanged;
                m_audioAnnotationNode.State = AudioAnnotationNodeState.Stopped;
                if (m_annotatableItem != null && m_annotatableItem.AudioCommentList != null && m_annotatableItem.AudioCommentList.Count > 0)
                {
                    Uri audioUrl = m_annotatableItem.AudioCommentList[m_annotatableItem.AudioCommentList.Count - 1].AudioURL;
                    if (!audioUrl.IsAbsoluteUri && m_annotatableItem.PresenterContext != null && m_annotatableItem.PresenterContext.MediaManager != null)
                    {
                        audioUrl = m_annotatableItem.PresenterContext.MediaManager.GetAbsoluteUri(audioUrl);
                    }
                    m_audioAnnotationNode.AudioUrl = audioUrl;
                }
            }
            RaiseRecordingStateChanged(oldState, newState, error);
        }

        private void RaiseRecordingStateChanged(RecorderState oldState, RecorderState newState, Exception error)
        {
            if (RecordingStateChanged != null)
            {
                RecordingStateChanged(this, oldState, newState, error);
            }
        }
    }
}
