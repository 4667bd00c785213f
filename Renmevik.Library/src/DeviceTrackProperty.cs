/*
 * Adds change notification to the stored device-track property, which is built with the shared
 * DocumentFactory instance. Each setter stores the value in the inherited field and then raises
 * PropertyChanged with that name, with no extension object involved.
 */
using Renmevik.Library.Data;

namespace Renmevik.Library
{
	internal class DeviceTrackProperty : Data.DeviceTrackProperty, IDeviceTrackProperty
	{
		public DeviceTrackProperty()
			: base(DocumentFactory.Instance)
		{

		}
		#region IDeviceTrackProperty Members

		public int DeviceTrackIndex
		{
			get { return base.DeviceTrackIndex; }
			set
			{
				base.DeviceTrackIndex = value;
				NotifyPropertyChanged("DeviceTrackIndex");
			}
		}

		public string Thumbnail
		{
			get { return base.Thumbnail; }
			set
			{
				base.Thumbnail = value;
				NotifyPropertyChanged("Thumbnail");
			}
		}

		public string ThumbnailRemote
		{
			get { return base.ThumbnailRemote; }
			set
			{
				base.ThumbnailRemote = value;
				NotifyPropertyChanged("ThumbnailRemote");
			}
		}

		public IDrawing Drawing
		{
			get { return (IDrawing)base.Drawing; }
			set
			{
				// A value that is not a Base.Drawing throws on the cast, which leaves the stored
				// drawing unchanged and raises no notice.
				base.Drawing = (Base.Drawing)value;
				NotifyPropertyChanged("Drawing");
			}
		}

		#endregion
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		private void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}
}
