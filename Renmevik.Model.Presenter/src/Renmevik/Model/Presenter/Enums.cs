using System;

namespace Renmevik.Model.Presenter
{
    /// <summary>
    /// How far a presenter item's data is known.
    /// </summary>
    public enum PresenterItemStateEnum
    {
        NotInitialized,
        Initialized,
        Retrieved = Initialized,
        Loading,
        Loaded,
        Complete,
        DataIncomplete,
        DataOk,
        ContentReference,
        DummyContent,
        FullCustomContent,
        InBin,
        Broken,
        Deleted
    }

    /// <summary>
    /// The properties of a presenter item that an update writes.
    /// </summary>
    [Flags]
    public enum PresenterItemPropertyEnum
    {
        None = 0,
        Name = 1,
        Description = 2,
        ModifiedDate = 4,
        DrawingDocument = 8,
        SegmentList = 16,
        DocumentScenes = 32,
        MediaAreLocal = 64,
        TaggingPanel = 128,
        Url = 256,
        ThumbnailCreationStatus = 512,
        Match = 1024,
        TempMatch = 2048,
        DefaultUpdate = Name | Description | ModifiedDate,
        All = 0xFFFF,
        AllProperties = All
    }

    /// <summary>
    /// The data of a presenter item that must be read again.
    /// </summary>
    [Flags]
    public enum PresenterItemInvalidateEnum
    {
        None = 0,
        Information = 1,
        InvalidateAudio = 2,
        UserCollectionRight = 4
    }

    public enum PresenterItemStatusInfoEnum
    {
        Recording,
        Downloading,
        Uploading,
        MediaMissing
    }

    public enum PresenterItemTypeEnum
    {
        Channel,
        Collection,
        Match,
        Scene,
        Segment,
        TaggingTemplate
    }

    public enum KeywordManagerType
    {
        GlobalLibrary,
        Tagging
    }

    /// <summary>
    /// A segment: a range of a scene, or an event (a tagged instant with its preroll).
    /// </summary>
    public enum SegmentTypeEnum
    {
        Segment,
        Event
    }

    /// <summary>
    /// The colour tag of a segment.
    /// </summary>
    public enum ColorTag
    {
        None,
        NONE = None,
        NoColor = None,
        Orange,
        Purple,
        Yellow,
        Pink,
        Blue,
        Red,
        Green,
        NotSet,
        Undefined,
        BLANK,
        SELECTION
    }

    /// <summary>
    /// How the presenter was started (null: the default mode).
    /// </summary>
    public class ApplicationMode
    {
    }
}
