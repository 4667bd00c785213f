using System;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// Short-element helpers shared by the element readers and writers.
    /// </summary>
    internal static class XmlHelper
    {
        public static void Write(XmlWriter writer, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                writer.WriteElementString(name, value);
            }
        }

        public static void Write(XmlWriter writer, string name, Uri value)
        {
            if (value != null)
            {
                writer.WriteElementString(name, value.OriginalString);
            }
        }

        public static void Write(XmlWriter writer, string name, long value)
        {
            writer.WriteElementString(name, XmlConvert.ToString(value));
        }

        public static void Write(XmlWriter writer, string name, DateTime value)
        {
            writer.WriteElementString(name, XmlConvert.ToString(value, XmlDateTimeSerializationMode.RoundtripKind));
        }

        public static string ReadString(XmlReader reader)
        {
            return reader.ReadElementContentAsString();
        }

        public static Uri ReadUri(XmlReader reader)
        {
            Uri uri;
            Uri.TryCreate(reader.ReadElementContentAsString(), UriKind.RelativeOrAbsolute, out uri);
            return uri;
        }

        public static long ReadLong(XmlReader reader)
        {
            return XmlConvert.ToInt64(reader.ReadElementContentAsString());
        }

        public static DateTime ReadDate(XmlReader reader)
        {
            return XmlConvert.ToDateTime(reader.ReadElementContentAsString(), XmlDateTimeSerializationMode.RoundtripKind);
        }

        /// <summary>
        /// Reads the children of the current element: each one goes to readChild, which returns
        /// false for an element it does not know; such an element is skipped.
        /// </summary>
        public static void ReadChildren(XmlReader reader, Func<XmlReader, bool> readChild)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.ReadStartElement();
            while (reader.IsStartElement())
            {
                if (!readChild(reader) && reader.IsStartElement())
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
    }
}
