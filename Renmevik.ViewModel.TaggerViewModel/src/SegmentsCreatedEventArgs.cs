/*
 * Event arguments carrying the created segments. The constructor stores the list reference it is
 * given, so later changes to that list show through.
 */
using System;
using System.Collections.Generic;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    public class SegmentsCreatedEventArgs : System.EventArgs
    {
        public SegmentsCreatedEventArgs(List<IPresenterItemSegment> segments)
        {
            Segments = segments;
        }

        public List<IPresenterItemSegment> Segments { get; private set; }
    }
}
