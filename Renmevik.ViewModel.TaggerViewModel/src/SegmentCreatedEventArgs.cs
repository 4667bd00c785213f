using System;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Segment created event arguments
    /// </summary>
	public class SegmentCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SegmentCreatedEventArgs(IPresenterItemSegment segment, bool isTaggingSessionRemoteEvent)
        {
            Segment = segment;
            IsTaggingSessionRemoteEvent = isTaggingSessionRemoteEvent;
        }

        /// <summary>
        /// Segment associated with the event
        /// </summary>
        public IPresenterItemSegment Segment { get; private set; }

        /// <summary>
        /// Tell if the event was created from a remote source
        /// </summary>
        public bool IsTaggingSessionRemoteEvent { get; private set; }
	}
}
