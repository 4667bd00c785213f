/*
 * Extends the base tagging template with a database Id and handles its XML and file persistence.
 * WriteXml and ReadXml wrap the base content in a "tt" element followed by the Id. The embedded
 * hooks add nothing, so a saved file carries no Id. SaveToFile writes a "TaggingTemplate" root
 * with a "v" attribute around the embedded form, and ReadFromFile checks that root and reads the
 * embedded form back.
 */
using System;
using Renmevik.Library.Base;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace Renmevik.Library.Data
{
    /// <remarks>Document projection of the base TaggingTemplate.</remarks>

    public class TaggingTemplate : Base.TaggingTemplate
    {
        #region Constants
        /// <summary>
        /// ReadFromFile throws unless the file's root element has this name.
        /// </summary>
        protected const string PERSIST_SIGNATURE = "TaggingTemplate";
        protected const int CURRENT_VERSION_NBR = 1;
        const string LOCAL_DBID_ELEMENT_NAME = "li";
        const string TOP_ELEMENT_NAME = "tt";
        const string FILE_EXTENSION = ".dft";
        const string VERSION_ATTR_NAME = "v";
        #endregion

        #region Constructors
        /// <summary>
        /// Public instances use the shared DocumentFactory and the XMLKind template kind.
        /// </summary>
        public TaggingTemplate()
            : base(DocumentFactory.Instance, TaggingTemplateKindEnum.XMLKind)
        {
        }
        #endregion

        #region Various Properties
        /// <summary>
        /// Written only by WriteXml; reading a saved file leaves it at its previous value.
        /// </summary>
        public long Id { get; internal set; }
        #endregion

        #region File validation
        public bool IsATaggingTemplateFile(string filepath)
        {
            return CheckIsValidFilepath(filepath);
        }

        public static string PersistencyFileExtension => FILE_EXTENSION;
        #endregion

        #region Serialization
        /// <summary>
        /// Output shape: &lt;tt&gt;, the base content, then &lt;li&gt; holding Id (0 when never
        /// set).
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            // Element (not embedded)
            writer.WriteStartElement(TOP_ELEMENT_NAME);
            {
                base.WriteXml(writer);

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
        /// Accepts &lt;tt&gt; directly or nested one level inside any wrapper, for example
        /// &lt;Wrapper&gt;&lt;tt&gt;...&lt;/tt&gt;&lt;/Wrapper&gt;; the wrapper's end tag is
        /// consumed as well.
        /// </summary>
        public override void ReadXml(XmlReader xmlReader)
        {
            bool hasHeaderTag = !xmlReader.IsStartElement(TOP_ELEMENT_NAME);

            if (hasHeaderTag)
            {
                xmlReader.ReadStartElement();
            }

            // After stepping into a wrapper, its first child must be <tt>; anything else throws.
            if (!xmlReader.IsStartElement(TOP_ELEMENT_NAME))
                throw new XmlException(String.Format("Expected element missing: {0} element expected", TOP_ELEMENT_NAME));

            // Element (not embedded)
            xmlReader.ReadStartElement(TOP_ELEMENT_NAME);
            {
                base.ReadXml(xmlReader);

                // Optional, so content without <li> keeps the current Id.
                if (xmlReader.IsStartElement(LOCAL_DBID_ELEMENT_NAME))
                {
                    Id = xmlReader.ReadElementContentAsLong();
                }
            }
            xmlReader.ReadEndElement();
            if (hasHeaderTag)
            {
                xmlReader.ReadEndElement();
            }
        }

        public void SaveToFile(string filepath)
        {
            using (var writer = new XmlTextWriter(filepath, System.Text.Encoding.UTF8))
            {
                writer.WriteStartDocument();

                // Closed by WriteEndDocument, which ends any element still open.
                writer.WriteStartElement(PERSIST_SIGNATURE);
                {

                    writer.WriteAttributeString(VERSION_ATTR_NAME, CURRENT_VERSION_NBR.ToString());

                    FullWriteXmlAsEmbedded(writer);
                }
                writer.WriteEndDocument();

                writer.Flush();

                writer.Close();
            }
        }

        public void ReadFromFile(string filePath)
        {
            // IsStartElement moves past the XML declaration to the root; a wrong root name or a
            // missing or non-integer "v" throws.
            using (var reader = XmlReader.Create(filePath))
            {

                if (!reader.IsStartElement(PERSIST_SIGNATURE))
                {
                    throw new XmlException("Bad (or missing) signature when deserializing tagging template");
                }

                int version = 0;
                if (!int.TryParse(reader.GetAttribute(VERSION_ATTR_NAME), out version))
                    throw new XmlException("Missing version number when deserializing tagging template");

                reader.ReadStartElement();
                {

                    // Unlike the document's file reading, no post-processing follows the embedded
                    // read.
                    FullReadXmlAsEmbedded(reader);

                }
                reader.ReadEndElement();
            }
        }
        #endregion

        #region Base implementation
        /// <summary>
        /// Copies the Id only when the target is this TaggingTemplate type or a subclass.
        /// </summary>
        protected override void DerivedDeepCopyTo(Base.TaggingTemplate target)
        {
            TaggingTemplate mTarget = target as TaggingTemplate;
            if (mTarget != null)
            {
                mTarget.Id = Id;
            }
        }

        /// <summary>
        /// Recognizes no extra elements and returns false without moving the reader.
        /// </summary>
        protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            return false;
        }

        protected override void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
        }
        #endregion

        #region Constructors for Children (protected internal)
        protected internal TaggingTemplate(IElementFactory factory, TaggingTemplateKindEnum kind) : base(factory, kind) { }
        #endregion

        #region Protected members
        protected void SetId(long id)
        {
            Id = id;
        }
        /// <summary>
        /// Reads base content with no &lt;tt&gt; wrapper and resets Id to 0, since this form
        /// carries none.
        /// </summary>
        protected void ReadXmlOnRoot(XmlReader reader)
        {
            base.ReadXml(reader);
            Id = 0;
        }
        /// <summary>
        /// Writes only base content, with no &lt;tt&gt; wrapper and no Id.
        /// </summary>
        protected void WriteXmlOnRoot(XmlWriter writer)
        {
            base.WriteXml(writer);
        }
        #endregion

        #region Private members
        /// <summary>
        /// "a.DFT" matches case-insensitively; a path with no extension or another last extension
        /// does not.
        /// </summary>
        private static bool CheckIsValidFilepath(string filepath)
        {
            string fileExtension = System.IO.Path.GetExtension(filepath);
            return string.IsNullOrEmpty(fileExtension)
                ? false
                : string.Compare(fileExtension, FILE_EXTENSION, true) == 0;
        }
        #endregion
    }
}
