using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// The image at Path, its SourceRect part drawn into DestRect.
    /// </summary>
    public class ImageNode : Node, IImageNode
    {
        public string Path { get; set; }

        public IData<Rect2> SourceRect { get; set; }

        public IData<Rect2> DestRect { get; set; }

        protected override void AcceptCore(IVisitor visitor)
        {
            if (!Dispatch<IImageNode>(visitor, this))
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

        internal override void UpdateData(PropertyUpdateVisitor visitor)
        {
            SourceRect = visitor.Update(SourceRect);
            DestRect = visitor.Update(DestRect);
        }

        internal override void Move(DataTime time, Vector2 offset)
        {
            if (DestRect != null)
            {
                DestRect.SetValue(time, DestRect.GetValue(time).Shift(offset));
            }
        }

        internal override bool HitTest(Rect2 rect, DataTime time)
        {
            return DestRect != null && Geometry.Intersects(DestRect.GetValue(time), rect);
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("path", Path);
            writer.Attribute("sourceRect", SourceRect);
            writer.Attribute("destRect", DestRect);
        }
    }
}
