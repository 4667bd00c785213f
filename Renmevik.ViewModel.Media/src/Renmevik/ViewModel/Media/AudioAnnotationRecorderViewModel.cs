using System;
using System.IO;
using Renmevik.Component.Media;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Media
{
    /// <summary>
    /// Records the audio comment of an item: the recording goes to a file in the item's media
    /// folder and, once it ended well, joins the item's audio comments.
    /// </summary>
    public interface IAudioAnnotationRecorderViewModel : IDisposable
    {
        RecorderState RecorderState { get; }

        long RecordedDuration { get; }

        void Activate(bool activate);

        void StartRecord(IAnnotatableItem annotatableItem);

        void StopRecord();

        event AudioRecorderStateChangedHandler RecorderStateChanged;
    }

    public class AudioAnnotationRecorderViewModel : DisposableViewModelBase, IAudioAnnotationRecorderViewModel
    {
        private ICaptureComponentFactory m_captureComponentFactory;
        private IAudioAnnotationRecorder m_recorder;
        private IAnnotatableItem m_annotatableItem;
        private Uri m_destination;

        public AudioAnnotationRecorderViewModel(ICaptureComponentFactory captureComponentFactory)
        {
            m_captureComponentFactory = captureComponentFactory;
        }

        protected override void DisposeDerived()
        {
            ReleaseRecorder();
            m_captureComponentFactory = null;
        }

        public event AudioRecorderStateChangedHandler RecorderStateChanged;

        public RecorderState RecorderState
        {
            get { return m_recorder != null ? m_recorder.State : RecorderState.Idle; }
        }

        public long RecordedDuration
        {
            get { return m_recorder != null ? m_recorder.RecordedDuration : 0; }
        }

        /// <summary>
        /// Deactivating ends a recording under way.
        /// </summary>
        public void Activate(bool activate)
        {
            if (!activate && RecorderState != RecorderState.Idle)
            {
                StopRecord();
            }
        }

        public void StartRecord(IAnnotatableItem annotatableItem)
        {
            if (RecorderState != RecorderState.Idle)
            {
                throw new MediaComponentException("AudioAnnotationRecorderViewModel.StartRecord: RecorderState=" + RecorderState);
            }

            ReleaseRecorder();
            m_annotatableItem = annotatableItem;
            m_destination = new Uri(Path.Combine(MediaFolder(annotatableItem), "AudioComment" + annotatableItem.Id + "_" + DateTime.UtcNow.Ticks + ".m4a"));
            m_recorder = m_captureComponentFactory.CreateAudioAnnotationRecorder(null);
            m_recorder.StateChanged += Recorder_StateChanged;
            m_recorder.Start(m_destination);
        }

        public void StopRecord()
        {
            if (m_recorder != null)
            {
                m_recorder.Stop();
            }
        }

        /// <summary>
        /// A recording that stopped without error, or too short or stopped by the system but
        /// written, becomes the item's audio comment.
        /// </summary>
        private void Recorder_StateChanged(IAudioAnnotationRecorder recorder, RecorderState oldState, RecorderState newState, Exception error)
        {
            MediaRecorderException recorderException = error as MediaRecorderException;
            bool written = error == null || (recorderException != null && recorderException.ErrorType != MediaRecorderErrorType.DestinationCanNotBeCreated);
            if (newState == RecorderState.Idle && oldState != RecorderState.Idle && written && File.Exists(m_destination.LocalPath))
            {
                AudioCommentList audioComments = m_annotatableItem.AudioCommentList;
                AudioComment audioComment = audioComments != null && audioComments.Factory != null ? audioComments.Factory.CreateAudioComment() : new DefaultFactory().CreateAudioComment();
                audioComment.AudioURL = m_destination;
                m_annotatableItem.AddAudioComment(audioComment, true);
            }

            if (RecorderStateChanged != null)
            {
                RecorderStateChanged(m_annotatableItem, oldState, newState, error);
            }
            RaisePropertyChanged("RecorderState");
        }

        private static string MediaFolder(IAnnotatableItem annotatableItem)
        {
            string folder = null;
            if (annotatableItem is IPresenterItemSegment)
            {
                IPresenterItemScene scene = ((IPresenterItemSegment)annotatableItem).ParentScene;
                folder = scene != null ? scene.MediaRootDir : null;
            }
            else if (annotatableItem is IPresenterItemScene)
            {
                folder = ((IPresenterItemScene)annotatableItem).MediaRootDir;
            }
            else if (annotatableItem is IPresenterItemMatch)
            {
                folder = ((IPresenterItemMatch)annotatableItem).MediaRootDir;
            }
            return string.IsNullOrEmpty(folder) ? Path.GetTempPath() : folder;
        }

        private void ReleaseRecorder()
        {
            if (m_recorder != null)
            {
                m_recorder.StateChanged -= Recorder_StateChanged;
                m_recorder.Dispose();
                m_recorder = null;
            }
        }
    }
}
