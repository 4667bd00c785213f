/*
 * AttachedFile adds one optional string, DownloadURLRemote, to the base file description item, and
 * carries it through deep copies and embedded XML. DeepCopy copies it only to another
 * AttachedFile. The XML hooks read and write it as a "dr" element, and an empty value is not
 * written.
 */
using System;
using System.Xml;

namespace Renmevik.Library.Data
{
    /// <remarks>Document projection of the base FileDescriptionItem.</remarks>
    public class AttachedFile : Base.FileDescriptionItem
    {
        private const string DOWNLOADURLREMOTE_ELEMENT_NAME = "dr";

        /// <summary>
        /// Hands the shared DocumentFactory singleton to the protected constructor.
        /// </summary>
        public AttachedFile()
            : this(DocumentFactory.Instance)
        { }

        public string DownloadURLRemote { get; set; }

        #region Constructors (protected internal)
        protected internal AttachedFile(Base.IElementFactory factory)
            : base(factory)
        { }
        #endregion

        #region Deep copy
        protected override void DerivedDeepCopyTo(Base.FileDescriptionItem target)
        {
            // A target of any other FileDescriptionItem type is left unchanged by this hook.
            AttachedFile mTarget = target as AttachedFile;
            if (mTarget != null)
            {
                mTarget.DownloadURLRemote = this.DownloadURLRemote;
            }
        }
        #endregion

        #region XmlSerializer Methods

        protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            // Read elements that were added by derived class
            if (xmlReader.IsStartElement(DOWNLOADURLREMOTE_ELEMENT_NAME))
            {
                // ReadElementContentAsString consumes the whole "dr" element, so the reader moves
                // past it. Returning true marks the element as handled, and false leaves the
                // reader where it was.
                this.DownloadURLRemote = xmlReader.ReadElementContentAsString();
                return true;
            }
            return false;
        }

        protected override void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
            // A null or empty value writes nothing. When read back, the property keeps its
            // default, so an empty string returns as null on a new instance.
            if (!String.IsNullOrEmpty(this.DownloadURLRemote))
                writer.WriteElementString(DOWNLOADURLREMOTE_ELEMENT_NAME, this.DownloadURLRemote);
        }

        #endregion
    }
}
