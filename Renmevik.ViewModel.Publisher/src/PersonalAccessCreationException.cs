using System;
using Renmevik.DCPSecurity.Base;
using Renmevik.ViewModel.Publisher.Resources;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Exception thrown when the personal access could not be created.
    /// </summary>
    public class PersonalAccessCreationException : Exception
    {
		/// <summary>
		/// Constructor for the PersonalAccess Creation Exception.
		/// </summary>
		/// <param name="code">The code that caused the exception.</param>
		internal PersonalAccessCreationException(CreatePersonalAccessOperationStatusEnum code)
		{
			if (code == CreatePersonalAccessOperationStatusEnum.FailureUnknown)
			{
				m_message = PublisherViewModelStrings.IDS_PERSONALACCESS_UNKNOWN;
			}
        }

		/// <summary>
		/// Constructor for the PersonalAccess Creation Exception.
		/// </summary>
		/// <param name="innerException">The inner exception containing the cause.</param>
		internal PersonalAccessCreationException(Exception innerException)
			: base("", innerException)
		{
			m_message = string.Format(PublisherViewModelStrings.IDS_PERSONALACCESS_UNKNOWN, innerException.Message);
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
