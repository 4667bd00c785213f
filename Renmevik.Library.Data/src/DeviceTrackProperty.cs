/*
 * DeviceTrackProperty adds a remote thumbnail string to the base device track property. It copies
 * the string in deep copies and stores it as a "tr" element in embedded XML. Writing is skipped
 * only when the value is null, so an empty string is still written.
 */
using System.Xml;

namespace Renmevik.Library.Data
{
    /// <remarks>Document projection of the base DeviceTrackProperty.</remarks>
    public class DeviceTrackProperty : Base.DeviceTrackProperty
    {
        private const string THUMBNAILREMOTE_ELEMENT_NAME = "tr";
        /// <summary>
        /// Backing field for ThumbnailRemote. The read hook also sets it directly.
        /// </summary>
        private string m_thumbgnailRemote;

        public DeviceTrackProperty()
            : this(DocumentFactory.Instance)
        { }

        public string ThumbnailRemote
        {
            get => m_thumbgnailRemote;
            set => m_thumbgnailRemote = value;
        }

        #region Constructors (protected internal)
        protected internal DeviceTrackProperty(Base.IElementFactory factory)
            : base(factory)
        {
        }
        #endregion

        #region Deep copy
        protected override void DerivedDeepCopyTo(Base.DeviceTrackProperty target)
        {
            // Copies only when the target is also this type, using an "is" check followed by a
            // cast. Other targets are left unchanged.
            if (target is DeviceTrackProperty)
            {
                DeviceTrackProperty mTarget = (DeviceTrackProperty)target;
                mTarget.ThumbnailRemote = ThumbnailRemote;
            }
        }
        #endregion

        #region XmlSerializer Methods

        protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            // Read elements that were added by derived class
            if (xmlReader.IsStartElement(THUMBNAILREMOTE_ELEMENT_NAME))
            {
                // An empty <tr/> element reads as "", not null.
                m_thumbgnailRemote = xmlReader.ReadElementContentAsString();
                return true;
            }
            return false;
        }

        protected override void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
            // Only null is skipped here. An empty string is written as an empty "tr" element and
            // reads back as "", so it survives a round trip unlike in the sibling classes.
            if (m_thumbgnailRemote != null)
            {
                writer.WriteElementString(THUMBNAILREMOTE_ELEMENT_NAME, m_thumbgnailRemote);
            }
        }
        #endregion
    }
}
