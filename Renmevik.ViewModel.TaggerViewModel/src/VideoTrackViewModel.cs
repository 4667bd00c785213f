namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// viewmodel representing a single track in a composition
    /// </summary>
    internal class VideoTrackViewModel : DisposableViewModelBase, IVideoTrackViewModel
    {
        /// <summary>
        /// composition timeline
        /// </summary>
        IVideoCompositionTimelineViewModel m_videoCompositionTimelineViewModel;

        /// <summary>
        /// track index
        /// </summary>
        int m_trackIndex;

        /// <summary>
        /// ctor
        /// </summary>
        public VideoTrackViewModel(int trackIndex, IVideoCompositionTimelineViewModel videoCompositionTimelineViewModel)
        {
            m_trackIndex = trackIndex;
            m_videoCompositionTimelineViewModel = videoCompositionTimelineViewModel;
        }

        /// <summary>
        /// dispose
        /// </summary>
        protected override void DisposeDerived()
        {
            m_videoCompositionTimelineViewModel = null;

            base.DisposeDerived();
        }

        #region Trimming properties

        /// <summary>
        /// get start of composition
        /// </summary>
        public long CompositionStart
        {
            get
            {
                return m_videoCompositionTimelineViewModel.Start; 
            }
        }

        /// <summary>
        /// get end of composition
        /// </summary>
        public long CompositionEnd
        {
            get
            {
                return m_videoCompositionTimelineViewModel.End;
            }
        }

        /// <summary>
        /// get start of track
        /// </summary>
        public long Start
        {
            get
            {
                return m_videoCompositionTimelineViewModel.GetTrackStart(m_trackIndex);
            }
        }

        /// <summary>
        /// get end of track
        /// </summary>
        public long End
        {
            get
            {
                return m_videoCompositionTimelineViewModel.GetTrackEnd(m_trackIndex);
            }
        }

        /// <summary>
        /// modify track start. Delta can be negative or positive
        /// </summary>
        public void ModifyStart(int deltaFrames)
        {
            m_videoCompositionTimelineViewModel.ModifyTrackStart(m_trackIndex, deltaFrames);
            RaisePropertyChanged(nameof(Start));
            RaisePropertyChanged(nameof(End));
        }

        #endregion
    }
}
