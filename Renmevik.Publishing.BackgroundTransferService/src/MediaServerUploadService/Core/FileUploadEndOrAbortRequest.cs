/*
 * Request sent to finish or abandon one file upload, carrying the expected file size and an
 * optional MD5 hash of the content. It serializes as an fueoar element with an fs child and, when
 * a hash is present, an md child holding the hash as Base64. ReadXml restores both in any order.
 * It is not an acknowledgement and has no error elements, so every child other than fs and md is
 * skipped.
 */
using System;
using System.Linq;

namespace Renmevik.MediaServerUploadService.Core
{
    using System.Xml;

    /// <summary>
    /// Request to end or to abort a file upload
    /// </summary>
    public class FileUploadEndOrAbortRequest : WebServiceBaseObject
    {
        private const string TOP_ELEMENT_NAME = "fueoar";
        private const string FILESIZE_ELEMENT_NAME = "fs";
        private const string MDR5HASH_ELEMENT_NAME = "md";

        /// <summary>
        /// Field inside
        /// </summary>
        public byte[] MD5Hash { get; set; }

        /// <summary>
        /// Field inside
        /// </summary>
        public long FileSizeInBytes { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public FileUploadEndOrAbortRequest() : base()
        {
        }

        /// <summary>
        /// Parse the element
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            try
            {
                reader.ReadStartElement(TOP_ELEMENT_NAME);
                while (reader.IsStartElement())
                {
                    if (reader.IsStartElement(FILESIZE_ELEMENT_NAME))
                    {
                        this.FileSizeInBytes = reader.ReadElementContentAsLong();
                    }
                    else if (reader.IsStartElement(MDR5HASH_ELEMENT_NAME))
                    {
                        // Base64 text is turned back into the raw bytes. A malformed string
                        // throws, and the catch below reports it as BadXMLFormatException.
                        this.MD5Hash = Convert.FromBase64String(reader.ReadElementContentAsString());
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                reader.ReadEndElement();
            }
            catch (Exception)
            {
                throw new BadXMLFormatException();
            }
        }

        /// <summary>
        /// Write the element
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(TOP_ELEMENT_NAME);

            writer.WriteStartElement(FILESIZE_ELEMENT_NAME);
            writer.WriteValue(this.FileSizeInBytes);
            writer.WriteEndElement();

            // A null or zero-length hash writes no md element, so reading into a new object leaves
            // MD5Hash null.
            if ((this.MD5Hash != null) && (this.MD5Hash.Length != 0))
            {
                writer.WriteStartElement(MDR5HASH_ELEMENT_NAME);
                writer.WriteString(Convert.ToBase64String(this.MD5Hash));
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }
}
