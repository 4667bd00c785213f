/*
 * Drawing adds an optional remote image URI to the base drawing. It copies the URI in deep copies
 * and stores it as a "ur" element in embedded XML. Reading parses the text with Uri.TryCreate, so
 * text that cannot be parsed becomes null. Writing leaves the element out when the URI is null.
 */
using System;
using System.Xml;

namespace Renmevik.Library.Data
{
    /// <remarks>Document projection of the base Drawing.</remarks>
    public class Drawing : Base.Drawing
    {
        /// <summary>
        /// Uses the same element name, "ur", as the URL element in AudioComment.
        /// </summary>
        private const string IMAGEURIREMOTE_ELEMENT_NAME = "ur";
        private Uri m_imageUriRemote;

        public Drawing()
            : this(DocumentFactory.Instance)
        { }

        public Uri ImageUriRemote
        {
            get => m_imageUriRemote;
            set => m_imageUriRemote = value;
        }
        #region Constructors (protected internal)
        protected internal Drawing(Base.IElementFactory factory)
            : base(factory)
        { }
        #endregion

        #region Deep copy
        protected override void DerivedDeepCopyTo(Base.Drawing target)
        {
            // A Drawing target gets the same immutable Uri reference. Other targets are left
            // unchanged.
            Drawing mTarget = target as Drawing;
            if (mTarget != null)
            {
                mTarget.ImageUriRemote = ImageUriRemote;
            }
        }
        #endregion

        #region XmlSerializer Methods

        protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            if (xmlReader.IsStartElement(IMAGEURIREMOTE_ELEMENT_NAME))
            {
                // If parsing fails, the out parameter sets the field to null, but true is still
                // returned because the element was consumed.
                Uri.TryCreate(xmlReader.ReadElementContentAsString(), UriKind.RelativeOrAbsolute, out m_imageUriRemote);
                return true;
            }
            return false;
        }

        protected override void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
            if (m_imageUriRemote != null)
            {
                // Writes the canonical Uri.ToString form, which may differ from the text that was
                // read.
                writer.WriteElementString(IMAGEURIREMOTE_ELEMENT_NAME, m_imageUriRemote.ToString());
            }
        }
        #endregion
    }
}
