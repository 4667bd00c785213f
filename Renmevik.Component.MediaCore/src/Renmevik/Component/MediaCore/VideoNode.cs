using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// The video node of a drawing document: its media played from Start to End, its SourceRect
    /// part drawn into DestRect (the whole picture when null).
    /// </summary>
    public class VideoNode : Node, IVideoNode
    {
        public VideoNode(IMediaDescriptor mediaDescriptor)
        {
            MediaDescriptor = mediaDescriptor;
        }

        public IMediaDescriptor MediaDescriptor { get; private set; }

        public IData<Rect2> SourceRect { get; set; }

        public IData<Rect2> DestRect { get; set; }

        public string PreviewImagePath { get; set; }

        protected override void AcceptCore(IVisitor visitor)
        {
            if (!Dispatch<IVideoNode>(visitor, this))
            {
                base.AcceptCore(visitor);
            }
        }

        protected override void CopyDeep()
        {
            base.CopyDeep();
            SourceRect = Copy(SourceRect);
            DestRect = Copy(DestRect);
        }
    }
}
