/*
 * Extends the base document with a database Id, an upload URL and three remote media strings, and
 * handles their XML forms and file persistence. WriteXml and ReadXml wrap the base content in a
 * "dd" element followed by the optional upload URL and the Id. The embedded hooks add the upload
 * URL and the remote media strings to the base's embedded form. SaveToFile writes a
 * "PublishedDocument" root carrying a "v" attribute around that embedded form. ReadFromFile checks
 * that root, reads the embedded form back, then gives each segment and scene lacking a signature a
 * new one.
 */
using System;
using Renmevik.Library.Base;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;

namespace Renmevik.Library.Data
{
    /// <remarks>Document projection of the base Document.</remarks>
    [XmlSchemaProvider("GetSchema")]
    public class Document : Base.Document
    {
        #region Constants
        /// <summary>
        /// Name of the root element of a saved file; ReadFullDocumentFromReader throws unless the
        /// reader is positioned on it.
        /// </summary>
        protected const string PERSIST_SIGNATURE = "PublishedDocument";
        /// <summary>
        /// Written as the "v" attribute of the saved root by SaveToFile.
        /// </summary>
        protected const int CURRENT_VERSION_NBR = 2;
        /// <summary>
        /// These short element names are what appears in written XML, so changing one stops data
        /// already written from being read back.
        /// </summary>
        const string URL_OF_UPLOAD_DOC_ELEMENT_NAME = "uu";
        const string LOCAL_DBID_ELEMENT_NAME = "li";
        const string THUMBNAILREMOTE_ELEMENT_NAME = "to";
        const string TRAILERREMOTE_ELEMENT_NAME = "ai";
        const string MEDIAROOTDIRREMOTE_NAME = "mrr";
        const string TOP_ELEMENT_NAME = "dd";
        /// <summary>
        /// Compared case-insensitively by CheckIsValidFilepath.
        /// </summary>
        const string FILE_EXTENSION = ".dfp";
        const string VERSION_ATTR_NAME = "v";
        #endregion

        #region Constructors
        /// <summary>
        /// Public instances are built with the shared DocumentFactory instance; subclasses can pass
        /// their own factory through the protected internal constructor.
        /// </summary>
        public Document() : base(DocumentFactory.Instance) { }
        #endregion

        #region XmlSchemaProvider
        /// <summary>
        /// Named by the XmlSchemaProvider attribute, so the schema reported for this type is the
        /// base document's schema.
        /// </summary>
        public static XmlQualifiedName GetSchema(XmlSchemaSet schemaSet)
        {
            return Base.Document.GetSchema(schemaSet);
        }
        #endregion

        #region Various Properties
        /// <summary>
        /// Settable only inside this assembly or through SetId; written by WriteXml but not by the
        /// embedded form.
        /// </summary>
        public long Id { get; internal set; }
        public string UrlOfUploadedInstance { get; set; }
        public string ThumbnailRemote { get; set; }
        public string TrailerRemote { get; set; }
        public string MediaRootDirRemote { get; set; }
        #endregion

        #region File validation
        /// <summary>
        /// Checks only the extension of the path, not the file's content, and uses no instance
        /// state.
        /// </summary>
        public bool IsADocumentFile(string filepath)
        {
            return CheckIsValidFilepath(filepath);
        }

        public static string PersistencyFileExtension => FILE_EXTENSION;
        #endregion

        #region Serialization
        /// <summary>
        /// Output shape: &lt;dd&gt;, the base content, &lt;uu&gt; only when the upload URL is
        /// non-empty, then &lt;li&gt; holding Id (0 when never set). The remote media strings are
        /// not written in this form.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            // Element (not embedded)
            writer.WriteStartElement(TOP_ELEMENT_NAME);
            {
                base.WriteXml(writer);

                // Element with link toward DB (should only exist in XML stored on the server)
                if (!String.IsNullOrEmpty(this.UrlOfUploadedInstance))
                {
                    writer.WriteElementString(URL_OF_UPLOAD_DOC_ELEMENT_NAME, this.UrlOfUploadedInstance);
                }

                writer.WriteStartElement(LOCAL_DBID_ELEMENT_NAME);
                {
                    writer.WriteValue(Id);
                }
                writer.WriteEndElement();
            }
            // End element
            writer.WriteEndElement();
        }

        /// <summary>
        /// Accepts &lt;dd&gt; directly or nested one level inside any wrapper element, for example
        /// &lt;Wrapper&gt;&lt;dd&gt;...&lt;/dd&gt;&lt;/Wrapper&gt;. The optional children must come
        /// in the order WriteXml uses, since each check looks only at the current element.
        /// </summary>
        public override void ReadXml(XmlReader xmlReader)
        {
            // True when the reader sits on anything other than <dd>, which is then treated as a
            // wrapper to step into.
            bool hasHeaderTag = !xmlReader.IsStartElement(TOP_ELEMENT_NAME);

            if (hasHeaderTag)
            {
                xmlReader.ReadStartElement();
            }

            // After stepping into a wrapper, its first child must be <dd>; anything else throws.
            if (!xmlReader.IsStartElement(TOP_ELEMENT_NAME))
                throw new XmlException($"Expected element missing: {TOP_ELEMENT_NAME} element expected");

            // Element (not embedded)
            xmlReader.ReadStartElement(TOP_ELEMENT_NAME);
            {
                base.ReadXml(xmlReader);

                // Absent when WriteXml skipped an empty URL, in which case the property keeps its
                // current value.
                if (xmlReader.IsStartElement(URL_OF_UPLOAD_DOC_ELEMENT_NAME))
                {
                    this.UrlOfUploadedInstance = xmlReader.ReadElementContentAsString();
                }

                if (xmlReader.IsStartElement(LOCAL_DBID_ELEMENT_NAME))
                {
                    Id = xmlReader.ReadElementContentAsLong();
                }
            }
            // Closes </dd>, then the wrapper's end tag if one was opened, leaving the reader after
            // the whole fragment.
            xmlReader.ReadEndElement();
            if (hasHeaderTag)
            {
                xmlReader.ReadEndElement();
            }
        }

        public void SaveToFile(string filepath)
        {
            // The XmlTextWriter creates the file at the path, replacing any existing file.
            using (var xtw = new XmlTextWriter(filepath, System.Text.Encoding.UTF8))
            {
                xtw.WriteStartDocument();
                // The root is never closed explicitly; WriteEndDocument closes it along with any
                // element still open.
                xtw.WriteStartElement(PERSIST_SIGNATURE);

                xtw.WriteAttributeString(VERSION_ATTR_NAME, CURRENT_VERSION_NBR.ToString());

                // Writes the embedded form, which includes the output of DerivedWriteXmlAsEmbedded
                // but no Id.
                FullWriteXmlAsEmbedded(xtw);

                xtw.WriteEndDocument();

                xtw.Flush();
                xtw.Close();
            }
        }

        public void ReadFromFile(string filePath)
        {
            var settings = new XmlReaderSettings
            {
                CloseInput = true
            };
            // Opens the file read-only, so the file must already exist; CloseInput makes the
            // reader close the stream when disposed, and the outer using disposes it too.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            using (var xr = XmlReader.Create(stream, settings))
            {
                ReadFullDocumentFromReader(xr);
            }
        }
        #endregion

        #region GetDocumentInfoList
        /// <summary>
        /// IsStartElement first skips an XML declaration and whitespace, so the reader may start at
        /// the top of the file. A missing or non-integer "v" throws before any content is read.
        /// </summary>
        public void ReadFullDocumentFromReader(XmlReader xmlReader)
        {
            var reader = xmlReader;
            if (!reader.IsStartElement(PERSIST_SIGNATURE))
            {
                throw new XmlException("Bad (or missing) signature when deserializing document");
            }

            int version = 0;
            if (!int.TryParse(reader.GetAttribute(VERSION_ATTR_NAME), out version))
                throw new XmlException("Missing version number when deserializing document");

            // Steps inside the root so the embedded reader sees the document's own elements, then
            // consumes the root's end tag.
            reader.ReadStartElement();
            {
                base.FullReadXmlAsEmbedded(reader);
            }
            reader.ReadEndElement();

            // Runs after reading so scenes and segments stored without signatures still end up
            // with one.
            NormalizeSceneAndSegmentSignature();
        }

        /// <summary>
        /// Reads only the base content, with no &lt;dd&gt; wrapper, no upload URL and no Id, and
        /// skips signature normalization.
        /// </summary>
        public void ReadForeignDocumentFromReader(XmlReader xmlReader)
        {
            base.ReadXml(xmlReader);
        }
        #endregion

        #region Base implementation
        /// <summary>
        /// Adds nothing to the base visit for this type.
        /// </summary>
        protected override void DerivedAccept(ILocalVisitor localToAssemblyVisitor)
        {
        }

        /// <summary>
        /// Copies this type's fields only when the target is this Document type or a subclass;
        /// other targets receive nothing here.
        /// </summary>
        protected override void DerivedDeepCopyTo(Base.Document target)
        {
            if (target is Document document)
            {
                document.UrlOfUploadedInstance = UrlOfUploadedInstance;
                document.ThumbnailRemote = ThumbnailRemote;
                document.TrailerRemote = TrailerRemote;
                document.MediaRootDirRemote = MediaRootDirRemote;
                document.Id = Id;
            }
        }

        /// <summary>
        /// Consumes one recognized element and returns true; returns false without moving the
        /// reader when the current element is none of the four.
        /// </summary>
        protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            if (xmlReader.IsStartElement(URL_OF_UPLOAD_DOC_ELEMENT_NAME))
            {
                UrlOfUploadedInstance = xmlReader.ReadElementContentAsString();
                return true;
            }
            else if (xmlReader.IsStartElement(THUMBNAILREMOTE_ELEMENT_NAME))
            {
                ThumbnailRemote = xmlReader.ReadElementContentAsString();
                return true;
            }
            else if (xmlReader.IsStartElement(TRAILERREMOTE_ELEMENT_NAME))
            {
                TrailerRemote = xmlReader.ReadElementContentAsString();
                return true;
            }
            else if (xmlReader.IsStartElement(MEDIAROOTDIRREMOTE_NAME))
            {
                MediaRootDirRemote = xmlReader.ReadElementContentAsString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each value is written only when non-empty, so reading back leaves the absent properties
        /// unchanged; no Id is written in this form.
        /// </summary>
        protected override void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
            if (!String.IsNullOrEmpty(this.UrlOfUploadedInstance))
            {
                writer.WriteElementString(URL_OF_UPLOAD_DOC_ELEMENT_NAME, this.UrlOfUploadedInstance);
            }

            if (!String.IsNullOrEmpty(ThumbnailRemote))
            {
                writer.WriteElementString(THUMBNAILREMOTE_ELEMENT_NAME, ThumbnailRemote);
            }

            if (!String.IsNullOrEmpty(TrailerRemote))
            {
                writer.WriteElementString(TRAILERREMOTE_ELEMENT_NAME, TrailerRemote);
            }

            if (!String.IsNullOrEmpty(MediaRootDirRemote))
            {
                writer.WriteElementString(MEDIAROOTDIRREMOTE_NAME, MediaRootDirRemote);
            }
        }
        #endregion

        #region Constructors for Children (protected internal)
        /// <summary>
        /// Lets subclasses supply a different element factory.
        /// </summary>
        protected internal Document(IElementFactory factory) : base(factory) { }
        #endregion

        #region Protected members
        protected void SetId(long id)
        {
            Id = id;
        }
        /// <summary>
        /// Replaces the Uuid inherited from the base document.
        /// </summary>
        protected void OverrideGuid(Guid newGuid)
        {
            Uuid = newGuid;
        }
        #endregion

        #region Private members
        /// <summary>
        /// Path.GetExtension returns the last extension with its dot, so "a.DFP" matches, while
        /// "a.dfp.bak" and a path with no extension do not.
        /// </summary>
        private static bool CheckIsValidFilepath(string filepath)
        {
            string fileExtension = System.IO.Path.GetExtension(filepath);
            return string.IsNullOrEmpty(fileExtension)
                ? false
                : string.Compare(fileExtension, FILE_EXTENSION, true) == 0;
        }

        /// <summary>
        /// Each segment or scene without a signature gets a new one from the factory, dated with
        /// the document's Date and ModifiedDate; existing signatures are left untouched.
        /// </summary>
        private void NormalizeSceneAndSegmentSignature()
        {
            // Make sure that all segments have a signature
            foreach (var segment in Segments)
            {
                if (null == segment.Signature)
                {
                    segment.Signature = DocumentFactory.Instance.CreateAuthorSignature();
                    segment.Signature.CreationDate = Date;
                    segment.Signature.ModifiedDate = ModifiedDate;
                }
            }

            // Make sure that all scenes have a signature
            foreach (var scene in Scenes)
            {
                if (null == scene.Signature)
                {
                    scene.Signature = DocumentFactory.Instance.CreateAuthorSignature();
                    scene.Signature.CreationDate = Date;
                    scene.Signature.ModifiedDate = ModifiedDate;
                }
            }
        }
        #endregion
    }
}
