using System;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// Properties of a video file: size, duration (ticks), frame type and frame rate (0 when unknown).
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
        public double FramesPerSecond { get; set; }

        public void DeepCopyTo(MediaProperties target)
        {
            target.Width = Width;
            target.Height = Height;
            target.Duration = Duration;
            target.FrameType = FrameType;
            target.FramesPerSecond = FramesPerSecond;
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("vp");
            writer.WriteAttributeString("w", XmlConvert.ToString(Width));
            writer.WriteAttributeString("h", XmlConvert.ToString(Height));
            writer.WriteAttributeString("d", XmlConvert.ToString(Duration));
            writer.WriteAttributeString("f", FrameType.ToString());
            writer.WriteAttributeString("r", XmlConvert.ToString(FramesPerSecond));
            writer.WriteEndElement();
        }

        internal static MediaProperties ReadXml(XmlReader reader)
        {
            var properties = new MediaProperties
            {
                Width = XmlConvert.ToInt32(reader.GetAttribute("w")),
                Height = XmlConvert.ToInt32(reader.GetAttribute("h")),
                Duration = XmlConvert.ToInt64(reader.GetAttribute("d")),
                FrameType = (FrameTypeKind)Enum.Parse(typeof(FrameTypeKind), reader.GetAttribute("f")),
                FramesPerSecond = reader.GetAttribute("r") != null ? XmlConvert.ToDouble(reader.GetAttribute("r")) : 0.0
            };
            reader.Skip();
            return properties;
        }
    }
}
