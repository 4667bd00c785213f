/*
 * Server reply that opens an upload session. It returns the validated root folder, a session
 * security token, a symmetric key and the creation time, together with the inherited error code
 * and message. WriteXml emits an ack element with vf, tk, sk and ts children, followed by the ec
 * element and an optional em element. ReadXml accepts these children in any order, passes others
 * to ParseXml and skips whatever ParseXml leaves. Every read failure becomes a
 * BadXMLFormatException.
 */
namespace Renmevik.MediaServerUploadService.Core
{
    using System;
    using System.Xml;

    /// <summary>
    /// This class is used to describe the contract that must obey
    /// the user of the UploadFile web service. Use this instance 
    /// every time the service requests that you start a new session
    /// and every time you need to send a file for upload
    /// </summary>
    public class UploadContextAck : WebServiceBaseAckObject
    {
        private const string VALIDATED_FOLDER_ELEMENT_NAME = "vf";
        private const string TOKEN_ELEMENT_NAME = "tk";
        private const string SYMETRIC_KEY_ELEMENT_NAME = "sk";
        private const string CREATIONTS_ELEMENT_NAME = "ts";
        private const string ACKNOWLEDGE_ELEMENT_NAME = "ack";

        public UploadContextAck() : base()
        {
        }

        /// <summary>
        /// Constructor for an error file acknowledge
        /// </summary>
        public UploadContextAck(MediaServerUploadServiceCoreErrors.ErrorCodes errorCode, string msg) : base(errorCode, msg)
        {
        }

        public string ValidatedRootFolder { get; set; }

        public Guid SessionSecurityToken { get; set; }

        public byte[] SymetricEncryptionKey { get; set; }

        public DateTime CreationTS { get; set; }

        public override void ReadXml(XmlReader reader)
        {
            try
            {
                reader.ReadStartElement(ACKNOWLEDGE_ELEMENT_NAME);

                while (reader.IsStartElement())
                {
                    if (reader.IsStartElement(VALIDATED_FOLDER_ELEMENT_NAME))
                    {
                        ValidatedRootFolder = reader.ReadElementContentAsString();
                    }
                    else if (reader.IsStartElement(TOKEN_ELEMENT_NAME))
                    {
                        // The token travels in the 32-hex-digit form from ToString("N"), and the
                        // Guid constructor parses it back.
                        SessionSecurityToken = new Guid(reader.ReadElementContentAsString());
                    }
                    else if (reader.IsStartElement(SYMETRIC_KEY_ELEMENT_NAME))
                    {
                        // The key is Base64 text. Bad padding or characters throw and end up as
                        // BadXMLFormatException.
                        SymetricEncryptionKey = Convert.FromBase64String(reader.ReadElementContentAsString());
                    }
                    else if (reader.IsStartElement(CREATIONTS_ELEMENT_NAME))
                    {
                        // Parsed from the xs:dateTime text that XmlWriter.WriteValue(DateTime)
                        // produces on the writing side.
                        CreationTS = reader.ReadElementContentAsDateTime();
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
            writer.WriteStartElement(ACKNOWLEDGE_ELEMENT_NAME);

            writer.WriteStartElement(VALIDATED_FOLDER_ELEMENT_NAME);
            // A null folder is written as an empty vf element and reads back as an empty string.
            writer.WriteString(ValidatedRootFolder);
            writer.WriteEndElement();

            writer.WriteStartElement(TOKEN_ELEMENT_NAME);
            writer.WriteValue(SessionSecurityToken.ToString("N"));
            writer.WriteEndElement();

            writer.WriteStartElement(SYMETRIC_KEY_ELEMENT_NAME);
            // A null key is written as an empty sk element, which reads back as a zero-length
            // array rather than null.
            writer.WriteString(Convert.ToBase64String(SymetricEncryptionKey ?? new byte[0]));
            writer.WriteEndElement();

            writer.WriteStartElement(CREATIONTS_ELEMENT_NAME);
            writer.WriteValue(CreationTS);
            writer.WriteEndElement();

            this.WriteXmlEmbedded(writer);

            writer.WriteEndElement();
        }
    }
}
