/*
 * Represents a scene of a document through IScene, keeping values in the base scene data. Every
 * change is reported by property name, first to the attached extension and then to PropertyChanged
 * listeners. A new scene gets an author signature whose creation and modification dates are the
 * same UTC instant, and CreationDate and ModifiedDate read and write that signature. The owning
 * document is found two parent levels up, from the scene to its scene list and from the list to
 * the document. The same path is used to resolve segment references by reference id, and the scene
 * also accepts visitors and builds a DCPReference for itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using Renmevik.Common;

namespace Renmevik.Library
{
  /// <summary>
  /// Interface for Scene
  /// </summary>
  internal class Scene : Renmevik.Library.Data.Scene, IScene, IReferencable
	{
    #region STATIC METHODS
    #endregion // STATIC METHODS

    #region CONSTRUCTORS  
            
    /// <summary>
    /// Constructor for class Scene
    /// </summary>
    internal Scene() : base(DocumentFactory.Instance)
    {
      // The signature comes from the shared DocumentFactory instance, so every new scene starts
      // with one.
      this.Signature = DocumentFactory.Instance.CreateAuthorSignature();
      this.Signature.CreationDate = DateTime.UtcNow;
      // Copying CreationDate instead of reading the clock again makes both dates exactly equal on
      // a new scene. UserId starts at 0.
      this.Signature.ModifiedDate = Signature.CreationDate;
      this.Signature.UserId = 0;
    }

    #endregion // CONSTRUCTORS

    #region DESTRUCTORS/FINALIZER
    #endregion // DESTRUCTORS/FINALIZER

    #region PROPERTIES

    /// <summary>
    /// Shared by the Name setter so the notified name is always the same string.
    /// </summary>
    private const string NamePropertyName = "Name";

    /// <summary>
    /// A name that identifies a scene in a document.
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
          // The previous extension is released through InitAggregate(null) before the new one is
          // linked with InitAggregate(this). The notification comes last, so the new extension is
          // the one told about the change. Setting the current extension again changes nothing.
          if (m_aggregatedObject != null)
            m_aggregatedObject.InitAggregate(null);

          m_aggregatedObject = value;
          m_aggregatedObject.InitAggregate(this);
          NotifyPropertyChanged("Extension");
        }
      }
    }

    /// <summary>
    /// Id of the scene in this document object model. Id are not serialized and they correspond to a purely in memory model. This id is compatible with command API.
    /// </summary>
    public long Id
    {
      get
      {
        return base.Id;
      }
    }

    /// <summary>
    /// returns the document containing the current scene or null if none exists
    /// </summary>
    public IDocument Document
    {
      get
      {
        // Debug builds assert that the scene sits in a SceneList owned by a document. Release
        // builds return null for any other arrangement, such as a scene not yet added to a list.
        Debug.Assert(!(base.Parent == null) && (base.Parent is Base.SceneList) &&
               !(base.Parent.Parent == null) && (base.Parent.Parent is IDocument));
        if ((base.Parent == null) || (!(base.Parent is Base.SceneList) ||
            (base.Parent.Parent == null) || (!(base.Parent.Parent is IDocument))))
        {
          return null;
        }
        // The scene's parent is its list and the list's parent is the document, hence the two
        // steps up.
        return (base.Parent.Parent as IDocument);
      }
    }

    /// <summary>
    /// Indicates a time offset that should be applied when playing back a scene in a multi-camera project. This time offset is used in conjunction with SceneTimestamp. 
    /// </summary>
    public TimeSpan SynchTimeOffset
    {
      get
      {
        return base.SynchTimeOffset;
      }
      set
      {
        base.SynchTimeOffset = value;
        NotifyPropertyChanged("SynchTimeOffset");
      }
    }

    /// <summary>
    /// Time stamp that indicates when the recording was started. Time-stamp is stored as UTC to be position independent. Timestamp value of 0 corresponds to undefined timestamp.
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
    /// Default start time edit-point for scene. This is the default value for determination of the first instant of the video to be played in ViewerPro. Position is relative to the 0 instant of a video (= origin)
    /// </summary>
    public TimeSpan CueIn
    {
      get
      {
        // CueIn and CueOut are stored as tick counts in the base class and turned into a TimeSpan
        // on each read. For example, 50,000,000 ticks read back as 5 seconds.
        return new TimeSpan(base.CueIn);
      }

      set
      {
        // Only the ticks are kept, and a TimeSpan holds them exactly, so the value read back
        // equals the one set.
        base.CueIn = value.Ticks;
        NotifyPropertyChanged("CueIn");
      }
    }

    /// <summary>
    /// Default end time edit-point for scene. This is the default value for determination of the last instant of the video to be played in ViewerPro.
    /// </summary>
    public TimeSpan CueOut
    {
      get
      {
        return new TimeSpan(base.CueOut);
      }

      set
      {
        base.CueOut = value.Ticks;
        NotifyPropertyChanged("CueOut");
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
    /// Description string that overrides the synchronization check between scenes of a multi-camera project. Check is enabled only when the description is not empty. Taken in a broad sense, User can enter any description that will help him to distinguish is media from others.
    /// </summary>
    public string Description
    {
      get
      {
        return base.Description;
      }
      set
      {
        base.Description = value;
        NotifyPropertyChanged("Description");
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
          // Without a signature the result is the default DateTimeOffset, which has zero ticks and
          // a zero offset.
          return new DateTimeOffset();
        }

        // The stored DateTime is wrapped as is. The constructor fills it from DateTime.UtcNow, and
        // such a value gives a zero offset.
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
          // A missing signature is created on demand, so the modification date always has a place
          // to be stored.
          base.Signature = DocumentFactory.Instance.CreateAuthorSignature();
        }
        // The value is normalized to UTC before it is stored. For example, 14:00 at +02:00 is kept
        // as 12:00 UTC.
        base.Signature.ModifiedDate = value.UtcDateTime;
        NotifyPropertyChanged("ModifiedDate");
      }
    }

    /// <summary>
    /// Access (RO) to device track collection in current scene.
    /// </summary>
    IDeviceTrackList IScene.DeviceTracks
    {
      get
      {
        // The base track list is cast to the concrete DeviceTrackList, so this getter throws
        // InvalidCastException if the base holds another list type.
        return (DeviceTrackList)base.DeviceTracks;
      }
    }

    /// <summary>
    /// List of collated words that identify a cluster of related media and scenes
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
    /// Collection of audio comments that were added to the scene (or the segments it contains)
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
    /// Drawing associated to the scene. Can be null.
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
    /// Data overlay associated with the scene. Can be null.
    /// </summary>
    public IGraphicDataOverlay DataOverlay
    {
      get
      {
        return (IGraphicDataOverlay)base.DataOverlay;
      }
      set
      {
        base.DataOverlay = (Base.GraphicDataOverlay)value;
        NotifyPropertyChanged("DataOverlay");
      }
    }

    /// <summary>
    /// Collection of properties associated to secondary tracks included in this document
    /// </summary>
    public IDeviceTrackPropertyList DeviceTrackProperties
    {
      get
      {
        return (IDeviceTrackPropertyList)base.DeviceTrackProperties;
      }
    }

    #endregion // PROPERTIES

    #region PUBLIC/PROTECTED/INTERNAL METHODS

    /// <summary>
    /// Called when DeepCopyTo generic method as completed. This function allows you to copy the derived object private data.
    /// </summary>
    /// <param name="target"></param>
    protected override void DerivedDeepCopyTo(Base.Scene target)
    {
      // Only the base copy runs, so the extension and PropertyChanged subscribers of this scene
      // are not carried over to the target.
      base.DerivedDeepCopyTo(target);
    }

    /// <summary>
    /// Called when ReadXml generic method as completed. This function allows you to read the derived object private data.
    /// </summary>
    /// <param name="xmlReader"></param>
    protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
    {
      // The base reader runs, but its effect on the return value is discarded: false is always
      // returned.
      base.DerivedReadXmlAsEmbedded(xmlReader);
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

    /// <summary>
    /// Gets a structure that represents an abstract reference for that object. This reference is to distinguish object by direct memory pointer like in actual in memory library, instead we use an on disk reference scheme until we switch to ILibrary based implementation. Can be returned in server process.
    /// </summary>
    /// <returns>Returns an abstract representation of the share reference so that acces throug different process can be made.</returns>
    public Base.DCPReference GetDCPReference()
    {
      // Create abstract reference serializable object
      ReferenceBuilder referenceBuilder = new ReferenceBuilder();
      // A new ReferenceBuilder is created on each call and builds the reference from this scene.
      return referenceBuilder.CreateDCPReference(this);
    }

    /// <summary>
    /// Visit the object with the specifed visitor
    /// </summary>
    /// <param name="visitor">Visitor that will traverse the object hierarchy</param>
    public void Accept(ILibraryEntityVisitor visitor)
    {
      // The visitor receives this scene through VisitScene and decides itself what to do with it.
      visitor.VisitScene(this);
    }

    /// <summary>
    /// Find the requested object from this object
    /// </summary>
    /// <param name="itemType">Type of the object we need</param>
    /// <param name="referenceId">Reference id of the object we need</param>
    public IReferenceBuildable LocateReferencedItem(Type itemType, int referenceId)
    {
      // Only segment lookups are served here, and any other requested type gives null.
      if (itemType == typeof(ISegment))
      {
        if (base.Parent == null)
        {
          return null;
        }

        // Segments are looked up in the document's segment list, which is reached through the
        // scene list's parent. A scene outside a list, or a list not owned by a Document, yields
        // null.
        Document document = base.Parent.Parent as Document;
        if (document == null)
        {
          return null;
        }

        SegmentList list = document.Segments as SegmentList;
        if (list == null)
        {
          return null;
        }

        // The lookup result goes through an as-cast to Segment, so anything returned that is not a
        // Segment becomes null.
        return list.LocateSegmentByRefId(referenceId) as Segment;
      }
      return null;
    }

    #endregion // PUBLIC/PROTECTED/INTERNAL METHODS

    #region ISCENE INTERFACE METHODS
    #endregion // ISCENE INTERFACE METHODS

    #region IAGGREGABLELIBRARYOBJECT INTERFACE METHODS
    #endregion // IAGGREGABLELIBRARYOBJECT INTERFACE METHODS

    #region PRIVATE METHODS

    private void NotifyPropertyChanged(String propertyName)
    {
      // The extension hears about a change before the PropertyChanged subscribers do.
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
    /// The extension linked by the Extension setter. NotifyPropertyChanged forwards to it whenever
    /// it is set.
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

    #region IREFERENCESBUILDABLE Members

    /// <summary>
    /// Both interfaces that declare ReferenceId expose the same base value, so a scene has one
    /// reference id whichever interface is used. SceneList.LocateSceneByRefId matches scenes
    /// against this id.
    /// </summary>
    int IScene.ReferenceId
    {
      get
      {
        return base.ReferenceId;
      }
    }

    int IReferenceBuildable.ReferenceId
    {
      get
      {
        return base.ReferenceId;
      }
    }

    #endregion
  }
}
