/*
 * Defines numeric error codes whose bits 8–11 name an error class and whose low byte numbers the
 * error within that class, plus a helper that recovers the class from a code.
 */
using Renmevik.Library;

namespace Renmevik.Library.Data
{
	public static class LibraryServerError
	{
		public enum ErrorClassKind
		{
			MISC_ERRORS = 0x0100,
			POOL_ERRORS = 0x0200,
			LOW_LEVEL_ERRORS = 0x0300,
			QUERY_ERRORS = 0x0400,
			LOCK_ERRORS = 0x0500
		}

		/// <summary>
		/// Each code ORs a class value with a small number that is unique only within its class, so
		/// the numbers repeat across classes.
		/// </summary>
		public enum ErrorCodes
		{
			ERR_INTERNAL_ERROR						= (int)ErrorClassKind.MISC_ERRORS	| 0x01,
			ERR_INTERNAL_UNKNOWN					= (int)ErrorClassKind.MISC_ERRORS	| 0x02,

			ERR_POOL_BAD_ROOT_PATH					= (int)ErrorClassKind.POOL_ERRORS	| 0x01,
			ERR_POOL_CANNOT_CREATE_DIR				= (int)ErrorClassKind.POOL_ERRORS	| 0x02,
			ERR_DB_CANNOT_CREATE_DIR				= (int)ErrorClassKind.POOL_ERRORS	| 0x03,
			ERR_DB_DIR_DOES_NOT_EXIST				= (int)ErrorClassKind.POOL_ERRORS	| 0x04,
			ERR_DB_WRONG_VERSION_NBR				= (int)ErrorClassKind.POOL_ERRORS	| 0x05,

			ERR_IO_LOW_ERROR						= (int)ErrorClassKind.LOW_LEVEL_ERRORS | 0x01,

			
			ERR_UNSUPPORTED_POS_IN_SEARCH			= (int)ErrorClassKind.QUERY_ERRORS	| 0x01,
			ERR_SQLERROR							= (int)ErrorClassKind.QUERY_ERRORS	| 0x02,

			ERR_OBJECT_IS_ALREADY_LOCKED			= (int)ErrorClassKind.LOCK_ERRORS	| 0x01,
			ERR_CANNOT_LOCK_ALL						= (int)ErrorClassKind.LOCK_ERRORS	| 0x02
		}
		
		public static ErrorClassKind GetErrorClass( ErrorCodes errorCode )
		{
			// The mask keeps bits 8–11, for example ERR_SQLERROR 0x0402 & 0x0F00 gives 0x0400,
			// QUERY_ERRORS; a class value above 0x0F00 would not survive this mask.
			return (ErrorClassKind)((int)errorCode & 0x0F00);
		}
		


	}//class LibraryServerError
}//namespace
