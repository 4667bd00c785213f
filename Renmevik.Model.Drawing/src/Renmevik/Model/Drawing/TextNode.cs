using System.Collections.Generic;
using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// A text box (see ITextNode). The glyph layout of the native renderer is not available
    /// here, so the character boxes follow a plain fixed-pitch layout: each character is 0.6
    /// font sizes wide, each line 1.2 font sizes high, lines split at '\n'. The box grows with
    /// the text beyond TextBoxSize.
    /// </summary>
    public class TextNode : Shape, ITextNode
    {
        private const double CharWidthPerFontSize = 0.6;
        private const double LineHeightPerFontSize = 1.2;

        public TextNode()
        {
            Position = new Vector2ConstData(new Vector2(0, 0));
            TextBoxSize = new Vector2ConstData(new Vector2(0, 0));
            Text = new StringConstData(string.Empty);
        }

        public IData<Vector2> Position { get; private set; }

        public IData<Vector2> TextBoxSize { get; private set; }

        public IData<string> Text { get; set; }

        public TextAttribute TextAttribute { get; set; }

        public bool IsEditing { get; set; }

        public int SelectionStart { get; set; }

        public int SelectionLength { get; set; }

        public List<Rect2> CharBoundingBoxes
        {
            get
            {
                List<Rect2> boxes = new List<Rect2>();
                Layout(DataTime.Zero, boxes);
                return boxes;
            }
        }

        public Rect2 RenderedBoundingBox
        {
            get { return Layout(DataTime.Zero, null); }
        }

        /// <summary>
        /// The box of the text at time; adds the character boxes to charBoxes when given.
        /// </summary>
        private Rect2 Layout(DataTime time, List<Rect2> charBoxes)
        {
            string text = (Text != null ? Text.GetValue(time) : null) ?? string.Empty;
            Vector2 origin = Position.GetValue(time);
            double fontSize = TextAttribute != null ? TextAttribute.Size : 1;
            double charWidth = fontSize * CharWidthPerFontSize;
            double lineHeight = fontSize * LineHeightPerFontSize;
            int line = 0;
            int column = 0;
            int longestLine = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                if (charBoxes != null)
                {
                    charBoxes.Add(new Rect2(origin.X + column * charWidth, origin.Y + line * lineHeight, charWidth, lineHeight));
                }

                if (i < text.Length && text[i] == '\n')
                {
                    line++;
                    column = 0;
                }
                else if (i < text.Length)
                {
                    column++;
                    longestLine = System.Math.Max(longestLine, column);
                }
            }

            Vector2 boxSize = TextBoxSize.GetValue(time);
            return new Rect2(origin.X, origin.Y, System.Math.Max(boxSize.X, longestLine * charWidth), System.Math.Max(boxSize.Y, (line + 1) * lineHeight));
        }

        protected override void AcceptCore(IVisitor visitor)
        {
            if (!Dispatch<ITextNode>(visitor, this))
            {
                base.AcceptCore(visitor);
            }
        }

        protected override void CopyDeep()
        {
            base.CopyDeep();
            Position = Copy(Position);
            TextBoxSize = Copy(TextBoxSize);
            Text = Copy(Text);
            TextAttribute = TextAttribute != null ? TextAttribute.Clone() : null;
        }

        internal override void UpdateData(PropertyUpdateVisitor visitor)
        {
            base.UpdateData(visitor);
            Position = visitor.Update(Position);
            TextBoxSize = visitor.Update(TextBoxSize);
            Text = visitor.Update(Text);
            if (TextAttribute != null)
            {
                visitor.UpdateBrush(TextAttribute.Stroke);
            }
        }

        internal override void Move(DataTime time, Vector2 offset)
        {
            Translate(Position, time, offset);
        }

        internal override bool HitTest(Rect2 rect, DataTime time)
        {
            return Geometry.Intersects(Layout(time, null), rect);
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("position", Position);
            writer.Attribute("textBoxSize", TextBoxSize);
            writer.Attribute("content", Text);
            writer.Attribute("text", TextAttribute);
            if (writer.DumpTemporaryState)
            {
                writer.Attribute("editing", IsEditing);
                writer.Attribute("selection", SelectionStart + " " + SelectionLength);
            }
        }
    }

    /// <summary>
    /// A text node showing a keyword; KeywordString keeps the keyword as last edited.
    /// </summary>
    public class KeywordNode : TextNode, IKeywordNode
    {
        public KeywordNode(string keywordString)
        {
            KeywordString = keywordString;
            Text = new StringConstData(keywordString);
        }

        public string KeywordString { get; set; }

        protected override void AcceptCore(IVisitor visitor)
        {
            if (!Dispatch<IKeywordNode>(visitor, this))
            {
                base.AcceptCore(visitor);
            }
        }

        internal override void WriteAttributes(XMLDumper.Writer writer)
        {
            base.WriteAttributes(writer);
            writer.Attribute("keyword", KeywordString);
        }
    }
}
