using System;
using Renmevik.DCPSecurity.Base;
using Renmevik.ViewModel.Publisher.Resources;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Exception thrown when the system cannot retrieve the personal channel.
    /// </summary>
    public class PersonalChannelInfoException : Exception
    {
		/// <summary>
		/// Constructor for the exception.
		/// </summary>
		/// <param name="innerException"></param>
		internal PersonalChannelInfoException(Exception innerException)
			: base("", innerException)
		{
			m_message = string.Format(PublisherViewModelStrings.IDS_CANNOTRETRIEVE_PERSONALCHANNEL, innerException.Message);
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
