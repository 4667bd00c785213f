/*
 * Holds a segment, a destination-property value and a thumbnail descriptor, with no checks on
 * assignment. ToString sums them up in one line.
 */
using Renmevik.Model.Presenter;
using Renmevik.Component.Media;

namespace Renmevik.ViewModel.Tagger
{
    public abstract class CreateImageClientObjectBase
    {             
        private IPresenterItemSegment m_segment;
        private CreateImageDestPropertyEnum m_destProperty;
        private ThumbnailDescriptor m_thumbnailDescriptor;

        // ctr

        protected CreateImageClientObjectBase()
        {
        }

        // properties
        
        public IPresenterItemSegment Segment
        {
            get { return m_segment; }
            set { m_segment = value; }
        }

        public CreateImageDestPropertyEnum DestProperty
        {
            get { return m_destProperty; }
            set { m_destProperty = value; }
        }

        public ThumbnailDescriptor ThumbnailDescriptor
        {
            get { return m_thumbnailDescriptor; }
            set { m_thumbnailDescriptor = value; }
        }

        public override string ToString()
        {
            // A missing segment shows as -1 and a missing descriptor as an empty path, for example
            // "Id=-1, dp=…, path=".
            long segmentId = m_segment != null ? m_segment.Id : -1;
            return string.Format("Id={0}, dp={1}, path={2}", segmentId, m_destProperty, m_thumbnailDescriptor != null ? m_thumbnailDescriptor.DestPath : null);
        }
    }
}
