using Renmevik.Common;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Presenter
{
    /// <summary>
    /// The extension of a segment (IPresenterItem.Extension): its state in the navigator, over
    /// the segment it extends.
    /// </summary>
    public class PISegmentViewModel : ViewModelBase, IPresenterItemSectorViewModel, IAggregatedObject
    {
        private IPresenterItemSegment m_segment;
        private bool m_isSelected;
        private bool m_isExpanded = true;
        private int m_expandedChildrenCount;

        public IPresenterItemSegment Segment
        {
            get { return m_segment; }
        }

        public bool IsDurationNotZero
        {
            get { return m_segment != null && m_segment.IsDurationNotZero; }
        }

        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                m_isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set
            {
                m_isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public int ExpandedChildrenCount
        {
            get { return m_expandedChildrenCount; }
            set
            {
                m_expandedChildrenCount = value;
                RaisePropertyChanged("ExpandedChildrenCount");
            }
        }

        #region IAggregatedObject

        public void InitAggregate(object aggregatingObject)
        {
            m_segment = aggregatingObject as IPresenterItemSegment;
        }

        public IAggregatedObject Clone()
        {
            return new PISegmentViewModel();
        }

        #endregion
    }
}
