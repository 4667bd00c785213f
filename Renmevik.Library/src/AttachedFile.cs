/*
 * Wraps the stored attached-file record so that each setter writes the inherited value and then
 * raises a change notice. Notices go first to the attached extension object, if there is one, and
 * then to PropertyChanged listeners, so an extension sees each change before any binding does.
 */
using Renmevik.Library.Data;
using Renmevik.Common;

namespace Renmevik.Library
{
	internal class AttachedFile : Data.AttachedFile, IAttachedFile
    {
		public AttachedFile()
			: base(DocumentFactory.Instance)
		{
		}

		public string DownloadURL
		{
			get { return base.DownloadURL; }
			set
			{
				base.DownloadURL = value;
				NotifyPropertyChanged("DownloadURL");
			}
		}

		public string DownloadURLRemote
		{
			get { return base.DownloadURLRemote; }
			set
			{
				base.DownloadURLRemote = value;
				NotifyPropertyChanged("DownloadURLRemote");
			}
		}

		public string OriginalFileName
		{
			get { return base.OriginalName; }
			set
			{
				// The stored field is OriginalName, but the notice carries "OriginalFileName" so
				// that listeners bound to the interface name see the change.
				base.OriginalName = value;
				NotifyPropertyChanged("OriginalFileName");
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
				// Assigning the current extension again does nothing and raises no notice. A
				// different one causes the old one to be detached, the new one to be bound to this
				// file, and then "Extension" to be announced.
				if (m_aggregatedObject != value)
				{
					if (m_aggregatedObject != null) m_aggregatedObject.InitAggregate(null);
					m_aggregatedObject = value;
					m_aggregatedObject.InitAggregate(this);
					NotifyPropertyChanged("Extension");
				}
			}
		}

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		private void NotifyPropertyChanged(string propertyName)
		{
			if (m_aggregatedObject != null) m_aggregatedObject.NotifyPropertyChanged(propertyName);
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}
}
