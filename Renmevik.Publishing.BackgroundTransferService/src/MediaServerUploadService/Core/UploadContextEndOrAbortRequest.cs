/*
 * Request to end or abort a whole upload session. It carries no data and serializes as a bare
 * uceoar element with no children.
 */
using System;

namespace Renmevik.MediaServerUploadService.Core
{
    using System.Xml;

    public class UploadContextEndOrAbortRequest : WebServiceBaseObject
    {
        private const string TOP_ELEMENT_NAME = "uceoar";

        public override void ReadXml(XmlReader reader)
        {
            try
            {
                // Moves the reader onto the start tag first, so that IsEmptyElement describes
                // uceoar itself. The self-closing form has no end tag, so ReadEndElement runs only
                // for the separate open-and-close form.
                reader.IsStartElement();
                bool empty = reader.IsEmptyElement;
                reader.ReadStartElement(TOP_ELEMENT_NAME);
                if (!empty)
                {
                    reader.ReadEndElement();
                }
            }
            catch (Exception)
            {
                throw new BadXMLFormatException();
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(TOP_ELEMENT_NAME);
            writer.WriteEndElement();
        }


        public UploadContextEndOrAbortRequest() : base()
        {
        }
    }
}
