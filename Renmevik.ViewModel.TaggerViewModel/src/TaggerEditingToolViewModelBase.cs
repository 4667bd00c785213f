namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Base class for  editing tool view models (IEditingToolViewModel).
    /// </summary>
    public class TaggerEditingToolViewModelBase: EditingToolViewModelBase
                                               , ITaggerEditingToolViewModel
    {
        #region Private fields

        private bool m_showMatchNavigator;
        private bool m_showNavigationBar;
        private bool m_showDrawingToolbar;
        private bool m_showPlaybackControls;
        private bool m_showMiniTimeline;
        private bool m_showLargeTimeline;
        private bool m_showPlaybackToolbar;
        private bool m_allowSectorNavigation;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="editingTool"></param>
        public TaggerEditingToolViewModelBase(IEditingTool editingTool):base(editingTool)
        {
        }

        #region Implementation of ITaggerEditingToolViewModel

        /// <summary>
        /// Should we show the match navigation bar while this tool is active?
        /// </summary>
        public bool ShowMatchNavigator
        {
            get { return m_showMatchNavigator; }
            set
            {
                m_showMatchNavigator = value;
                RaisePropertyChanged("ShowMatchNavigator");
            }
        }

        /// <summary>
        /// Should we show the navigation bar while this tool is active?
        /// </summary>
        public bool ShowNavigationBar
        {
            get { return m_showNavigationBar; }
            set
            {
                m_showNavigationBar = value;
                RaisePropertyChanged("ShowNavigationBar");
            }
        }

        /// <summary>
        /// Should we show the drawing toolbar while this tool is active?
        /// </summary>
        public bool ShowDrawingToolbar
        {
            get { return m_showDrawingToolbar; }
            set
            {
                m_showDrawingToolbar = value;
                RaisePropertyChanged("ShowDrawingToolbar");
            }
        }

        /// <summary>
        /// Should we show the playback toolbar while this tool is active?
        /// </summary>
        public bool ShowPlaybackControls
        {
            get { return m_showPlaybackControls; }
            set
            {
                m_showPlaybackControls = value;
                RaisePropertyChanged("ShowPlaybackControls");
            }
        }

        /// <summary>
        /// Should we show the MiniTimeLine while this tool is active?
        /// </summary>
        public bool ShowMiniTimeline
        {
            get { return m_showMiniTimeline; }
            set
            {
                m_showMiniTimeline = value;
                RaisePropertyChanged("ShowMiniTimeline");
            }
        }

        /// <summary>
        /// Should we show the LargeTimeline while this tool is active?
        /// </summary>
        public bool ShowLargeTimeline
        {
            get { return m_showLargeTimeline; }
            set
            {
                m_showLargeTimeline = value;
                RaisePropertyChanged("ShowLargeTimeline");
            }
        }

        /// <summary>
        /// Should we show the PlaybackToolbar while this tool is active?
        /// </summary>
        public bool ShowPlaybackToolbar
        {
            get { return m_showPlaybackToolbar; }
            set
            {
                m_showPlaybackToolbar = value;
                RaisePropertyChanged("ShowPlaybackToolbar");
            }
        }

        /// <summary>
        /// Should we allow switch to sector by clicking the LargeTimeline while this tool is active?
        /// </summary>
        public bool AllowSectorNavigation
        {
            get { return m_allowSectorNavigation; }
            set
            {
                m_allowSectorNavigation = value;
                RaisePropertyChanged("AllowSectorNavigation");
            }
        }

        #endregion
    }
}
