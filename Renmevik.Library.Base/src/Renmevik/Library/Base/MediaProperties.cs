using System;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// Properties of a video file: size, duration (ticks) and frame type.
    /// </summary>
    public class MediaProperties
    {
        public enum FrameTypeKind
        {
            Progressive,
            Interlaced
        }

        public int Width { get; set; }
        public int Height { get; set; }
        public long Duration { get; set; }
        public FrameTypeKind FrameType { get; set; }

        public void DeepCopyTo(MediaProperties target)
        {
            target.Width = Width;
            target.Height = Height;
            target.Duration = Duration;
            target.FrameType = FrameType;
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("vp");
            writer.WriteAttributeString("w", XmlConvert.ToString(Width));
            writer.WriteAttributeString("h", XmlConvert.ToString(Height));
            writer.WriteAttributeString("d", XmlConvert.ToString(Duration));
            writer.WriteAttributeString("f", FrameType.ToString());
            writer.WriteEndElement();
        }

        internal static MediaProperties ReadXml(XmlReader reader)
        {
            var properties = new MediaProperties
            {
                Width = XmlConvert.ToInt32(reader.GetAttribute("w")),
                Height = XmlConvert.ToInt32(reader.GetAttribute("h")),
                Duration = XmlConvert.ToInt64(reader.GetAttribute("d")),
                FrameType = (FrameTypeKind)Enum.Parse(typeof(FrameTypeKind), reader.GetAttribute("f"))
            };
            reader.Skip();
            return properties;
        }
    }
}
