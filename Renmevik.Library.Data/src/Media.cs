/*
 * Media adds three optional remote strings to the base media element: a preview URL, a local URL
 * and a thumbnail. Deep copy copies all three to another Media. The embedded XML hooks map them to
 * "pdr", "lor" and "tr". Reading handles one matching element per call. Writing emits each
 * non-empty value in a fixed order.
 */
using System;
using Renmevik.Library.Base;
using System.Xml;

namespace Renmevik.Library.Data
{
    /// <remarks>Document projection of the base Media.</remarks>
    public class Media : Base.Media
    {
        private const string PDPREVIEWURLREMOTE_ELEMENT_NAME = "pdr";
        private const string LOCALURLREMOTE_ELEMENT_NAME = "lor";
        /// <summary>
        /// Shares the element name "tr" with Scene, Segment and DeviceTrackProperty.
        /// </summary>
        private const string THUMBNAILREMOTE_ELEMENT_NAME = "tr";

        /// <summary>
        /// Calls the base constructor directly with the shared factory, which has the same effect
        /// as the protected constructor below.
        /// </summary>
        public Media() : base(DocumentFactory.Instance) { }

        public string PreviewPDURLRemote { get; set; }
        public string LocalURLRemote { get; set; }
        public string ThumbnailRemote { get; set; }

        /// <summary>
        /// Adds no visitor work for the remote strings; the visit does nothing further here.
        /// </summary>
        protected override void DerivedAccept(ILocalVisitor localToAssemblyVisitor)
        {
        }

        protected override void DerivedDeepCopyTo(Base.Media target)
        {
            Media mTarget = target as Media;
            if (mTarget != null)
            {
                // All three strings are copied together, so a Media target ends up with exactly
                // this element's values, including nulls.
                mTarget.PreviewPDURLRemote = this.PreviewPDURLRemote;
                mTarget.LocalURLRemote = this.LocalURLRemote;
                mTarget.ThumbnailRemote = this.ThumbnailRemote;
            }
        }

        /// <summary>
        /// The checks run in order, and each call consumes at most one element. Three sibling
        /// elements therefore take three calls, each returning true.
        /// </summary>
        protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            // Read elements that were added by derived class
            if (xmlReader.IsStartElement(PDPREVIEWURLREMOTE_ELEMENT_NAME))
            {
                PreviewPDURLRemote = xmlReader.ReadElementContentAsString();
                return true;
            }
            else if (xmlReader.IsStartElement(LOCALURLREMOTE_ELEMENT_NAME))
            {
                LocalURLRemote = xmlReader.ReadElementContentAsString();
                return true;
            }
            else if (xmlReader.IsStartElement(THUMBNAILREMOTE_ELEMENT_NAME))
            {
                ThumbnailRemote = xmlReader.ReadElementContentAsString();
                return true;
            }
            return false;
        }

        protected override void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
            // Each field is skipped when null or empty. For example, if only ThumbnailRemote is
            // set, the output is a single <tr> element.
            if (!String.IsNullOrEmpty(this.PreviewPDURLRemote))
            {
                writer.WriteElementString(PDPREVIEWURLREMOTE_ELEMENT_NAME, this.PreviewPDURLRemote);
            }

            if (!String.IsNullOrEmpty(this.LocalURLRemote))
            {
                writer.WriteElementString(LOCALURLREMOTE_ELEMENT_NAME, this.LocalURLRemote);
            }

            if (!String.IsNullOrEmpty(this.ThumbnailRemote))
            {
                writer.WriteElementString(THUMBNAILREMOTE_ELEMENT_NAME, this.ThumbnailRemote);
            }
        }

        #region Constructors for Children (protected internal)
        protected internal Media(IElementFactory factory) : base(factory) { }
        #endregion
    }
}
