/*
 * Connects a recorder view model and an audio annotation node for one annotatable item. Triggering
 * the node's action while it is in the Recording state calls StopRecording. The constructor
 * subscribes to the recorder's state events and the node's action event, and DisposeDerived
 * removes both subscriptions.
 */
using System;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Library.Base;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    public partial class AudioAnnotationRecordingViewModel : DisposableViewModelBase, IAudioAnnotationRecordingViewModel
    {
        private IAudioAnnotationRecorderViewModel m_audioAnnotationRecorderViewModel;
        private IAnnotatableItem m_annotatableItem;
        private IAudioAnnotationNode m_audioAnnotationNode;

        /// <summary>
        /// Subscribes at once, so the recorder and the node must not be null.
        /// </summary>
        public AudioAnnotationRecordingViewModel(IAudioAnnotationRecorderViewModel audioAnnotationRecorderViewModel, IAnnotatableItem annotatableItem, IAudioAnnotationNode audioAnnotationNode)
        {
            m_audioAnnotationRecorderViewModel = audioAnnotationRecorderViewModel;
            m_audioAnnotationRecorderViewModel.RecorderStateChanged += AudioAnnotationRecorderViewModel_RecorderStateChanged;
            m_annotatableItem = annotatableItem;
            m_audioAnnotationNode = audioAnnotationNode;
            m_audioAnnotationNode.ActionTriggered += AudioAnnotationNode_ActionTriggered;
        }

        /// <summary>
        /// Only unsubscribes and drops references; the recorder and node passed to the constructor
        /// are not disposed here.
        /// </summary>
        protected override void DisposeDerived()
        {
            if (m_audioAnnotationRecorderViewModel != null)
            {
                m_audioAnnotationRecorderViewModel.RecorderStateChanged -= AudioAnnotationRecorderViewModel_RecorderStateChanged;
                m_audioAnnotationRecorderViewModel = null;
            }
            m_annotatableItem = null;
            if (m_audioAnnotationNode != null)
            {
                m_audioAnnotationNode.ActionTriggered -= AudioAnnotationNode_ActionTriggered;
                m_audioAnnotationNode = null;
            }

            base.DisposeDerived();
        }

        public IAnnotatableItem AnnotatableItem
        {
            get { return m_annotatableItem; }
        }

        public IAudioAnnotationNode AudioAnnotationNode
        {
            get { return m_audioAnnotationNode; }
        }

        public event AudioAnnotationRecordingStateChangedHandler RecordingStateChanged;

        /// <summary>
        /// Only the Recording state calls StopRecording; an action in any other node state does
        /// nothing.
        /// </summary>
        private void AudioAnnotationNode_ActionTriggered(IAudioAnnotationNode audioCommentNode)
        {
            switch (audioCommentNode.State)
            {
                case AudioAnnotationNodeState.Recording:
                    StopRecording();
                    break;
            }
        }

        private void AudioAnnotationRecorderViewModel_RecorderStateChanged(IAnnotatableItem annotatableItem, RecorderState oldState, RecorderState newState, Exception error)
        {
            if ((oldState == RecorderState.Recording && newState != RecorderState.Recording)
                || (oldState == RecorderState.Started && newState != RecorderState.Recording))
            {
                var mediaRecorderException = error as MediaRecorderException;
                if (mediaRecorderException != null)
                {
                    switch (mediaRecorderException.ErrorType)
                    {
                        case MediaRecorderErrorType.RecordingDurationTooShort:
                        case MediaRecorderErrorType.RecordingProcessOverClientRequest:
                            break;
                    }
                }
            }
        }
    }
}
