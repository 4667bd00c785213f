/*
 * Exceptions for the upload client. UploadServiceException carries one of the service error codes
 * and appends it to its message. BadXMLFormatException is what each ReadXml throws when parsing
 * fails.
 */
namespace Renmevik.MediaServerUploadService.Core
{
    using System;

    /// <summary>
    /// UploadException
    /// </summary>
    public class UploadServiceException : Exception
    {
        internal UploadServiceException(MediaServerUploadServiceCoreErrors.ErrorCodes code, string msg)
            : base(msg)
        {
            Code = code;
        }

        public MediaServerUploadServiceCoreErrors.ErrorCodes Code { get; private set; }

        /// <summary>
        /// Gets the message
        /// </summary>
        public override string Message
        {
            get
            {
                // For example, the message "Upload context session has expired" with code
                // ERR_CONTEXTSESSION_EXPIRED reads "Upload context session has expired (Error code
                // is ERR_CONTEXTSESSION_EXPIRED)".
                return string.Format("{0} (Error code is {1})", base.Message, Code);
            }
        }
    }

    public class BadXMLFormatException : Exception
    {
        public BadXMLFormatException()
        {
        }
    }
}
