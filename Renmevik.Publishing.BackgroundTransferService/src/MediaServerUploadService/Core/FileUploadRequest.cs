/*
 * Request sent to start one file upload, naming the file and giving its size in bytes. It
 * serializes as a fureq element with fn and fs children. ReadXml reads them back in any order,
 * skips other children and turns any read failure into a BadXMLFormatException.
 */
namespace Renmevik.MediaServerUploadService.Core
{
    using System;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// This class is used to describe the file to receive
    /// </summary>
    public class FileUploadRequest : WebServiceBaseObject
    {
        private const string FILEUPLOADRQEQUEST_ELEMENT_NAME = "fureq";
        private const string FILENAME_ELEMENT_NAME = "fn";
        private const string FILESIZE_ELEMENT_NAME = "fs";

        private string m_filename;

        /// <summary>
        /// Field: Name of the file to be stored
        /// </summary>
        public string FileName
        {
            get
            {
                return m_filename;
            }
            set
            {
                // Keeps only the last path segment. Where backslash is a directory separator, a
                // value ending in "clips\intro.mp4" is stored as "intro.mp4". A null value stays
                // null.
                m_filename = Path.GetFileName(value);
            }
        }

        /// <summary>
        /// Field: Size of the file
        /// </summary>
        public long FileSizeInBytes { get; set; }

        public override void ReadXml(XmlReader reader)
        {
            try
            {
                reader.ReadStartElement(FILEUPLOADRQEQUEST_ELEMENT_NAME);

                while (reader.IsStartElement())
                {
                    if (reader.IsStartElement(FILENAME_ELEMENT_NAME))
                    {
                        m_filename = reader.ReadElementContentAsString();
                    }
                    else if (reader.IsStartElement(FILESIZE_ELEMENT_NAME))
                    {
                        this.FileSizeInBytes = reader.ReadElementContentAsLong();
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

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(FILEUPLOADRQEQUEST_ELEMENT_NAME);
            writer.WriteStartElement(FILENAME_ELEMENT_NAME);
            // A null FileName produces an empty fn element, which reads back as an empty string.
            writer.WriteString(this.FileName);
            writer.WriteEndElement();

            writer.WriteStartElement(FILESIZE_ELEMENT_NAME);
            writer.WriteValue(this.FileSizeInBytes);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
