using System;
using Renmevik.DCPSecurity.Base;
using Renmevik.ViewModel.Publisher.Resources;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Exception thrown when the system cannot retrieve channels.
    /// </summary>
    public class UploadChannelListException : Exception
    {
		/// <summary>
		/// Constructor for the exception.
		/// </summary>
		/// <param name="innerException"></param>
		internal UploadChannelListException(Exception innerException)
			: base("", innerException)
		{
			m_message = string.Format(PublisherViewModelStrings.IDS_CANNOTRETRIEVE_CHANNELS, innerException.Message);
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
