/*
 * Event arguments carrying the segment that an image event concerns. The segment is set once in
 * the constructor.
 */
using System;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    public class SegmentImageEventArgs : EventArgs
    {
        public SegmentImageEventArgs(IPresenterItemSegment segment)
        {
            Segment = segment;
        }

        public IPresenterItemSegment Segment { get; private set; }
    }
}
