/*
 * Adds change notification to the stored audio comment: each setter stores the value in the
 * inherited property of the same name and then reports that name. Notices reach the attached
 * extension object first and then the PropertyChanged listeners.
 */
using Renmevik.Library.Data;
using System;
using Renmevik.Common;

namespace Renmevik.Library
{
	internal class AudioComment : Data.AudioComment, IAudioComment
	{
		public AudioComment()
			: base(DocumentFactory.Instance)
		{
		}

		#region IAudioComment Members

		public string NameOrDescription
		{
			get
			{
				return base.NameOrDescription;
			}
			set
			{
				base.NameOrDescription = value;
				NotifyPropertyChanged("NameOrDescription");
			}
		}

		public Uri AudioURL
		{
			get
			{
				return base.AudioURL;
			}
			set
			{
				// AudioURL and AudioURLRemote are separate stored values, each with its own
				// notice, so setting one leaves the other as it was.
				base.AudioURL = value;
				NotifyPropertyChanged("AudioURL");
			}
		}

		public Uri AudioURLRemote
		{
			get
			{
				return base.AudioURLRemote;
			}
			set
			{
				base.AudioURLRemote = value;
				NotifyPropertyChanged("AudioURLRemote");
			}
		}


		private IAggregatedObject m_aggregatedObject;
		public IAggregatedObject Extension
		{
			get
			{
				return m_aggregatedObject;
			}
			set
			{
				if (value == null)
				{
					if (m_aggregatedObject != null)
					{
						m_aggregatedObject.InitAggregate(null);
						m_aggregatedObject = null;
						NotifyPropertyChanged("Extension");
					}
					return;
				}
				// Re-assigning the current extension is a no-op with no notice. Switching to a new
				// one detaches the old one, binds the new one to this comment and announces
				// "Extension".
				if (m_aggregatedObject != value)
				{
					if (m_aggregatedObject != null) m_aggregatedObject.InitAggregate(null);
					m_aggregatedObject = value;
					m_aggregatedObject.InitAggregate(this);
					NotifyPropertyChanged("Extension");
				}
			}
		}

		#endregion

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		private void NotifyPropertyChanged(string propertyName)
		{
			if (m_aggregatedObject != null) m_aggregatedObject.NotifyPropertyChanged(propertyName);
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}
}
