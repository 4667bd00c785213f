/*
 * Base for every acknowledgement the upload service sends back, adding an error code and message
 * to the serializable WebServiceBaseObject. Derived ReadXml loops call ParseXml for each child
 * they do not recognize. Derived WriteXml methods call WriteXmlEmbedded just before closing their
 * top element, so ec and em sit inside the ack's own element.
 */
namespace Renmevik.MediaServerUploadService.Core
{
    using System.Xml;

    public abstract class WebServiceBaseAckObject : WebServiceBaseObject
    {
        private const string ERROR_CODE_ELEMENT_NAME = "ec";
        private const string ERROR_MSG_ELEMENT_NAME = "em";

        public MediaServerUploadServiceCoreErrors.ErrorCodes ErrorCode { get; private set; }

        public string ErrorMsg { get; private set; }

        /// <summary>
        /// Default constructor. The error code is initialized to ERR_NOTHING
        /// </summary>
        public WebServiceBaseAckObject()
        {
            ErrorCode = MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_NOTHING;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public WebServiceBaseAckObject(MediaServerUploadServiceCoreErrors.ErrorCodes errorCode, string msg)
        {
            ErrorCode = errorCode;
            ErrorMsg = msg;
        }

        // ReSharper disable once MemberCanBeProtected.Global
        public bool ParseXml(XmlReader reader)
        {
            if (reader.IsStartElement(ERROR_CODE_ELEMENT_NAME))
            {
                // Any integer is cast to the enum, including values that have no named member.
                ErrorCode = (MediaServerUploadServiceCoreErrors.ErrorCodes)reader.ReadElementContentAsInt();
            }
            else if (reader.IsStartElement(ERROR_MSG_ELEMENT_NAME))
            {
                ErrorMsg = reader.ReadElementContentAsString();
            }
            else
                return false;
            // True tells the caller the element was consumed. False leaves the element unread, so
            // the caller can skip it.
            return true;
        }

        // ReSharper disable once MemberCanBeProtected.Global
        public void WriteXmlEmbedded(XmlWriter writer)
        {
            writer.WriteStartElement(ERROR_CODE_ELEMENT_NAME);
            writer.WriteValue((int)ErrorCode);
            writer.WriteEndElement();

            // ec is always written, but em only for a non-empty message. An absent em therefore
            // reads back as ErrorMsg null on a new object.
            if (string.IsNullOrEmpty(ErrorMsg) == false)
            {
                writer.WriteStartElement(ERROR_MSG_ELEMENT_NAME);
                writer.WriteValue(ErrorMsg);
                writer.WriteEndElement();
            }
        }
    }
}
