/*
 * Carries the server's answer to a request to start one file upload: the id of the upload
 * description, the accepted file name and the largest data packet size, plus the error code and
 * message that WebServiceBaseAckObject handles. WriteXml and ReadXml mirror each other over a
 * FileAck element. Its children are vfn, di and ds, followed by the ec element and an optional em
 * element. ReadXml accepts the children in any order. It hands any other child to ParseXml and
 * skips what that does not claim, so either side can add elements without breaking the other.
 */
namespace Renmevik.MediaServerUploadService.Core
{
    using System;
    using System.Xml;

    /// <summary>
    /// This class is used to describe the file to receive
    /// </summary>
    public class FileUploadAck : WebServiceBaseAckObject
    {
        private const string FILEUPLOAD_ACK_ELEMENT_NAME = "FileAck";
        private const string VALIDATED_FILENAME_ELEMENT_NAME = "vfn";
        private const string FILEUPLOAD_DESCID = "di";
        private const string DATA_PACKET_SIZE_ELEMENT_NAME = "ds";

        /// <summary>
        /// Default constructor
        /// </summary>
        public FileUploadAck() : base()
        {
        }

        /// <summary>
        /// Constructor for an error file acknowledge
        /// </summary>
        public FileUploadAck(MediaServerUploadServiceCoreErrors.ErrorCodes errorCode, string errorMsg) : base(errorCode, errorMsg)
        {
        }

        /// <summary>
        /// Success constructor. The base class's parameterless constructor runs implicitly, so
        /// ErrorCode starts as ERR_NOTHING and ErrorMsg stays null.
        /// </summary>
        public FileUploadAck(Guid fileUploadDescId, string validatedFileName, int dataPacketSize)
        {
            ValidatedFileName = validatedFileName;
            FileUploadDescId = fileUploadDescId;
            MaxDataPacketSize = dataPacketSize;
        }

        public Guid FileUploadDescId { get; set; }

        public string ValidatedFileName { get; set; }

        public int MaxDataPacketSize { get; set; }

        /// <summary>
        /// Any failure while reading becomes a BadXMLFormatException that does not keep the
        /// original exception. Examples are a missing FileAck start tag, a non-numeric ds or a di
        /// that is not a GUID.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            try
            {
                reader.ReadStartElement(FILEUPLOAD_ACK_ELEMENT_NAME);

                while (reader.IsStartElement())
                {
                    if (reader.IsStartElement(VALIDATED_FILENAME_ELEMENT_NAME))
                    {
                        ValidatedFileName = reader.ReadElementContentAsString();
                    }
                    else if (reader.IsStartElement(FILEUPLOAD_DESCID))
                    {
                        // Accepts the 32-digit form that WriteXml writes, as well as hyphenated
                        // GUIDs.
                        FileUploadDescId = new Guid(reader.ReadElementContentAsString());
                    }
                    else if (reader.IsStartElement(DATA_PACKET_SIZE_ELEMENT_NAME))
                    {
                        MaxDataPacketSize = reader.ReadElementContentAsInt();
                    }
                    else if (ParseXml(reader) == false)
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
            writer.WriteStartElement(FILEUPLOAD_ACK_ELEMENT_NAME);
            writer.WriteStartElement(VALIDATED_FILENAME_ELEMENT_NAME);
            writer.WriteString(ValidatedFileName);
            writer.WriteEndElement();

            writer.WriteStartElement(FILEUPLOAD_DESCID);
            writer.WriteValue(this.FileUploadDescId.ToString("N"));
            writer.WriteEndElement();

            writer.WriteStartElement(DATA_PACKET_SIZE_ELEMENT_NAME);
            writer.WriteValue(this.MaxDataPacketSize);
            writer.WriteEndElement();

            this.WriteXmlEmbedded(writer);

            writer.WriteEndElement();
        }

        private void InitializeMembers()
        {
            this.MaxDataPacketSize = 0;
            this.FileUploadDescId = Guid.Empty;
            this.ValidatedFileName = null;
        }
    }
}
