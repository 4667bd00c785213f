using Renmevik.Math;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// How a shape's outline is drawn. Clone copies the brush too.
    /// </summary>
    public class LineAttribute
    {
        public IBrush Stroke { get; set; }

        public double StrokeThickness { get; set; }

        public LineAttribute Clone()
        {
            LineAttribute copy = (LineAttribute)MemberwiseClone();
            copy.Stroke = ColorHelper.Copy(Stroke);
            return copy;
        }
    }

    /// <summary>
    /// How a shape's inside is drawn; no brush: not filled.
    /// </summary>
    public class FillAttribute
    {
        public IBrush FillBrush { get; set; }

        public FillAttribute Clone()
        {
            FillAttribute copy = (FillAttribute)MemberwiseClone();
            copy.FillBrush = ColorHelper.Copy(FillBrush);
            return copy;
        }
    }

    /// <summary>
    /// How a text is drawn; Size is the font size in model units.
    /// </summary>
    public class TextAttribute
    {
        public string FontFamily { get; set; }

        public FontWeight FontWeight { get; set; }

        public bool Italic { get; set; }

        public bool Underline { get; set; }

        public double Size { get; set; }

        public IBrush Stroke { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public TextAttribute Clone()
        {
            TextAttribute copy = (TextAttribute)MemberwiseClone();
            copy.Stroke = ColorHelper.Copy(Stroke);
            return copy;
        }
    }

    /// <summary>
    /// The head of an arrow: Size is its length and width in model units, RelativeHeadPosition
    /// where it sits along the line (0: at the end).
    /// </summary>
    public class ArrowAttribute
    {
        public ArrowTypeEnum ArrowType { get; set; }

        public Vector2 Size { get; set; }

        public double RelativeHeadPosition { get; set; }

        public ArrowAttribute Clone()
        {
            return (ArrowAttribute)MemberwiseClone();
        }
    }
}
