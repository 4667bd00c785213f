/*
 * Segment adds an Id and a remote thumbnail string to the base segment, in the same way Scene does
 * for scenes. Deep copy copies both to another Segment. The embedded XML hooks carry only the
 * thumbnail, as a "tr" element, so Id does not pass through these hooks.
 */
using System;
using Renmevik.Library.Base;
using System.Xml;

namespace Renmevik.Library.Data
{
    /// <remarks>Document projection of the base Segment.</remarks>
    public class Segment : Base.Segment
    {
        const string THUMBNAILREMOTE_ELEMENT_NAME = "tr";

        public Segment() : this(DocumentFactory.Instance) { }

        /// <summary>
        /// Its setter is limited to this assembly and subclasses. Deep copy sets it on the target.
        /// </summary>
        public long Id { get; protected internal set; }
        public string ThumbnailRemote { get; set; }

        #region Constructors for Children (protected internal)
        protected internal Segment(IElementFactory factory) : base(factory) { }
        #endregion

        #region Deep copy
        protected override void DerivedDeepCopyTo(Base.Segment target)
        {
            // A target that is not a Segment keeps its own Id and thumbnail.
            Segment mSegment = target as Segment;
            if (mSegment != null)
            {
                mSegment.Id = Id;
                mSegment.ThumbnailRemote = ThumbnailRemote;
            }
        }
        #endregion

        #region XmlSerializer Methods

        protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            // Read elements that were added by derived class
            if (xmlReader.IsStartElement(THUMBNAILREMOTE_ELEMENT_NAME))
            {
                // The whole "tr" element is consumed, and true tells the caller it was handled
                // here.
                ThumbnailRemote = xmlReader.ReadElementContentAsString();
                return true;
            }
            return false;
        }

        protected override void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
            // An empty thumbnail is left out of the XML. Reading an element without "tr" leaves
            // ThumbnailRemote null.
            if (!String.IsNullOrEmpty(this.ThumbnailRemote))
                writer.WriteElementString(THUMBNAILREMOTE_ELEMENT_NAME, this.ThumbnailRemote);
        }
        #endregion
    }
}
