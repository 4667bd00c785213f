/*
 * Scene adds an Id and a remote thumbnail string to the base scene. Deep copy copies both to
 * another Scene. The embedded XML hooks store only the thumbnail, as "tr", and leave it out when
 * empty. Id is not read or written by these hooks.
 */
using System;
using Renmevik.Library.Base;
using System.Xml;

namespace Renmevik.Library.Data
{
    /// <remarks>Document projection of the base Scene.</remarks>
    public class Scene : Base.Scene
    {
        const string THUMBNAILREMOTE_ELEMENT_NAME = "tr";

        public Scene() : this(DocumentFactory.Instance) { }

        /// <summary>
        /// Only this assembly or subclasses can set Id, and deep copy is one of the places that
        /// does.
        /// </summary>
        public long Id { get; protected internal set; }
        public string ThumbnailRemote { get; set; }

        #region Constructors for Children (protected internal)
        protected internal Scene(IElementFactory factory) : base(factory) { }
        #endregion

        #region Deep copy
        protected override void DerivedDeepCopyTo(Base.Scene target)
        {
            Scene mScene = target as Scene;
            if (mScene != null)
            {
                // Both the Id and the thumbnail are copied, so the copy keeps the source's
                // identity value.
                mScene.Id = Id;
                mScene.ThumbnailRemote = ThumbnailRemote;
            }
        }
        #endregion

        #region XmlSerializer Methods

        protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            // Read elements that were added by derived class
            if (xmlReader.IsStartElement(THUMBNAILREMOTE_ELEMENT_NAME))
            {
                // Consumes the "tr" element and reports it as handled. Other elements are left for
                // the caller.
                ThumbnailRemote = xmlReader.ReadElementContentAsString();
                return true;
            }
            return false;
        }

        protected override void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
            // A null or empty thumbnail writes nothing, so after a round trip it stays at its
            // default value, null.
            if (!String.IsNullOrEmpty(this.ThumbnailRemote))
                writer.WriteElementString(THUMBNAILREMOTE_ELEMENT_NAME, this.ThumbnailRemote);
        }
        #endregion
    }
}
