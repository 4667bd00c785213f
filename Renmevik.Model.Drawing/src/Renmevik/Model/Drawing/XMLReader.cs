using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// Reads back a drawing that XMLDumper.Write wrote: an element per node, named after its class,
    /// its values in its attributes and its children inside.
    /// </summary>
    public static class XMLReader
    {
        private static readonly Dictionary<string, string> s_propertyNames = new Dictionary<string, string>
        {
            { "visible", "IsVisible" }, { "line", "LineAttribute" }, { "fill", "FillAttribute" },
            { "endArrow", "EndArrowAttribute" }, { "text", "TextAttribute" }, { "content", "Text" },
            { "textPlacement", "AngleTextPlacement" }, { "keyword", "KeywordString" }
        };

        public static INode Read(XmlReader reader)
        {
            reader.MoveToContent();
            Type type = typeof(Node).Assembly.GetType(typeof(Node).Namespace + "." + reader.LocalName);
            if (type == null || !typeof(INode).IsAssignableFrom(type))
            {
                throw new XmlException("Unknown drawing node: " + reader.LocalName);
            }
            ConstructorInfo constructor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
            var node = (INode)constructor.Invoke(constructor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    SetAttribute(node, reader.LocalName, reader.Value);
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return node;
            }
            reader.ReadStartElement();
            while (reader.IsStartElement())
            {
                ((IGroup)node).AddChild(Read(reader));
            }
            reader.ReadEndElement();
            return node;
        }

        private static void SetAttribute(INode node, string name, string text)
        {
            if (name == "flags")
            {
                node.SetFlags((NodeFlags)Enum.Parse(typeof(NodeFlags), text));
                return;
            }
            string propertyName;
            if (!s_propertyNames.TryGetValue(name, out propertyName))
            {
                propertyName = char.ToUpperInvariant(name[0]) + name.Substring(1);
            }
            PropertyInfo property = node.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
            {
                return;
            }
            object value = Parse(property.PropertyType, text);
            if (property.CanWrite && property.GetSetMethod() != null)
            {
                property.SetValue(node, value);
            }
            else if (value is System.Collections.IList)
            {
                var list = (System.Collections.IList)property.GetValue(node);
                foreach (object item in (System.Collections.IList)value)
                {
                    list.Add(item);
                }
            }
            else
            {
                // A read-only data: its value is set in place.
                object data = property.GetValue(node);
                data.GetType().GetProperty("Value").SetValue(data, data.GetType().GetProperty("Value").PropertyType == typeof(Vector2)
                    ? (object)ParseVector(text) : ParseRect(text));
            }
        }

        private static object Parse(Type type, string text)
        {
            if (text == "none")
            {
                return null;
            }
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(double) || type == typeof(long) || type == typeof(int))
            {
                return Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Uri))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }
            if (type == typeof(Rect2))
            {
                return ParseRect(text);
            }
            if (type == typeof(IData<Vector2>))
            {
                if (text.StartsWith("=", StringComparison.Ordinal))
                {
                    string[] expressions = text.Substring(1).Split(';');
                    return new Vector2ExpressionXYData(expressions[0], expressions[1]);
                }
                return new Vector2ConstData(ParseVector(text));
            }
            if (type == typeof(IData<Rect2>))
            {
                return new Rect2ConstData(ParseRect(text));
            }
            if (type == typeof(IData<string>))
            {
                return text.StartsWith("timecode(", StringComparison.Ordinal)
                    ? (IData<string>)new TimeCodeData(long.Parse(text.Substring(9, text.Length - 10), CultureInfo.InvariantCulture))
                    : new StringConstData(text);
            }
            if (type == typeof(List<IData<Vector2>>))
            {
                return text.Split('|').Select(point => (IData<Vector2>)Parse(typeof(IData<Vector2>), point)).ToList();
            }
            string[] parts = text.Split(';');
            if (type == typeof(LineAttribute))
            {
                int space = text.IndexOf(' ');
                return new LineAttribute { StrokeThickness = double.Parse(text.Substring(0, space), CultureInfo.InvariantCulture), Stroke = ParseBrush(text.Substring(space + 1)) };
            }
            if (type == typeof(FillAttribute))
            {
                return new FillAttribute { FillBrush = ParseBrush(text) };
            }
            if (type == typeof(TextAttribute))
            {
                return new TextAttribute
                {
                    FontFamily = parts[0],
                    FontWeight = (FontWeight)Enum.Parse(typeof(FontWeight), parts[1]),
                    Italic = bool.Parse(parts[2]),
                    Underline = bool.Parse(parts[3]),
                    Size = double.Parse(parts[4], CultureInfo.InvariantCulture),
                    Stroke = ParseBrush(parts[5]),
                    HorizontalAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), parts[6]),
                    VerticalAlignment = (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), parts[7])
                };
            }
            if (type == typeof(ArrowAttribute))
            {
                return new ArrowAttribute
                {
                    ArrowType = (ArrowTypeEnum)Enum.Parse(typeof(ArrowTypeEnum), parts[0]),
                    Size = ParseVector(parts[1]),
                    RelativeHeadPosition = double.Parse(parts[2], CultureInfo.InvariantCulture)
                };
            }
            throw new XmlException("Drawing value of an unknown type: " + type);
        }

        private static Vector2 ParseVector(string text)
        {
            if (text == "invalid")
            {
                return new Vector2 { IsValid = false };
            }
            string[] parts = text.Split(' ');
            return new Vector2(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        private static Rect2 ParseRect(string text)
        {
            if (text == "invalid")
            {
                return new Rect2(false);
            }
            string[] parts = text.Split(' ');
            return new Rect2(ParseVector(parts[0] + " " + parts[1]), ParseVector(parts[2] + " " + parts[3]));
        }

        private static IBrush ParseBrush(string text)
        {
            if (text == "none")
            {
                return null;
            }
            // A component is a number or "=" and the expression it is computed from, whose commas
            // stand inside parentheses: the components part at the commas outside them.
            int depth = 0;
            string[] components = new string(text.Substring(5, text.Length - 6).Select(c => (depth += c == '(' ? 1 : c == ')' ? -1 : 0) == 0 && c == ',' ? '\n' : c).ToArray()).Split('\n');
            IData<double>[] rgba = components.Select(c => c.StartsWith("=", StringComparison.Ordinal) ? (IData<double>)new DoubleExpressionData(c.Substring(1)) : new DoubleConstData(double.Parse(c, CultureInfo.InvariantCulture))).ToArray();
            return new SolidColorBrush(new Color(rgba[0], rgba[1], rgba[2], rgba[3]));
        }
    }
}
