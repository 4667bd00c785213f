/*
 * Acknowledges one uploaded data packet and carries only the inherited error code and message. It
 * serializes as a ufdpa element holding the ec element and an optional em element. ReadXml lets
 * ParseXml claim those, skips any other child and turns every read failure into a
 * BadXMLFormatException.
 */
namespace Renmevik.MediaServerUploadService.Core
{
    using System;
    using System.Xml;

    public class UploadFileDataPacketAck : WebServiceBaseAckObject
    {
        private const string TOP_ELEMENT_NAME = "ufdpa";

        public UploadFileDataPacketAck() : base()
        {
        }

        /// <summary>
        /// Constructor for an error file acknowledge
        /// </summary>
        public UploadFileDataPacketAck(MediaServerUploadServiceCoreErrors.ErrorCodes errorCode, string msg) : base(errorCode, msg)
        {
        }

        public override void ReadXml(XmlReader reader)
        {
            try
            {
                reader.ReadStartElement(TOP_ELEMENT_NAME);
                while (reader.IsStartElement())
                {
                    if (ParseXml(reader) == false)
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
            writer.WriteStartElement(TOP_ELEMENT_NAME);
            this.WriteXmlEmbedded(writer);
            writer.WriteEndElement();
        }
    }
}
