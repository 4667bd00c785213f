/*
 * Presents a base device track through IDeviceTrack. Writable settings are stored in the inherited
 * track and then announced to PropertyChanged listeners, while the kind, reference id, media list
 * and extension are exposed read-only. Notices here go only to listeners and are never forwarded
 * to an extension object.
 */
using Renmevik.Library.Base;
using System;

namespace Renmevik.Library
{
    class DeviceTrack : Renmevik.Library.Base.DeviceTrack, IDeviceTrack
    {
        /// <summary>
        /// The kind is fixed at construction and handed, with the shared DocumentFactory instance,
        /// to the base track; IDeviceTrack.Kind only reads it back.
        /// </summary>
        public DeviceTrack(Guid kind)
            : base(DocumentFactory.Instance, kind)
        {
        }
        public int TrackId
        {
            get { return base.TrackId; }
            set
            {
                base.TrackId = value;
                NotifyPropertyChanged("TrackId");
            }
        }

        public string Label
        {
            get { return base.Label; }
            set
            {
                base.Label = value;
                NotifyPropertyChanged("Label");
            }
        }

        public TimeSpan SynchOffset
        {
            get { return base.SynchOffset; }
            set
            {
                base.SynchOffset = value;
                NotifyPropertyChanged("SynchOffset");
            }
        }

        public IGraphicDataOverlay DataOverlay
        {
            get { return (IGraphicDataOverlay)base.DataOverlay; }
            set
            {
                // The value must be a Base.GraphicDataOverlay, or the cast throws before anything
                // is stored or announced. A null value is stored as null.
                base.DataOverlay = (Base.GraphicDataOverlay)value;
                NotifyPropertyChanged("DataOverlay");
            }
        }

        #region IDeviceTrack Members

        ITrimmedMediaList IDeviceTrack.MediaList
        {
            // The inherited media list is cast to ITrimmedMediaList on every read, so it must
            // implement that interface.
            get { return (ITrimmedMediaList)MediaList; }
        }

        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        Guid IDeviceTrack.Kind
        {
            get { return Kind; }
        }

        int IDeviceTrack.ReferenceId
        {
            get { return ReferenceId; }
        }

        IDeviceTrackExtension IDeviceTrack.Extension
        {
            get { return Extension; }
        }
    }
}
