/*
 * Exposes a media file entry of the library through IMedia, storing every value in the base data
 * object and reporting each change by property name. Every setter writes the base value first and
 * then calls NotifyPropertyChanged. That method informs the attached extension before any
 * PropertyChanged listeners, so both see the new value. The extension is an IAggregatedObject
 * linked to this media through InitAggregate. A few read-only properties are derived: whether the
 * local file exists, whether a recording start time is set and whether any remote location is
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using Renmevik.Common;

namespace Renmevik.Library
{
    /// <summary>
    /// Interface for Media
    /// </summary>
    internal class Media : Renmevik.Library.Data.Media, IMedia, INotifyPropertyChanged
    {
        #region STATIC METHODS
        #endregion // STATIC METHODS

        #region CONSTRUCTORS

        public Media()
          : base(DocumentFactory.Instance)
        {
        }

        #endregion // CONSTRUCTORS

        #region DESTRUCTORS/FINALIZER
        #endregion // DESTRUCTORS/FINALIZER

        #region PUBLIC / PROTECTED PROPERTIES

        /// <summary>
        /// Url pointing to the preview PD file. Note: this value is stored and exported in a canonical form (Macintosh HFS path) for compatibility with saved file on this platform.
        /// </summary>
        public string PreviewPDURL
        {
            get
            {
                return base.PreviewPDURL;
            }
            set
            {
                // The base value is written before the notification, so a listener reading
                // PreviewPDURL back gets the new value. Every other setter in this class uses the
                // same order.
                base.PreviewPDURL = value;
                NotifyPropertyChanged("PreviewPDURL");
            }
        }

        /// <summary>
        /// URL pointing to the local media file. Note: this value is stored and exported in a canonical form (Macintosh HFS path) for compatibility with saved file on this platform.
        /// </summary>
        public string LocalURL
        {
            get
            {
                return base.LocalURL;
            }
            set
            {
                base.LocalURL = value;
                NotifyPropertyChanged("LocalURL");
            }
        }

        /// <summary>
        /// Url pointing to the preview PD file on remote. Note: this value is stored and exported in a canonical form (Macintosh HFS path) for compatibility with saved file on this platform.
        /// Example: PreviewPDURLRemote may be a web URL corresponding to the medium store in the media cluster. When the medium is transfered to the local service a local clone is stored locally and PreviewPDURL is updated accordingly. So PreviewPDURLRemote remembers the remote storage version.
        /// </summary>
        public string PreviewPDURLRemote
        {
            get
            {
                return base.PreviewPDURLRemote;
            }
            set
            {
                base.PreviewPDURLRemote = value;
                NotifyPropertyChanged("PreviewPDURLRemote");
            }
        }

        /// <summary>
        /// URL pointing to the remote media file. Note: this value is stored and exported in a canonical form (Macintosh HFS path) for compatibility with saved file on this platform.
        /// Example: LocalURLRemote may be a web URL corresponding to the medium store in the media cluster. When the medium is transfered to the local service a local clone is stored locally and LocalURL is updated accordingly. So LocalURLRemote remembers the remote storage version.
        /// </summary>
        public string LocalURLRemote
        {
            get
            {
                return base.LocalURLRemote;
            }
            set
            {
                base.LocalURLRemote = value;
                NotifyPropertyChanged("LocalURLRemote");
            }
        }

        /// <summary>
        /// Returns a boolean that indicates if the LocalURL file actually exist on the local disk
        /// </summary>
        public bool LocalURLExist
        {
            get
            {
                // Create Uri from local path
                Uri mediaLocalUri;
                // A null or unparseable LocalURL makes TryCreate return false, which leads to a
                // false result below instead of an exception.
                bool parseSuccess = Uri.TryCreate(this.LocalURL, UriKind.RelativeOrAbsolute, out mediaLocalUri);
                // In debug builds this assertion reports any LocalURL that is not a file URI.
                // Release builds skip it and rely on the check that follows.
                Debug.Assert(parseSuccess && mediaLocalUri.IsFile);

                if (!parseSuccess || !mediaLocalUri.IsFile)
                {
                    // Video is not local
                    return false;
                }

                // The file URI is turned into a plain local path through LocalPath, and
                // File.Exists returns false both for a missing file and for a path it cannot
                // check.
                return File.Exists(mediaLocalUri.LocalPath);
            }
        }

        /// <summary>
        /// URL pointing to the thumbnail of media file. Note: this value is stored and exported in a canonical form (Macintosh HFS path) for compatibility with saved file on this platform.
        /// Example: ThumbnailRemote may be a web URL corresponding to the medium store in the media cluster. When the medium is transfered to the local service a local clone is stored locally and Thumbnail is updated accordingly. So ThumbnailRemote remembers the remote storage version.
        /// </summary>
        public string Thumbnail
        {
            get
            {
                return base.Thumbnail;
            }
            set
            {
                base.Thumbnail = value;
                NotifyPropertyChanged("Thumbnail");
            }
        }

        /// <summary>
        /// URL pointing to the thumbnail of media file. Note: this value is stored and exported in a canonical form (Macintosh HFS path) for compatibility with saved file on this platform.
        /// </summary>
        public string ThumbnailRemote
        {
            get
            {
                return base.ThumbnailRemote;
            }
            set
            {
                base.ThumbnailRemote = value;
                NotifyPropertyChanged("ThumbnailRemote");
            }
        }

        /// <summary>
        /// File name of the original imported medium in original format. May be empty when: file is a track, or original media was already to (viewer) target format, or original format is raw.
        /// </summary>
        public string OriginalFilename
        {
            get
            {
                return base.OriginalFilename;
            }
            set
            {
                base.OriginalFilename = value;
                NotifyPropertyChanged("OriginalFilename");
            }
        }

        /// <summary>
        /// List of collated words that identify a cluster of related media and scenes
        /// </summary>
        public IKeywordListList Keywords
        {
            get
            {
                // The getter casts the base keyword list to IKeywordListList and the setter casts
                // back to Base.KeywordList, so only lists derived from the base class can be
                // assigned.
                return (IKeywordListList)base.Keywords;
            }
            set
            {
                base.Keywords = (Base.KeywordList)value;
                NotifyPropertyChanged("Keywords");
            }
        }

        /// <summary>
        /// Video properties as given by the media manager (not editable)
        /// </summary>
        public Renmevik.Library.Base.MediaProperties VideoProperties
        {
            get
            {
                return base.VideoProperties;
            }
            set
            {
                base.VideoProperties = value;
                NotifyPropertyChanged("VideoProperties");
            }
        }

        /// <summary>
        /// Time stamp that indicates when the recording was started. Time-stamp is stored as UTC to be position independent. Timestamp value with 0AD (zero ticks) value indicates that none has been defined.
        /// </summary>
        public DateTime StartRecTimestampUTC
        {
            get
            {
                return base.StartRecTimestampUTC;
            }

            set
            {
                base.StartRecTimestampUTC = value;
                NotifyPropertyChanged("StartRecTimestampUTC");
            }
        }

        /// <summary>
        /// Returns true if the StartRecTimestampUTC contains a valid data. False otherwise
        /// </summary>
        public bool IsStartRecTimestampDefined
        {
            get
            {
                // The timestamp counts as defined whenever it differs from the base
                // UNDEFINED_START_REC_TIMESTAMP constant. Any other value, including one that is
                // not UTC, is reported as defined.
                return base.StartRecTimestampUTC != Renmevik.Library.Base.Media.UNDEFINED_START_REC_TIMESTAMP;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating aggregated object.
        /// </summary>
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
                else if (m_aggregatedObject != value)
                {
                    // Replacing an extension first releases the old one with InitAggregate(null),
                    // then stores the new one and links it to this media. The change is announced
                    // only after that, so the notification reaches the new extension. Assigning
                    // the extension that is already attached does nothing.
                    if (m_aggregatedObject != null)
                        m_aggregatedObject.InitAggregate(null);

                    m_aggregatedObject = value;
                    m_aggregatedObject.InitAggregate(this);
                    NotifyPropertyChanged("Extension");
                }
            }
        }

        /// <summary>
        /// Return true if at least one of the 3 following conditions is respected: the ThumbnailRemote is not empty, or the LocalURLRemote is not empty or the PreviewPDURLRemote is not empty, False in any other case.
        /// </summary>
        public bool HasRemoteMedia
        {
            get
            {
                // Only the three remote strings are checked, and a null or empty string counts as
                // absent. For example, a media with only ThumbnailRemote set returns true.
                return !String.IsNullOrEmpty(this.ThumbnailRemote) || !String.IsNullOrEmpty(this.LocalURLRemote) || !String.IsNullOrEmpty(this.PreviewPDURLRemote);
            }
        }

        #endregion // PUBLIC / PROTECTED PROPERTIES

        #region PRIVATE METHODS

        private void NotifyPropertyChanged(String propertyName)
        {
            // The extension is notified first, then the PropertyChanged subscribers, each with the
            // same property name.
            if (m_aggregatedObject != null)
            {
                m_aggregatedObject.NotifyPropertyChanged(propertyName);
            }

            if (PropertyChanged != null)
            {
                // The sender is this media object, and the arguments carry the name passed in by
                // the setter.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion // PRIVATE METHODS

        #region IAGGREGABLELIBRARYOBJECT INTERFACE METHODS
        #endregion // IAGGREGABLELIBRARYOBJECT INTERFACE METHODS

        #region PRIVATE DATABASE OBJECTS

        #region IMEMBERS

        /// <summary>
        /// Holds the extension linked through InitAggregate. Only the Extension setter assigns it,
        /// and NotifyPropertyChanged reads it.
        /// </summary>
        private IAggregatedObject m_aggregatedObject;

        #endregion // IMEMBERS

        #endregion // PRIVATE DATABASE OBJECTS

        #region LIBRARY CORE EVENTS

        /// <summary>
        /// Event raised whenever some property of the object instance has been modified
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion // LIBRARY CORE EVENTS
    }
}
