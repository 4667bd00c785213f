/*
 * Request that opens an upload session for one document. It carries the root folder for the
 * document's files, the document's GUID and an optional cloud storage bucket name. WriteXml emits
 * an rq element with rf and dg children and adds cb only when a bucket name is set. ReadXml reads
 * the children back in any order, skips unknown ones and wraps every failure in
 * BadXMLFormatException. A missing cb leaves CloudStorageBucketName at its previous value, which
 * is null on a new object.
 */
namespace Renmevik.MediaServerUploadService.Core
{
    using System;
    using System.Xml;

    public class UploadContextRequest : WebServiceBaseObject
    {
        private const string ROOT_FOLDER_ELEMENT_NAME = "rf";
        private const string DOCUMENTDGUID_ELEMENT_NAME = "dg";
        private const string REQUEST_ELEMENT_NAME = "rq";
        private const string CLOUD_BUCKET_NAME = "cb";

        /// <summary>
        /// Gets or sets the RootFolder within which the files of this session are stored
        /// </summary>
        public string RootFolder { get; set; }

        /// <summary>
        /// Gets or sets the DocumentGuid GUID for this session
        /// </summary>
        public Guid DocumentGuid { get; set; }

        /// <summary>
        /// Gets or sets the optional cloud storage bucket name; it is only written when not empty
        /// </summary>
        public string CloudStorageBucketName { get; set; }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(REQUEST_ELEMENT_NAME);

            writer.WriteStartElement(ROOT_FOLDER_ELEMENT_NAME);
            // A null RootFolder produces an empty rf element, which reads back as an empty string.
            writer.WriteString(RootFolder);
            writer.WriteEndElement();

            writer.WriteStartElement(DOCUMENTDGUID_ELEMENT_NAME);
            // Written as 32 hex digits without hyphens, a form the Guid constructor in ReadXml
            // parses.
            writer.WriteValue(DocumentGuid.ToString("N"));
            writer.WriteEndElement();

            if (!string.IsNullOrEmpty(CloudStorageBucketName))
            {
                writer.WriteElementString(CLOUD_BUCKET_NAME, CloudStorageBucketName);
            }

            writer.WriteEndElement();
        }

        public override void ReadXml(XmlReader reader)
        {
            try
            {
                reader.ReadStartElement(REQUEST_ELEMENT_NAME);

                while (reader.IsStartElement())
                {
                    if (reader.IsStartElement(ROOT_FOLDER_ELEMENT_NAME))
                    {
                        RootFolder = reader.ReadElementContentAsString();
                    }
                    else if (reader.IsStartElement(DOCUMENTDGUID_ELEMENT_NAME))
                    {
                        // A dg that is not a valid GUID throws FormatException, which the catch
                        // below turns into BadXMLFormatException.
                        DocumentGuid = new Guid(reader.ReadElementContentAsString());
                    }
                    else if (reader.IsStartElement(CLOUD_BUCKET_NAME))
                    {
                        CloudStorageBucketName = reader.ReadElementContentAsString();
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
    }
}
