namespace Renmevik.Library.Data
{
    public static class LibraryServerError
    {
        /// <summary>
        /// Error codes by class.
        /// </summary>
        /// <remarks>
        /// Error prototype: 0x0000 </br>
        /// class = (0x0000 &amp; 0x0F00) = 1x100 = 0x0100 = 256 </br>
        /// class = (0x0000 &amp; 0x0F00) = 2x100 = 0x0200 = 512 </br>
        /// class = (0x0000 &amp; 0x0F00) = 3x100 = 0x0300 = 768 </br>
        /// class = (0x0000 &amp; 0x0F00) = 4x100 = 0x0400 = 1024 </br>
        /// </remarks>
        public enum ErrorClassKind
        {
            MISC_ERRORS = 0x0100, //256
            POOL_ERRORS = 0x0200, //512
            LOW_LEVEL_ERRORS = 0x0300, //768
            QUERY_ERRORS = 0x0400, //1024
            LOCK_ERRORS = 0x0500, //1280
        };

        /// <summary>
        /// Error code definition.
        /// </summary>
        /// <remarks>
        /// Error prototype: 0x0000 </br>
        /// Subset of errors = 0x0000 &amp; 0x0F00 </br>
        /// Error subtype = 0x0000 &amp; 0x00FF
        /// </remarks>
        public enum ErrorCodes
        {
            ERR_INTERNAL_ERROR = 0x0101,  // 256 | 1  = 257
            ERR_INTERNAL_UNKNOWN = 0x0102,  // 256 | 2  = 258

            ERR_POOL_BAD_ROOT_PATH = 0x0201,  // 512 | 1  = 513
            ERR_POOL_CANNOT_CREATE_DIR = 0x0202,  // 512 | 2  = 514

            ERR_DB_CANNOT_CREATE_DIR = 0x0203,  // 512 | 3  = 515
            ERR_DB_DIR_DOES_NOT_EXIST = 0x0204,  // 512 | 4  = 516
            ERR_DB_WRONG_VERSION_NBR = 0x0205,  // 512 | 5  = 517

            ERR_IO_LOW_ERROR = 0x0301,  // 768 | 1  = 769

            ERR_UNSUPPORTED_POS_IN_SEARCH = 0x0401,  // 1024 | 1 = 1025

            ERR_SQLERROR = 0x0402,  // 1024 | 2 = 1026

            ERR_OBJECT_IS_ALREADY_LOCKED = 0x0501,  // 1280 | 1 = 1281
            ERR_CANNOT_LOCK_ALL = 0x0502  // 1280 | 2 = 1282
        };

        ///<summary>
        /// Return the class error code of the service error code specified.
        ///</summary>
        public static ErrorClassKind GetErrorClass(ErrorCodes errorCode)
        {
            return (ErrorClassKind)(errorCode & (ErrorCodes)0x0F00);
        }
    }
}
