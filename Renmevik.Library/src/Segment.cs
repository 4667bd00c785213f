/*
 * Represents a segment, a time range inside a scene, through ISegment. Values are kept in the base
 * segment data, and every change is reported to the attached extension and then to PropertyChanged
 * listeners. The segment's cue points are stored as ticks relative to its scene, and MediaCueIn
 * and MediaCueOut turn them into positions in the medium by adding the scene's cue-in. Like a
 * scene, a new segment gets an author signature with matching UTC creation and modification dates,
 * finds its document two parent levels up, accepts visitors and builds a DCPReference for itself.
 * Segments resolve no references of their own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using Renmevik.Library.Data;
using Renmevik.Common;

namespace Renmevik.Library
{
  /// <summary>
  /// Interface for Segment
  /// </summary>
  internal class Segment : Renmevik.Library.Data.Segment, ISegment, IReferencable
  {
    #region STATIC METHODS
    #endregion // STATIC METHODS

    #region CONSTRUCTORS    
            
    public Segment()
      : base(DocumentFactory.Instance)
    {
      // Every new segment receives a signature from the shared DocumentFactory. ModifiedDate is
      // copied from CreationDate so both hold the same UTC instant, and UserId starts at 0.
      this.Signature = DocumentFactory.Instance.CreateAuthorSignature();
      this.Signature.CreationDate = DateTime.UtcNow;
      this.Signature.ModifiedDate = Signature.CreationDate;
      this.Signature.UserId = 0;
    }
    #endregion // CONSTRUCTORS

    #region DESTRUCTORS/FINALIZER
    #endregion // DESTRUCTORS/FINALIZER

    #region PROPERTIES

    /// <summary>
    /// Used by the Name setter so the notified name is always this string.
    /// </summary>
    private const string NamePropertyName = "Name";

    /// <summary>
    /// Segment's name (not unique in a document). 
    /// </summary>
    public string Name
    {
      get
      {
        return base.Name;
      }

      set
      {
        base.Name = value;
        NotifyPropertyChanged(NamePropertyName);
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
              // Switching extensions releases the old one with InitAggregate(null) first, then
              // links the new one to this segment. The notification is raised only after that, so
              // the new extension receives it. Assigning the current extension again changes
              // nothing.
              if (m_aggregatedObject != null)
                  m_aggregatedObject.InitAggregate(null);

              m_aggregatedObject = value;
              m_aggregatedObject.InitAggregate(this);
              NotifyPropertyChanged("Extension");
          }
      }
    }

    /// <summary>
    /// Id of the segment in this document object model. Id are not serialized and they correspond to a purely in memory model. This id is compatible with command API.
    /// </summary>
    public long Id
    {
      get
      {
        return base.Id;
      }
    }

    /// <summary>
    /// returns the document containing the current segment or null if none exists
    /// </summary>
    public IDocument Document
    {
      get
      {
        // Debug builds assert that the segment is held by a SegmentList whose parent is a
        // document. In release builds any other arrangement returns null.
        Debug.Assert(!(base.Parent == null) && (base.Parent is Base.SegmentList) &&
               !(base.Parent.Parent == null) && (base.Parent.Parent is IDocument));
        if ((base.Parent == null) || (!(base.Parent is Base.SegmentList) ||
            (base.Parent.Parent == null) || (!(base.Parent.Parent is IDocument))))
        {
          return null;
        }
        return (base.Parent.Parent as IDocument);
      }
    }

    /// <summary>
    /// Description of the segment's content. May be used for duration ( also the name of a Contact Sheet ).
    /// </summary>
    public String Description
    {
      get
      {
        // The interface name Description maps onto the base CommentDescription field, while the
        // notification uses the name Description.
        return base.CommentDescription;
      }

      set
      {
        base.CommentDescription = value;
        NotifyPropertyChanged("Description");
      }
    }

    /// <summary>
    /// URL pointing to the preview for the medium. Note: ThumbnailUrl is automatically synchronized with Preview but might not be always up-to-date.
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
    /// URL pointing to the remote thumbnail for the medium. Note: ThumbnailUrl is automatically synchronized with Preview but might not be always up-to-date.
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
    /// Optional color that was used to represent the segment in the interface (if any). This value is stored in a raw textual form and has no impact. it can be "ARGB=4294901760" or whatever. There is no assumptions on what the client C/S can interpret because in most cases we don't have any control over those color.
    /// </summary>
    public string Color
    {
      get
      {
        // The text is stored and returned as given, and nothing in this class parses it.
        return base.Color;
      }

      set
      {
        base.Color = value;
        NotifyPropertyChanged("Color");
      }
    }

    /// <summary>
    /// A Creation time-stamp corresponding to the object's insertion in the library.
    /// </summary>
    public DateTimeOffset CreationDate
    {
      get
      {
        if (base.Signature == null)
        {
          // A segment without a signature reports the default DateTimeOffset, which is zero ticks
          // at offset zero.
          return new DateTimeOffset();
        }

        return new DateTimeOffset(base.Signature.CreationDate);
      }
    }

    /// <summary>
    /// A ModifiedDate time-stamp corresponding to the date of the last modification of the object.
    /// </summary>
    public DateTimeOffset ModifiedDate
    {
      get
      {
        if (base.Signature == null)
        {
          return new DateTimeOffset();
        }

        return new DateTimeOffset(base.Signature.ModifiedDate);
      }

      set
      {
        if (base.Signature == null)
        {
          // Creates the signature when it is absent so the modification date can always be
          // written.
          base.Signature = DocumentFactory.Instance.CreateAuthorSignature();
        }
        // Stored as UTC, so 09:30 at -05:00 becomes 14:30 UTC.
        base.Signature.ModifiedDate = value.UtcDateTime;
        NotifyPropertyChanged("ModifiedDate");
      }
    }

    /// <summary>
    /// Raw medium time entry that defines the segment in the context of the media
    /// </summary>
    public IScene Scene
    {
      get
      {
        return (IScene)base.Scene;
      }
      set
      {
        // This cast lets null through, unlike the ISegment.Scene setter. It throws
        // InvalidCastException for an IScene that is not a Base.Scene.
        base.Scene = (Base.Scene)value;
        NotifyPropertyChanged("Scene");
      }
    }

    /// <summary>
    /// List of collated words that identifies a cluster of related media and scenes
    /// </summary>
    public IKeywordListList Keywords
    {
      get
      {
        return (IKeywordListList)base.Keywords;
      }
      set
      {
        base.Keywords = (Base.KeywordList)value;
        NotifyPropertyChanged("Keywords");
      }
    }

    /// <summary>
    /// Collection of audio comments that were added to the segments
    /// </summary>
    public IAudioCommentList AudioComments
    {
      get
      {
        return (IAudioCommentList)base.AudioComments;
      }
      set
      {
        base.AudioComments = (Base.AudioCommentList)value;
        NotifyPropertyChanged("AudioComments");
      }
    }

    /// <summary>
    /// Drawing associated to the segment. Can be null.
    /// </summary>
    public IDrawing Drawing
    {
      get
      {
        return (IDrawing)base.Drawing;
      }
      set
      {
        base.Drawing = (Base.Drawing)value;
        NotifyPropertyChanged("Drawing");
      }
    }

    /// <summary>
    /// Collection of properties associated to secondary tracks that can be seen synchronized with main track. Tracks are owned by the scene and secondary track properties are merely an extension that depends on the number of tracks.
    /// </summary>
    public IDeviceTrackPropertyList SecundaryTracksProperties
    {
      get
      {
        return (IDeviceTrackPropertyList)base.SecundaryTracksProperties;
      }
      set
      {
        // Assigned values must derive from Base.DeviceTrackProperties, or the cast throws
        // InvalidCastException.
        base.SecundaryTracksProperties = (Base.DeviceTrackProperties)value;
        NotifyPropertyChanged("SecundaryTracksProperties");
      }
    }

    /// <summary>
    /// Visit the object with the specifed visitor
    /// </summary>
    /// <param name="visitor">Visitor that will traverse the object hierarchy</param>
    public void Accept(ILibraryEntityVisitor visitor)
    {
      // The visitor receives this segment through VisitSegment.
      visitor.VisitSegment(this);
    }

    /// <summary>
    /// Gets a structure that represents an abstract reference for that object. This reference is to distinguish object by direct memory pointer like in actual in memory library, instead we use an on disk reference scheme until we switch to ILibrary based implementation. Can be returned in server process.
    /// </summary>
    /// <returns>Returns an abstract representation of the share reference so that acces throug different process can be made.</returns>
    public Base.DCPReference GetDCPReference()
    {
      // Create abstract reference serializable object
      ReferenceBuilder referenceBuilder = new ReferenceBuilder();
      // Each call builds the reference from this segment with a new ReferenceBuilder.
      return referenceBuilder.CreateDCPReference(this);
    }

    /// <summary>
    /// Id of the segment in this document object model. Id are not serialized and they correspond to a purely in memory model.
    /// </summary>
    public int ReferenceId
    {
      get
      {
        return base.ReferenceId;
      }
    }

    /// <summary>
    /// Find the requested object from this object
    /// </summary>
    /// <param name="itemType">Type of the object we need</param>
    /// <param name="referenceId">Reference id of the object we need</param>
    public IReferenceBuildable LocateReferencedItem(Type itemType, int referenceId)
    {
      // Segments have no reference to other kind of objects
      return null;
    }

    #endregion // PROPERTIES

    #region PUBLIC/PROTECTED/INTERNAL METHODS
    #region ISEGMENT INTERFACE METHODS

    /// <summary>
    /// Indicates the start time in media properties of the viewable entity. Position may be relative to a Scene when viewable is a Scene or relative to a video when viewable is a video. Position is relative to the 0 instant of a video (=origin) or relative to the start of the media (when relateToScene is true)
    /// </summary>
    public MediaPosition CueIn
    {
      get
      {
        // Stored as ticks relative to the scene's cue-in and rebuilt through a TimeSpan on each
        // read. For example, 20,000,000 ticks read as 2 seconds.
        return new TimeSpan(base.CueIn);
      }

      set
      {
        // Only the tick count of the position is kept.
        base.CueIn = value.Ticks;
        NotifyPropertyChanged("CueIn");
      }
    }

    /// <summary>
    /// Indicates the end time in media properties of the viewable entity. Position may be relative to a Scene when viewable is a Scene or relative to a video when viewable is a video.
    /// </summary>
    public MediaPosition CueOut
    {
      get
      {
        // CueOut uses the same tick storage and the same scene-relative origin as CueIn.
        return new TimeSpan(base.CueOut);
      }

      set
      {
        base.CueOut = value.Ticks;
        NotifyPropertyChanged("CueOut");
      }
    }

    IScene ISegment.Scene
    {
      get
      {
        return this.Scene;
      }

      set
      {
        // Through ISegment a segment cannot be left without a scene: null throws
        // LibraryCoreException with ERR_TYPE_MISMATCH, whereas the public Scene setter accepts it.
        if (value == null)
        {
          throw new LibraryCoreException(LibraryCoreException.ErrorCodes.ERR_TYPE_MISMATCH);
        }
        this.Scene = value;
      }
    }

    /// <summary>
    /// Cue-in position that is relative to the associated medium file.
    /// </summary>
    public MediaPosition MediaCueIn
    {
      get
      {
        // The scene is read once and reused for both the null check and the sum.
        IScene scene = this.Scene;

        if (scene == null)
        {
          // Without a scene there is no medium origin, so zero is returned rather than the
          // segment's own cue-in.
          return MediaPosition.Zero;
        }
        else
        {
          // The scene's cue-in plus the segment's cue-in. A scene starting at 10 s in the medium
          // and a segment cue-in of 2 s give 12 s.
          return new MediaPosition(scene.CueIn) + this.CueIn;
        }
      }
    }

    /// <summary>
    /// Cue-out position that is relative to the associated medium file.
    /// </summary>
    public MediaPosition MediaCueOut
    {
      get
      {
        IScene scene = this.Scene;

        if (scene == null)
        {
          return MediaPosition.Zero;
        }
        else
        {
          // The scene's cue-in is also the origin for the cue-out. A scene cue-in of 10 s and a
          // segment cue-out of 5 s give 15 s in the medium.
          return new MediaPosition(scene.CueIn) + this.CueOut;
        }
      }
    }
    #endregion // ISEGMENT INTERFACE METHODS

    #region IAGGREGABLELIBRARYOBJECT INTERFACE METHODS
    #endregion // IAGGREGABLELIBRARYOBJECT INTERFACE METHODS

    /// <summary>
    /// Called when DeepCopyTo generic method as completed. This function allows you to copy the derived object private data.
    /// </summary>
    /// <param name="target"></param>
    protected override void DerivedDeepCopyTo(Base.Segment target)
    {
      // Only the base copy runs, so the target does not inherit this segment's extension or
      // PropertyChanged subscribers.
      base.DerivedDeepCopyTo(target);
    }

    /// <summary>
    /// Called when ReadXml generic method as completed. This function allows you to read the derived object private data.
    /// </summary>
    /// <param name="xmlReader"></param>
    protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
    {
      base.DerivedReadXmlAsEmbedded(xmlReader);
      // Whatever the base reader does, false is returned.
      return false;
    }

    /// <summary>
    /// Writes the derived object private data
    /// </summary>
    /// <param name="writer"></param>
    protected override void DerivedWriteXmlAsEmbedded(XmlWriter writer)
    {
      base.DerivedWriteXmlAsEmbedded(writer);
    }
    #endregion // PUBLIC/PROTECTED/INTERNAL METHODS

    #region PRIVATE METHODS
                    
    private void NotifyPropertyChanged(String propertyName)
    {
      // The extension is told first, then the PropertyChanged subscribers, both with the same
      // name.
      if (m_aggregatedObject != null)
      {
        m_aggregatedObject.NotifyPropertyChanged(propertyName);
      }

      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion // PRIVATE METHODS        

    #region PRIVATE STRUCTURES
    #endregion // PRIVATE STRUCTURES

    #region PRIVATE DATABASE OBJECTS

    #region IMEMBERS

    /// <summary>
    /// The extension attached through the Extension setter and notified by NotifyPropertyChanged.
    /// </summary>
    private IAggregatedObject m_aggregatedObject;

    #endregion // IMEMBERS

    #region EVENT HANDLERS

    #endregion // EVENT HANDLERS

    #endregion // PRIVATE DATABASE OBJECTS

    #region LIBRARY CORE EVENTS

    /// <summary>
    /// Event raised whenever some property of the object instance has been modified
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion // LIBRARY CORE EVENTS
  }
}
