using System;
using Renmevik.DCPSecurity.Base;
using Renmevik.ViewModel.Publisher.Resources;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Exception thrown when the channel could not be created.
    /// </summary>
    public class ChannelCreationException : Exception
    {
		/// <summary>
		/// Constructor for the Channel Creation Exception.
		/// </summary>
		/// <param name="code">The code that caused the exception.</param>
		internal ChannelCreationException(CreateChannelOperationStatusEnum code)
		{
			switch (code)
			{
				case CreateChannelOperationStatusEnum.ChannelAlreadyExists:
					m_message = PublisherViewModelStrings.IDS_CHANNEL_EXISTS;
					break;
				case CreateChannelOperationStatusEnum.ChannelNameSyntaxInvalid:
					m_message = PublisherViewModelStrings.IDS_CHANNEL_BADSYNTAX;
					break;
				case CreateChannelOperationStatusEnum.FailureUnknown:
					m_message = PublisherViewModelStrings.IDS_CHANNEL_UNKNOWN;
					break;
				case CreateChannelOperationStatusEnum.QuotaExceeded:
					m_message = PublisherViewModelStrings.IDS_CHANNEL_APPQUOTA;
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
