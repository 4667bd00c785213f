using System;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Segment updated event arguments
    /// </summary>
	public class SegmentUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SegmentUpdatedEventArgs(IPresenterItemSegment segment)
        {
            Segment = segment;
        }

        /// <summary>
        /// Segment associated with the event
        /// </summary>
        public IPresenterItemSegment Segment { get; private set; }
	}
}
