using System;
using Renmevik.DCPSecurity.Base;
using Renmevik.ViewModel.Publisher.Resources;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Exception thrown when the account could not be created.
    /// </summary>
    public class AccountCreationException : Exception
    {
		/// <summary>
		/// Constructor for the Account Creation Exception.
		/// </summary>
		/// <param name="code">The code that caused the exception.</param>
        internal AccountCreationException(CreateAccountOperationStatusEnum code)
        {
			switch (code)
			{
				case CreateAccountOperationStatusEnum.EmailAlreadyExists:
					m_message = PublisherViewModelStrings.IDS_ACCOUNT_EMAIL_EXISTS;
					break;
				case CreateAccountOperationStatusEnum.EmailSyntaxInvalid:
					m_message = PublisherViewModelStrings.IDS_ACCOUNT_EMAILBADSYNTAX;
					break;
				case CreateAccountOperationStatusEnum.PasswordSyntaxInvalid:
					m_message = PublisherViewModelStrings.IDS_ACCOUNT_PWDBADSYNTAX;
					break;
				case CreateAccountOperationStatusEnum.UserNameAlreadyExists:
					m_message = PublisherViewModelStrings.IDS_ACCOUNT_USERNAME_EXISTS;
					break;
				case CreateAccountOperationStatusEnum.UserNameSyntaxInvalid:
					m_message = PublisherViewModelStrings.IDS_ACCOUNT_USERBADSYNTAX;
					break;
				case CreateAccountOperationStatusEnum.FailureUnknown:
					m_message = PublisherViewModelStrings.IDS_ACCOUNT_UNKNOWN;
					break;
				case CreateAccountOperationStatusEnum.QuotaExceeded:
					m_message = PublisherViewModelStrings.IDS_ACCOUNT_APPQUOTA;
					break;
				default:
					break;
			}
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
