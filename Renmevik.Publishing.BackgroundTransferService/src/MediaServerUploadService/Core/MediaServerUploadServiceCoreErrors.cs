/*
 * Error codes shared with the upload service. Each code is a class base from ErrorClassKind plus a
 * small offset, and ERR_NOTHING, which is zero, means success. The client adapter compares
 * acknowledgement codes with ERR_NOTHING and uses ERR_CONTEXTSESSION_EXPIRED when an end or abort
 * reply comes back null.
 */
namespace Renmevik.MediaServerUploadService.Core
{
    public static class MediaServerUploadServiceCoreErrors
    {
        /// <summary>
        /// The class bases are multiples of 0x10000, so the class sits in the upper 16 bits.
        /// Masking a code with 0xFFFF0000 recovers its class; for example, 0x00090003 gives
        /// INTERNAL_ERRORS_CLOUD.
        /// </summary>
        public enum ErrorClassKind : int
        {
            GENERAL_ERRORS = 0x00000000,
            SECURITY_ERRORS = 0x00010000,
            PROTOCOL_ERRORS = 0x00020000,
            CLOUD_ERRORS = 0x00030000,
            AMAZON_S3_ERRORS = 0x00040000,
            INTERNAL_ERRORS = 0x00080000,
            INTERNAL_ERRORS_CLOUD = 0x00090000
        }

        /// <summary>
        /// Offsets must stay below 0x10000, or a code would run into the next class.
        /// </summary>
        public enum ErrorCodes : int
        {
            /// <summary>
            /// Zero, so an enum value left at its default reads as success.
            /// </summary>
            ERR_NOTHING                    = ((int)ErrorClassKind.GENERAL_ERRORS),
            ERR_UNEXPECTED                 = ((int)ErrorClassKind.GENERAL_ERRORS + 1),
            ERR_POOL_BAD_ROOT_PATH         = ((int)ErrorClassKind.GENERAL_ERRORS + 5),
            ERR_LOADING_VERSION_NBR        = ((int)ErrorClassKind.GENERAL_ERRORS + 9),
            ERR_TYPE_MISMATCH              = ((int)ErrorClassKind.GENERAL_ERRORS + 16),
            ERR_NO_FILENAME                = ((int)ErrorClassKind.GENERAL_ERRORS + 17),
            ERR_BAD_FILE_HASH              = ((int)ErrorClassKind.GENERAL_ERRORS + 18),
            ERR_BAD_STATEUSE               = ((int)ErrorClassKind.GENERAL_ERRORS + 19),
            /// <summary>
            /// Value 20. The client also produces it when an end or abort reply comes back null.
            /// </summary>
            ERR_CONTEXTSESSION_EXPIRED     = ((int)ErrorClassKind.GENERAL_ERRORS + 20),
            ERR_NO_FILE_UP_CONT_FOUND      = ((int)ErrorClassKind.GENERAL_ERRORS + 21),
            ERR_NO_CONT_SESS_FOUND         = ((int)ErrorClassKind.GENERAL_ERRORS + 22),
            ERR_NOT_ENOUGH_PACKETS         = ((int)ErrorClassKind.GENERAL_ERRORS + 23),

            /// <summary>
            /// Security codes start at 0x00010000; ERR_INVALID_PASSWORD is 0x00010002, which is
            /// 65538.
            /// </summary>
            ERR_INVALID_ACCOUNT            = ((int)ErrorClassKind.SECURITY_ERRORS + 1),
            ERR_INVALID_PASSWORD           = ((int)ErrorClassKind.SECURITY_ERRORS + 2),
            
            ERR_MSG_FORMAT_ERROR           = ((int)ErrorClassKind.PROTOCOL_ERRORS + 1),

            /// <summary>
            /// Internal codes start at 0x00080000; ERR_DATABASE_LOCK_TIMEOUT is 0x00080002.
            /// </summary>
            ERR_INTERNAL_ERROR             = ((int)ErrorClassKind.INTERNAL_ERRORS + 1),
            ERR_DATABASE_LOCK_TIMEOUT      = ((int)ErrorClassKind.INTERNAL_ERRORS + 2),

            /// <summary>
            /// These storage errors use the CLOUD_ERRORS base, so ERR_AMAZONS3_ERROR is 0x00030001.
            /// </summary>
            ERR_AMAZONS3_ERROR             = ((int)ErrorClassKind.CLOUD_ERRORS + 1),
            ERR_AMAZONS3_UNEXPECTED_ERROR  = ((int)ErrorClassKind.CLOUD_ERRORS + 2),

            ERR_CLOUD_MAX_RETRY_SINGLE_ERROR    = ((int)ErrorClassKind.CLOUD_ERRORS + 3),
            ERR_CLOUD_MAX_RETRY_MULTI_ERROR     = ((int)ErrorClassKind.CLOUD_ERRORS + 4),
            ERR_CLOUD_TIMEOUT_ON_AWS_UPLOAD     = ((int)ErrorClassKind.CLOUD_ERRORS + 5),

            /// <summary>
            /// These codes use the INTERNAL_ERRORS_CLOUD base; for example,
            /// ERR_CLOUD_TIMEOUT_SEND_STREAM is 0x00090004.
            /// </summary>
            ERR_CLOUD_STATE_ERROR               = ((int)ErrorClassKind.INTERNAL_ERRORS_CLOUD + 1),
            ERR_CLOUD_INTERNAL_ERROR            = ((int)ErrorClassKind.INTERNAL_ERRORS_CLOUD + 2),
            ERR_CLOUD_TRY_ADD_DUPL_KEY_UPLOAD   = ((int)ErrorClassKind.INTERNAL_ERRORS_CLOUD + 3),
            ERR_CLOUD_TIMEOUT_SEND_STREAM       = ((int)ErrorClassKind.INTERNAL_ERRORS_CLOUD + 4),
            ERR_CLOUD_FORCED_EXC_SEND_STREAM    = ((int)ErrorClassKind.INTERNAL_ERRORS_CLOUD + 5)
        }
    }
}
