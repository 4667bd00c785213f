using System.Collections.Generic;
using System.Linq;
using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// A node drawn with a line and a fill attribute. A shape without a fill brush is hit on its
    /// outline only.
    /// </summary>
    public abstract class Shape : Node, IShape
    {
        public LineAttribute LineAttribute { get; set; }

        public FillAttribute FillAttribute { get; set; }

        protected bool IsFilled
        {
            get { return FillAttribute != null && FillAttribute.FillBrush != null; }
        }

        protected override void CopyDeep()
        {
            base.CopyDeep();
            LineAttribute = LineAttribute != null ? LineAttribute.Clone() : null;
            FillAttribute = FillAttribute != null ? FillAttribute.Clone() : null;
        }

        internal override void UpdateData(PropertyUpdateVisitor visitor)
        {
            if (LineAttribute != null)
            {
                visitor.UpdateBrush(LineAttribute.Stroke);
            }

            if (FillAttribute != null)
            {
                visitor.UpdateBrush(FillAttribute.FillBrush);
            }
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("line", LineAttribute);
            writer.Attribute("fill", FillAttribute);
        }
    }

    /// <summary>
    /// A line from P0 to P1, an arrow when it has an end arrow attribute. Anchors: P0, P1.
    /// </summary>
    public class Line : Shape, ILine
    {
        private static readonly IList<Anchor> g_anchors = Anchor.List("P0", "P1");

        public Line(Vector2 p0, Vector2 p1)
        {
            P0 = new Vector2ConstData(p0);
            P1 = new Vector2ConstData(p1);
        }

        public IData<Vector2> P0 { get; set; }

        public IData<Vector2> P1 { get; set; }

        public ArrowAttribute EndArrowAttribute { get; set; }

        public override IList<Anchor> Anchors
        {
            get { return g_anchors; }
        }

        public override Vector2 GetAnchorPos(int index, DataTime time)
        {
            return index == 0 ? P0.GetValue(time) : index == 1 ? P1.GetValue(time) : base.GetAnchorPos(index, time);
        }

        public override void SetAnchorPos(int index, DataTime time, Vector2 pos)
        {
            if (index != 0 && index != 1)
            {
                base.SetAnchorPos(index, time, pos);
            }

            DataHelper.SetValue(index == 0 ? P0 : P1, time, pos);
        }

        protected override void AcceptCore(IVisitor visitor)
        {
            if (!Dispatch<ILine>(visitor, this))
            {
                base.AcceptCore(visitor);
            }
        }

        protected override void CopyDeep()
        {
            base.CopyDeep();
            P0 = Copy(P0);
            P1 = Copy(P1);
            EndArrowAttribute = EndArrowAttribute != null ? EndArrowAttribute.Clone() : null;
        }

        internal override void UpdateData(PropertyUpdateVisitor visitor)
        {
            base.UpdateData(visitor);
            P0 = visitor.Update(P0);
            P1 = visitor.Update(P1);
        }

        internal override void Move(DataTime time, Vector2 offset)
        {
            Translate(P0, time, offset);
            Translate(P1, time, offset);
        }

        internal override bool HitTest(Rect2 rect, DataTime time)
        {
            return Geometry.HitOutline(new[] { P0.GetValue(time), P1.GetValue(time) }, false, false, rect);
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("p0", P0);
            writer.Attribute("p1", P1);
            writer.Attribute("endArrow", EndArrowAttribute);
        }
    }

    /// <summary>
    /// A measured line (see IMeasure). The reference measure's length label is its special
    /// zone 0, where its real length is edited.
    /// </summary>
    public class Measure : Line, IMeasure
    {
        public Measure(Vector2 p0, Vector2 p1)
            : base(p0, p1)
        {
        }

        public bool IsReference { get; set; }

        public LengthUnit Unit { get; set; }

        public double Length { get; set; }

        public TextAttribute TextAttribute { get; set; }

        protected override void AcceptCore(IVisitor visitor)
        {
            if (!Dispatch<IMeasure>(visitor, this))
            {
                base.AcceptCore(visitor);
            }
        }

        protected override void CopyDeep()
        {
            base.CopyDeep();
            TextAttribute = TextAttribute != null ? TextAttribute.Clone() : null;
        }

        internal override void UpdateData(PropertyUpdateVisitor visitor)
        {
            base.UpdateData(visitor);
            if (TextAttribute != null)
            {
                visitor.UpdateBrush(TextAttribute.Stroke);
            }
        }

        /// <summary>
        /// The label sits on the middle of the line: four font sizes wide, one and a half high.
        /// </summary>
        internal override int HitSpecialZone(Rect2 rect, DataTime time)
        {
            if (!IsReference)
            {
                return -1;
            }

            double size = TextAttribute != null ? TextAttribute.Size : 1;
            Vector2 middle = (P0.GetValue(time) + P1.GetValue(time)) * 0.5;
            Vector2 half = new Vector2(2 * size, 0.75 * size);
            return Geometry.Intersects(new Rect2(middle - half, middle + half), rect) ? 0 : -1;
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("text", TextAttribute);
            writer.Attribute("isReference", IsReference);
            writer.Attribute("unit", Unit);
            writer.Attribute("length", Length);
        }
    }

    /// <summary>
    /// A rectangle with opposite corners P0 and P1. Anchors: P0, P1, then the corners
    /// (P0.X, P1.Y) and (P1.X, P0.Y).
    /// </summary>
    public class Rectangle : Shape, IRectangle
    {
        private static readonly IList<Anchor> g_anchors = Anchor.List("P0", "P1", "P0.X P1.Y", "P1.X P0.Y");

        public Rectangle()
            : this(new Vector2(0, 0), new Vector2(0, 0))
        {
        }

        public Rectangle(Vector2 p0, Vector2 p1)
        {
            P0 = new Vector2ConstData(p0);
            P1 = new Vector2ConstData(p1);
        }

        public IData<Vector2> P0 { get; set; }

        public IData<Vector2> P1 { get; set; }

        public override IList<Anchor> Anchors
        {
            get { return g_anchors; }
        }

        public override Vector2 GetAnchorPos(int index, DataTime time)
        {
            Vector2 p0 = P0.GetValue(time);
            Vector2 p1 = P1.GetValue(time);
            switch (index)
            {
                case 0:
                    return p0;
                case 1:
                    return p1;
                case 2:
                    return new Vector2(p0.X, p1.Y);
                case 3:
                    return new Vector2(p1.X, p0.Y);
                default:
                    return base.GetAnchorPos(index, time);
            }
        }

        public override void SetAnchorPos(int index, DataTime time, Vector2 pos)
        {
            Vector2 p0 = P0.GetValue(time);
            Vector2 p1 = P1.GetValue(time);
            switch (index)
            {
                case 0:
                    p0 = pos;
                    break;
                case 1:
                    p1 = pos;
                    break;
                case 2:
                    p0.X = pos.X;
                    p1.Y = pos.Y;
                    break;
                case 3:
                    p1.X = pos.X;
                    p0.Y = pos.Y;
                    break;
                default:
                    base.SetAnchorPos(index, time, pos);
                    break;
            }

            DataHelper.SetValue(P0, time, p0);
            DataHelper.SetValue(P1, time, p1);
        }

        protected override void AcceptCore(IVisitor visitor)
        {
            if (!Dispatch<IRectangle>(visitor, this))
            {
                base.AcceptCore(visitor);
            }
        }

        protected override void CopyDeep()
        {
            base.CopyDeep();
            P0 = Copy(P0);
            P1 = Copy(P1);
        }

        internal override void UpdateData(PropertyUpdateVisitor visitor)
        {
            base.UpdateData(visitor);
            P0 = visitor.Update(P0);
            P1 = visitor.Update(P1);
        }

        internal override void Move(DataTime time, Vector2 offset)
        {
            Translate(P0, time, offset);
            Translate(P1, time, offset);
        }

        internal override bool HitTest(Rect2 rect, DataTime time)
        {
            Vector2[] corners = { GetAnchorPos(0, time), GetAnchorPos(3, time), GetAnchorPos(1, time), GetAnchorPos(2, time) };
            return Geometry.HitOutline(corners, true, IsFilled, rect);
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("p0", P0);
            writer.Attribute("p1", P1);
        }
    }

    /// <summary>
    /// An axis-aligned ellipse of radii Radius.X and Radius.Y around Center. Anchors: the right,
    /// bottom, left and top ends of the axes; moving one sets the radius along its axis.
    /// </summary>
    public class Ellipse : Shape
    {
        private const int OutlinePointCount = 32;
        private static readonly IList<Anchor> g_anchors = Anchor.List("Right", "Bottom", "Left", "Top");

        public Ellipse()
            : this(new Vector2(0, 0), new Vector2(0, 0))
        {
        }

        public Ellipse(Vector2 center, Vector2 radius)
        {
            Center = new Vector2ConstData(center);
            Radius = new Vector2ConstData(radius);
        }

        public IData<Vector2> Center { get; set; }

        public IData<Vector2> Radius { get; set; }

        public override IList<Anchor> Anchors
        {
            get { return g_anchors; }
        }

        public override Vector2 GetAnchorPos(int index, DataTime time)
        {
            if (index < 0 || index > 3)
            {
                return base.GetAnchorPos(index, time);
            }

            Vector2 radius = Radius.GetValue(time);
            Vector2 axis = index % 2 == 0 ? new Vector2(radius.X, 0) : new Vector2(0, radius.Y);
            return Center.GetValue(time) + (index < 2 ? axis : -axis);
        }

        public override void SetAnchorPos(int index, DataTime time, Vector2 pos)
        {
            if (index < 0 || index > 3)
            {
                base.SetAnchorPos(index, time, pos);
            }

            Vector2 center = Center.GetValue(time);
            Vector2 radius = Radius.GetValue(time);
            if (index % 2 == 0)
            {
                radius.X = System.Math.Abs(pos.X - center.X);
            }
            else
            {
                radius.Y = System.Math.Abs(pos.Y - center.Y);
            }

            DataHelper.SetValue(Radius, time, radius);
        }

        protected override void CopyDeep()
        {
            base.CopyDeep();
            Center = Copy(Center);
            Radius = Copy(Radius);
        }

        internal override void UpdateData(PropertyUpdateVisitor visitor)
        {
            base.UpdateData(visitor);
            Center = visitor.Update(Center);
            Radius = visitor.Update(Radius);
        }

        internal override void Move(DataTime time, Vector2 offset)
        {
            Translate(Center, time, offset);
        }

        internal override bool HitTest(Rect2 rect, DataTime time)
        {
            Vector2 center = Center.GetValue(time);
            Vector2 radius = Radius.GetValue(time);
            Vector2[] outline = new Vector2[OutlinePointCount];
            for (int i = 0; i < OutlinePointCount; i++)
            {
                double angle = 2 * System.Math.PI * i / OutlinePointCount;
                outline[i] = center + new Vector2(radius.X * System.Math.Cos(angle), radius.Y * System.Math.Sin(angle));
            }

            return Geometry.HitOutline(outline, true, IsFilled, rect);
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("center", Center);
            writer.Attribute("radius", Radius);
        }
    }

    /// <summary>
    /// An open line through Points (a scribble). It has no anchors.
    /// </summary>
    public class Polyline : Shape
    {
        public Polyline()
        {
            Points = new List<IData<Vector2>>();
        }

        public List<IData<Vector2>> Points { get; private set; }

        protected override void CopyDeep()
        {
            base.CopyDeep();
            Points = Points.Select(Copy).ToList();
        }

        internal override void UpdateData(PropertyUpdateVisitor visitor)
        {
            base.UpdateData(visitor);
            for (int i = 0; i < Points.Count; i++)
            {
                Points[i] = visitor.Update(Points[i]);
            }
        }

        internal override void Move(DataTime time, Vector2 offset)
        {
            foreach (IData<Vector2> point in Points)
            {
                Translate(point, time, offset);
            }
        }

        internal override bool HitTest(Rect2 rect, DataTime time)
        {
            return Geometry.HitOutline(Points.Select(point => point.GetValue(time)).ToList(), false, false, rect);
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("points", Points);
        }
    }

    /// <summary>
    /// An angle with its vertex at P0 and arms to P1 and P2, shown with an arc (RelativeArcRadius
    /// of the shorter arm, at most MaxArcRadius) and its value. Anchors: P0, P1, P2.
    /// </summary>
    public class Angle : Shape
    {
        private static readonly IList<Anchor> g_anchors = Anchor.List("P0", "P1", "P2");

        public Angle(Vector2 p0, Vector2 p1, Vector2 p2)
        {
            P0 = new Vector2ConstData(p0);
            P1 = new Vector2ConstData(p1);
            P2 = new Vector2ConstData(p2);
        }

        public IData<Vector2> P0 { get; set; }

        public IData<Vector2> P1 { get; set; }

        public IData<Vector2> P2 { get; set; }

        public TextAttribute TextAttribute { get; set; }

        public AngleTypeEnum AngleType { get; set; }

        public AngleTextPlacementEnum AngleTextPlacement { get; set; }

        public double RelativeArcRadius { get; set; }

        public double MaxArcRadius { get; set; }

        public override IList<Anchor> Anchors
        {
            get { return g_anchors; }
        }

        public override Vector2 GetAnchorPos(int index, DataTime time)
        {
            IData<Vector2> point = Point(index);
            return point != null ? point.GetValue(time) : base.GetAnchorPos(index, time);
        }

        public override void SetAnchorPos(int index, DataTime time, Vector2 pos)
        {
            IData<Vector2> point = Point(index);
            if (point == null)
            {
                base.SetAnchorPos(index, time, pos);
            }

            point.SetValue(time, pos);
        }

        private IData<Vector2> Point(int index)
        {
            return index == 0 ? P0 : index == 1 ? P1 : index == 2 ? P2 : null;
        }

        protected override void CopyDeep()
        {
            base.CopyDeep();
            P0 = Copy(P0);
            P1 = Copy(P1);
            P2 = Copy(P2);
            TextAttribute = TextAttribute != null ? TextAttribute.Clone() : null;
        }

        internal override void UpdateData(PropertyUpdateVisitor visitor)
        {
            base.UpdateData(visitor);
            P0 = visitor.Update(P0);
            P1 = visitor.Update(P1);
            P2 = visitor.Update(P2);
            if (TextAttribute != null)
            {
                visitor.UpdateBrush(TextAttribute.Stroke);
            }
        }

        internal override void Move(DataTime time, Vector2 offset)
        {
            Translate(P0, time, offset);
            Translate(P1, time, offset);
            Translate(P2, time, offset);
        }

        internal override bool HitTest(Rect2 rect, DataTime time)
        {
            return Geometry.HitOutline(new[] { P1.GetValue(time), P0.GetValue(time), P2.GetValue(time) }, false, false, rect);
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("p0", P0);
            writer.Attribute("p1", P1);
            writer.Attribute("p2", P2);
            writer.Attribute("text", TextAttribute);
            writer.Attribute("angleType", AngleType);
            writer.Attribute("textPlacement", AngleTextPlacement);
            writer.Attribute("relativeArcRadius", RelativeArcRadius);
            writer.Attribute("maxArcRadius", MaxArcRadius);
        }
    }
}
