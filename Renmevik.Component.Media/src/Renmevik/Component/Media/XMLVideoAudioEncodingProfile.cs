namespace Renmevik.Component.Media
{
    /// <summary>
    /// A video encoding profile read from its XML (see VideoAudioEncodingProfile), which it keeps
    /// with where it came from and the copyright signature to overlay.
    /// </summary>
    public class XMLVideoAudioEncodingProfile : VideoAudioEncodingProfile
    {
        public XMLVideoAudioEncodingProfile(byte[] xml, bool fromWeb, string softwareCopyrightSignature)
            : base(ReadElement(xml))
        {
            Xml = xml;
            FromWeb = fromWeb;
            SoftwareCopyrightSignature = softwareCopyrightSignature;
        }

        public byte[] Xml { get; private set; }

        public bool FromWeb { get; private set; }

        public string SoftwareCopyrightSignature { get; private set; }
    }
}
