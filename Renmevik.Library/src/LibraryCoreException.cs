namespace Renmevik.Library
{
	using System;

	/// <summary>Exception object representing Library Core allowed error messages.</summary>
	public class LibraryCoreException : Exception
	{
		#region public enum ErrorClassKind (class kinds)
		public enum ErrorClassKind
		{
			GENERAL_ERRORS	= 0x00000000,
			LINK_ERRORS		= 0x00001000,
			LOCK_ERRORS		= 0x00002000,
			LIBSERVER_ERRORS = 0x00003000,
			LIBSERVER_REMOTE_ERRORS = 0x00004000
		}
		#endregion

		#region public enum ErrorCodes
		public enum ErrorCodes
		{
			// General errors
			ERR_POOL_BAD_ROOT_PATH = 5,
			ERR_LOADING_VERSION_NBR = 9,
			ERR_TYPE_MISMATCH		= 16,
			ERR_NOT_FOUND_UPDATE_HINT = 17,
			ERR_DOCUMENT_NOT_FOUND	= 18,
			ERR_DOC_HAS_REMOTE_MEDIA = 19, // (Pending only) Trying to push an HD-type (dfsx) document, but some/all medias are still remote sided. 
			ERR_NO_COLLECTION_SPEC	= 32, // For DF5, enforce that a collection is supplied for Sd-type document push to library local pool.
			ERR_COLLECTION_DOES_NOT_EXIST = 33, // For DF5, at least one of provided collections doesn't exist.
			ERR_DOCUMENT_IS_NOT_LOCAL = 34,
			ERR_UNKNOWN_SNAPSHOPKIND = 35,
			ERR_CROSS_ACCOUNT_COLLECTION = 36,
			ERR_LINK_SYNCH_FOUND_REMID_NULL = 37, // During doc-col link evaluation (doc-col sync), could not work out the process because found required remote id's as null.
			ERR_ORPHAN_IF_DELETING_COLL = 38, // trying to delete a sync'ed collection would create some 'orphan sync-ed documents'
			ERR_DOCUMENT_DOES_NOT_EXIST = 39, // trying to operate on an unexsting DF5 document
			
			// Link errors
			ERR_LINK_CANT_CREATE_LINK_ZERO = (int)LibraryCoreException.ErrorClassKind.LINK_ERRORS + 1,
			ERR_LINK_CANT_CREATE_OBJECT_NULL,
			
			// Lock errors
			ERR_OBJECT_IS_ALREADY_LOCKED = (int)LibraryCoreException.ErrorClassKind.LOCK_ERRORS + 1,
			ERR_CANNOT_LOCK_ALL = (int)LibraryCoreException.ErrorClassKind.LOCK_ERRORS + 2,

			// Library server client-side errors
			ERR_SERVER_TIMEOUT = (int)LibraryCoreException.ErrorClassKind.LIBSERVER_ERRORS + 1,
			ERR_SERVER_CONNECTION_FAULT = (int)LibraryCoreException.ErrorClassKind.LIBSERVER_ERRORS + 2,
			ERR_SERVER_COMMUNICATION_EXC = (int)LibraryCoreException.ErrorClassKind.LIBSERVER_ERRORS + 3,
			ERR_SERVER_UNKNOWN_ERROR = (int)LibraryCoreException.ErrorClassKind.LIBSERVER_ERRORS + 4,
			ERR_SERVER_PROC_LAUNCH_TIMEOUT = (int)LibraryCoreException.ErrorClassKind.LIBSERVER_ERRORS + 5,
			ERR_SERVER_PROC_CANNOT_LAUNCH = (int)LibraryCoreException.ErrorClassKind.LIBSERVER_ERRORS + 6,
		}
		#endregion

		// Array of all messages associated to their respecfull code (and other params)
		// WARNING: the data segment is constant, so writing readonly files can work on them on any thread whitout locking.
		private static readonly ErrorCodesDesc[] ERROR_MSG =
		{
			// TYPE, ISINTERNAL, MESSAGE

			// General errors
			new ErrorCodesDesc(ErrorCodes.ERR_POOL_BAD_ROOT_PATH, false, "Bad root path set for pool (read-only, does not exist or privilege error"),
			new ErrorCodesDesc(ErrorCodes.ERR_LOADING_VERSION_NBR, false, "Cannot load instance because provided version number is too high"),
			new ErrorCodesDesc(ErrorCodes.ERR_TYPE_MISMATCH, false, "Type mismatch when trying to copy or assign polymorphic types"),
			new ErrorCodesDesc(ErrorCodes.ERR_NOT_FOUND_UPDATE_HINT, false, "Object referenced by FastUpdateHint locator cannot be found."),
			new ErrorCodesDesc(ErrorCodes.ERR_DOCUMENT_NOT_FOUND, false, "Document id not found in the database"),
			new ErrorCodesDesc(ErrorCodes.ERR_DOC_HAS_REMOTE_MEDIA, false, "Provided document has already (some) remote medias"),
			new ErrorCodesDesc(ErrorCodes.ERR_NO_COLLECTION_SPEC, false, "No collection specified for a synchronized document."),
			new ErrorCodesDesc(ErrorCodes.ERR_COLLECTION_DOES_NOT_EXIST, false, "Some provided collections do not exist."),
			new ErrorCodesDesc(ErrorCodes.ERR_DOCUMENT_IS_NOT_LOCAL, false, "Document (id = {0}) is not a local document."),
			new ErrorCodesDesc(ErrorCodes.ERR_UNKNOWN_SNAPSHOPKIND, false, "Unknown snapshot kind: enum kind value = {0}."),
			new ErrorCodesDesc(ErrorCodes.ERR_CROSS_ACCOUNT_COLLECTION, false, "Mixing collections from different accounts is forbidden."),
			new ErrorCodesDesc(ErrorCodes.ERR_LINK_SYNCH_FOUND_REMID_NULL, false, "Found some remote id's not set (= null) during doc<->coll link evaluation process"),
			new ErrorCodesDesc(ErrorCodes.ERR_ORPHAN_IF_DELETING_COLL, false, "Trying to delete a synchronized collection (local id = {0}) would create {1} orphan documents"),
			new ErrorCodesDesc(ErrorCodes.ERR_DOCUMENT_DOES_NOT_EXIST, false, "Local document (local id = {0}) does not exist."),
			
			// Link errors
			new ErrorCodesDesc(ErrorCodes.ERR_LINK_CANT_CREATE_LINK_ZERO, false, "Cannot create a reference/link to the provided object because some objects in the path cannot be referenced (id = 0)"),
			new ErrorCodesDesc(ErrorCodes.ERR_LINK_CANT_CREATE_OBJECT_NULL, false, "Cannot create a reference/link to the provided object because some objects in the path are null. Path is invalid and link cannot be created."),

			// Lock errors
			new ErrorCodesDesc(ErrorCodes.ERR_OBJECT_IS_ALREADY_LOCKED, false, "Object is already locked."),
			new ErrorCodesDesc(ErrorCodes.ERR_CANNOT_LOCK_ALL, false, "Cannot lock 'All' object."),

			// Library server client-side errors
			new ErrorCodesDesc(ErrorCodes.ERR_SERVER_TIMEOUT, false, "Timeout occured when invoking library server method."),
			new ErrorCodesDesc(ErrorCodes.ERR_SERVER_CONNECTION_FAULT, false, "Connection Fault error occured when invoking library server method."),
			new ErrorCodesDesc(ErrorCodes.ERR_SERVER_COMMUNICATION_EXC, false, "Communication Exception occured when invoking library server method."),
			new ErrorCodesDesc(ErrorCodes.ERR_SERVER_UNKNOWN_ERROR, false, "Unknown Exception occured when invoking library server method."),
			new ErrorCodesDesc(ErrorCodes.ERR_SERVER_PROC_LAUNCH_TIMEOUT, false, "Timeout occured when trying launching the library server process."),
			new ErrorCodesDesc(ErrorCodes.ERR_SERVER_PROC_CANNOT_LAUNCH, false, "Cannot launch the library server process (file not found or other errors). Message = \"{0}\"")
		};

		private ErrorCodes m_errorCode;
		private bool m_isInternal = true;

		#region Class definition for errors messages table
		// Private struct for error messages table
		private struct ErrorCodesDesc
		{
			// Is technically a record (anyway the intent is C# v3.0 compliance...)
			public ErrorCodes m_code;
			public bool m_isInternal;
			public string m_msg;

			// Initializing constructor
			public ErrorCodesDesc(ErrorCodes errorCode, bool isInternal, string message)
			{
				m_code = errorCode;
				m_isInternal = isInternal;
				m_msg = message;
			}
		}
		#endregion
		#region Constructors & destructors
		public LibraryCoreException(ErrorCodes errorCode) : base(ErrorToString(errorCode))
		{
			m_errorCode = errorCode;
			m_isInternal = ErrorToInternal(errorCode);
		}

		public LibraryCoreException(LibraryCoreException.ErrorCodes errorCode, string message) : base (ErrorToStringWithOverloadOrSubstitution(errorCode, message, null))
		{
			m_errorCode = errorCode;
			m_isInternal = ErrorToInternal(errorCode);
		}

		public LibraryCoreException(LibraryCoreException.ErrorCodes errorCode, string msg1, string msg2) : base (ErrorToStringWithOverloadOrSubstitution(errorCode, msg1, msg2))
		{
			m_errorCode = errorCode;
			m_isInternal = ErrorToInternal(errorCode);
		}

		public LibraryCoreException(ErrorCodes errorCode, System.Exception innerException) : base(ErrorToString(errorCode), innerException)
		{
			m_errorCode = errorCode;
			m_isInternal = ErrorToInternal(errorCode);
		}

		public LibraryCoreException(ErrorCodes errorCode, string message, System.Exception innerException) : base(message, innerException)
		{
			m_errorCode = errorCode;
			m_isInternal = ErrorToInternal(errorCode);
		}

		internal LibraryCoreException(Data.LibraryServerError.ErrorCodes errorCode, string message) :
			base(message)
		{
			m_errorCode = (LibraryCoreException.ErrorCodes)((int)errorCode | ((int)ErrorClassKind.LIBSERVER_REMOTE_ERRORS));
		}
		#endregion

		#region Public accessor properties
		public ErrorCodes ErrorCode { get { return m_errorCode;} }
		public ErrorClassKind ErrorClass { get { return (ErrorClassKind)((int)m_errorCode & 0x000FF000); } }
		public Data.LibraryServerError.ErrorCodes RemoteErrorCode 
		{ 
			get 
			{
				if (this.ErrorClass == ErrorClassKind.LIBSERVER_REMOTE_ERRORS)
					return (Data.LibraryServerError.ErrorCodes)((int)m_errorCode & 0x00000FFF);
				else
					return (Data.LibraryServerError.ErrorCodes)(0);
			} 
		}
		public bool IsInternal { get { return m_isInternal; } }
		#endregion

		#region Private stuff and helpers
		private static System.String ErrorToString(ErrorCodes err)
		{
			foreach (ErrorCodesDesc desc in ERROR_MSG)
			{
				if (desc.m_code == err)
					return desc.m_msg;
			}
			return System.String.Empty;
		}

		private static System.String ErrorToStringWithOverloadOrSubstitution(ErrorCodes err, 
			string msg1, string msg2)
		{
			foreach (ErrorCodesDesc desc in ERROR_MSG)
			{
				if (desc.m_code == err)
					// NOTE: At the moment supports only 2 strings set in the format (substitution)
					return System.String.Format(desc.m_msg, msg1 == null ? System.String.Empty : msg1,
						msg2 == null ? System.String.Empty : msg2);
			}
			return System.String.Empty;
		}

		private static bool ErrorToInternal(ErrorCodes err)
		{
			foreach (ErrorCodesDesc desc in ERROR_MSG)
			{
				if (desc.m_code == err)
					return desc.m_isInternal;
			}
			return true;
		}
		#endregion
	}
}
