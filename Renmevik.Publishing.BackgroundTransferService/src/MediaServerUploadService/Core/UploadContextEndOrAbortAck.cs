/*
 * Acknowledges the end or abort of a whole upload session and carries only the inherited error
 * code and message. It serializes as a uceoaa element holding the ec element and an optional em
 * element. ReadXml hands each child to ParseXml, skips anything ParseXml does not claim, and
 * reports every failure as BadXMLFormatException.
 */
namespace Renmevik.MediaServerUploadService.Core
{
    using System;
    using System.Xml;

    public class UploadContextEndOrAbortAck : WebServiceBaseAckObject
    {
        private const string TOP_ELEMENT_NAME = "uceoaa";

        public UploadContextEndOrAbortAck() : base()
        {
        }

        /// <summary>
        /// Constructor for an error file acknowledge
        /// </summary>
        public UploadContextEndOrAbortAck(MediaServerUploadServiceCoreErrors.ErrorCodes errorCode, string msg) : base(errorCode, msg)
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
