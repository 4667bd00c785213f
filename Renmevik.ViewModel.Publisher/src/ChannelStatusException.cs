using System;
using Renmevik.DCPSecurity.Base;
using Renmevik.ViewModel.Publisher.Resources;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Exception thrown when the channel status of the personal channel could not be retrieved.
    /// </summary>
    public class ChannelStatusException : Exception
    {
		/// <summary>
		/// Constructor for the exception.
		/// </summary>
		/// <param name="innerException"></param>
		internal ChannelStatusException(Exception innerException)
			: base("", innerException)
		{
			m_message = string.Format(PublisherViewModelStrings.IDS_CHANNELSTATUS_WEBEXCEPTION, innerException.Message);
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
