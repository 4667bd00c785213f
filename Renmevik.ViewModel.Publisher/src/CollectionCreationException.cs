using System;
using Renmevik.DCPSecurity.Base;
using Renmevik.ViewModel.Publisher.Resources;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Exception thrown when the Collection could not be created.
    /// </summary>
    public class CollectionCreationException : Exception
    {
		/// <summary>
		/// Constructor for the Collection Creation Exception.
		/// </summary>
		/// <param name="code">The code that caused the exception.</param>
        internal CollectionCreationException(CreateCollectionOperationStatusEnum code)
        {
			switch (code)
			{
				case CreateCollectionOperationStatusEnum.CollectionAlreadyExists:
					m_message = PublisherViewModelStrings.IDS_COLLECTION_EXISTS;
					break;
				case CreateCollectionOperationStatusEnum.CollectionNameSyntaxInvalid:
					m_message = PublisherViewModelStrings.IDS_COLLECTION_BADSYNTAX;
					break;
				case CreateCollectionOperationStatusEnum.FailureUnknown:
					m_message = PublisherViewModelStrings.IDS_COLLECTION_UNKNOWN;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Constructor for the Collection Creation Exception.
		/// </summary>
		/// <param name="innerException">The inner exception containing the cause.</param>
		internal CollectionCreationException(Exception innerException)
			: base("", innerException)
		{
			m_message = string.Format(PublisherViewModelStrings.IDS_COLLECTION_WEBEXCEPTION, innerException.Message);
		}

		/// <summary>
		/// Message explaining the cause of the exception.
		/// </summary>
		public override string Message
		{
			get
			{
				return m_message;
			}
		}

		/// <summary>
		/// Message field that complements Message property.
		/// </summary>
		protected string m_message;
	}
}
