using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// Writes a drawing as XML: an element per node, named after its class, with its state,
    /// data and attributes as XML attributes and its children inside. Two drawings that draw the
    /// same give the same text. Editing helpers (IgnoreInAccept, NeverSet) are left out; the
    /// selection, editing state and temporary flags only when dumpTemporaryState is set.
    /// </summary>
    public static class XMLDumper
    {
        public static string DumpToString(IObjectBase node, bool indent, bool dumpTemporaryState)
        {
            StringBuilder text = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { Indent = indent, OmitXmlDeclaration = true };
            using (XmlWriter xmlWriter = XmlWriter.Create(text, settings))
            {
                Dump(new Writer(xmlWriter, dumpTemporaryState), (INode)node);
            }

            return text.ToString();
        }

        /// <summary>
        /// Writes the drawing as one element into the writer (the form XMLReader reads back).
        /// </summary>
        public static void Write(XmlWriter xmlWriter, INode node)
        {
            Dump(new Writer(xmlWriter, false), node);
        }

        private static void Dump(Writer writer, INode node)
        {
            if ((node.TempFlags & (TempNodeFlags.IgnoreInAccept | TempNodeFlags.NeverSet)) != 0)
            {
                return;
            }

            writer.XmlWriter.WriteStartElement(node.GetType().Name);
            Node drawingNode = node as Node;
            if (drawingNode != null)
            {
                drawingNode.WriteAttributes(writer);
            }

            IGroup group = node as IGroup;
            if (group != null)
            {
                if (writer.DumpTemporaryState)
                {
                    writer.Attribute("tempName", group.TempName);
                }

                foreach (INode child in group.Children)
                {
                    Dump(writer, child);
                }
            }

            writer.XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the attributes of one node element; null values are left out.
        /// </summary>
        internal class Writer
        {
            public Writer(XmlWriter xmlWriter, bool dumpTemporaryState)
            {
                XmlWriter = xmlWriter;
                DumpTemporaryState = dumpTemporaryState;
            }

            public XmlWriter XmlWriter { get; private set; }

            public bool DumpTemporaryState { get; private set; }

            public void Attribute(string name, object value)
            {
                if (value != null)
                {
                    XmlWriter.WriteAttributeString(name, ToText(value));
                }
            }

            private static string ToText(object value)
            {
                if (value == null)
                {
                    return "none";
                }

                if (value is double)
                {
                    return ((double)value).ToString("R", CultureInfo.InvariantCulture);
                }

                if (value is Vector2)
                {
                    Vector2 v = (Vector2)value;
                    return v.IsValid ? ToText(v.X) + " " + ToText(v.Y) : "invalid";
                }

                if (value is Rect2)
                {
                    Rect2 r = (Rect2)value;
                    return r.IsValid ? ToText(r.P00) + " " + ToText(r.P11) : "invalid";
                }

                if (value is DoubleExpressionData)
                {
                    return "=" + ((DoubleExpressionData)value).Expression;
                }

                if (value is Vector2ExpressionXYData)
                {
                    Vector2ExpressionXYData data = (Vector2ExpressionXYData)value;
                    return "=" + data.ExpressionX + ";" + data.ExpressionY;
                }

                if (value is TimeCodeData)
                {
                    return "timecode(" + ((TimeCodeData)value).RefTime + ")";
                }

                Type type = value.GetType();
                if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(ConstData<>))
                {
                    return ToText(type.GetProperty("Value").GetValue(value));
                }

                LineAttribute line = value as LineAttribute;
                if (line != null)
                {
                    return ToText(line.StrokeThickness) + " " + ToText(line.Stroke);
                }

                FillAttribute fill = value as FillAttribute;
                if (fill != null)
                {
                    return ToText(fill.FillBrush);
                }

                TextAttribute text = value as TextAttribute;
                if (text != null)
                {
                    return string.Join(";", text.FontFamily, text.FontWeight, text.Italic, text.Underline, ToText(text.Size), ToText(text.Stroke), text.HorizontalAlignment, text.VerticalAlignment);
                }

                ArrowAttribute arrow = value as ArrowAttribute;
                if (arrow != null)
                {
                    return string.Join(";", arrow.ArrowType, ToText(arrow.Size), ToText(arrow.RelativeHeadPosition));
                }

                SolidColorBrush brush = value as SolidColorBrush;
                if (brush != null)
                {
                    Color c = brush.Color;
                    return c == null ? "none" : "rgba(" + string.Join(",", ToText(c.R), ToText(c.G), ToText(c.B), ToText(c.A)) + ")";
                }

                if (value is IEnumerable && !(value is string))
                {
                    return string.Join("|", ((IEnumerable)value).Cast<object>().Select(ToText));
                }

                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
