using System.Globalization;
using System.Windows;
using System.Xml;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Encoding of a video with sound. A VideoSize of 0 x 0 keeps the size of the source.
    /// </summary>
    public class VideoAudioEncodingProfile : IVideoAudioEncodingProfile, IAudioEncodingProfile
    {
        public VideoAudioEncodingProfile(string id, string name, MediaContainerType mediaContainerType, int width, int height, int videoKbps, int audioKbps, int keyFrameInterval)
        {
            Id = id;
            Name = name;
            MediaContainerType = mediaContainerType;
            VideoSize = new Size(width, height);
            VideoKbps = videoKbps;
            AudioKbps = audioKbps;
            KeyFrameInterval = keyFrameInterval;
        }

        /// <summary>
        /// Reads a profile from the attributes of an XML element, as an uploader's settings give
        /// it: &lt;VideoAudioEncodingProfile Id="..." Name="..." MediaContainerType="Mpeg4"
        /// Width="960" Height="540" VideoKbps="1500" AudioKbps="64" KeyFrameInterval="30"/&gt;.
        /// </summary>
        protected VideoAudioEncodingProfile(XmlElement element)
            : this(element.GetAttribute("Id"), element.GetAttribute("Name"), ReadContainer(element), ReadInt(element, "Width"), ReadInt(element, "Height"), ReadInt(element, "VideoKbps"), ReadInt(element, "AudioKbps"), ReadInt(element, "KeyFrameInterval"))
        {
        }

        public static VideoAudioEncodingProfile CreateFromXml(byte[] xml, bool fromWeb, string softwareCopyrightSignature)
        {
            return new XMLVideoAudioEncodingProfile(xml, fromWeb, softwareCopyrightSignature);
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public MediaContainerType MediaContainerType { get; set; }

        public AudioFormatType AudioFormatType { get; set; }

        public Size VideoSize { get; set; }

        public int VideoKbps { get; private set; }

        public int AudioKbps { get; private set; }

        public int KeyFrameInterval { get; private set; }

        protected static XmlElement ReadElement(byte[] xml)
        {
            XmlDocument document = new XmlDocument();
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(xml))
            {
                document.Load(stream);
            }
            return document.DocumentElement;
        }

        private static MediaContainerType ReadContainer(XmlElement element)
        {
            string value = element.GetAttribute("MediaContainerType");
            return string.IsNullOrEmpty(value) ? MediaContainerType.Mpeg4 : (MediaContainerType)System.Enum.Parse(typeof(MediaContainerType), value);
        }

        private static int ReadInt(XmlElement element, string name)
        {
            string value = element.GetAttribute(name);
            return string.IsNullOrEmpty(value) ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
