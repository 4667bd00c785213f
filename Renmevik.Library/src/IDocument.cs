using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml.Serialization;
using Renmevik.Common;
using Renmevik.Library.Base;

namespace Renmevik.Library
{
    /// <summary>
    /// A match of the library, with its scenes, segments and medias.
    /// </summary>
    public interface IDocument : INotifyPropertyChanged, ILibraryEntityVisitable
    {
        long Id { get; }
        Guid Guid { get; }
        long RemoteDBId { get; }
        string Name { get; set; }
        Base.Document.KindEnum Kind { get; set; }
        DateTime Date { get; set; }
        DateTime ModifiedDate { get; set; }
        string CommentDescription { get; set; }
        string Thumbnail { get; set; }
        string ThumbnailRemote { get; set; }
        string Trailer { get; }
        string MediaRootDir { get; set; }
        string MediaRootDirRemote { get; }
        string UrlOfUploadedInstance { get; set; }
        bool MediaAreLocal { get; set; }
        long OveralMediaSizeInBytes { get; set; }
        DCPReference TaggingTemplateReference { get; set; }
        IDocumentSourceInfo SourceInfo { get; }
        ISceneList Scenes { get; }
        ISegmentList Segments { get; }
        IMediaList Medias { get; }
        IKeywordListList Keywords { get; }
        IAudioCommentList AudioComments { get; }
        IAttachedFileList AttachedFileList { get; set; }
        IDrawing Drawing { get; set; }
        IAggregatedObject Extension { get; set; }
        DCPReference GetDCPReference();

        /// <summary>
        /// Forgets the cloud library copy: remote id, upload URL and remote media links.
        /// </summary>
        void DisassociateFromRemote();
    }

    public interface IScene : INotifyPropertyChanged, ILibraryEntityVisitable
    {
        long Id { get; }
        int ReferenceId { get; }
        IDocument Document { get; }
        string Name { get; set; }
        string Description { get; set; }
        TimeSpan SynchTimeOffset { get; set; }
        DateTime StartRecTimestampUTC { get; set; }
        TimeSpan CueIn { get; set; }
        TimeSpan CueOut { get; set; }
        string Thumbnail { get; set; }
        string ThumbnailRemote { get; set; }
        DateTimeOffset CreationDate { get; }
        DateTimeOffset ModifiedDate { get; set; }
        IDeviceTrackList DeviceTracks { get; }
        IKeywordListList Keywords { get; set; }
        IAudioCommentList AudioComments { get; set; }
        IDrawing Drawing { get; set; }
        IGraphicDataOverlay DataOverlay { get; set; }
        IDeviceTrackPropertyList DeviceTrackProperties { get; }
        IAggregatedObject Extension { get; set; }
        DCPReference GetDCPReference();
    }

    public interface ISegment : INotifyPropertyChanged, ILibraryEntityVisitable
    {
        long Id { get; }
        int ReferenceId { get; }
        IDocument Document { get; }
        IScene Scene { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string Color { get; set; }
        MediaPosition CueIn { get; set; }
        MediaPosition CueOut { get; set; }
        MediaPosition MediaCueIn { get; }
        MediaPosition MediaCueOut { get; }
        string Thumbnail { get; set; }
        string ThumbnailRemote { get; set; }
        DateTimeOffset CreationDate { get; }
        DateTimeOffset ModifiedDate { get; set; }
        IKeywordListList Keywords { get; set; }
        IAudioCommentList AudioComments { get; set; }
        IDrawing Drawing { get; set; }
        IDeviceTrackPropertyList SecundaryTracksProperties { get; set; }
        IAggregatedObject Extension { get; set; }
        DCPReference GetDCPReference();
    }

    public interface IMedia : INotifyPropertyChanged
    {
        string PreviewPDURL { get; set; }
        string PreviewPDURLRemote { get; set; }
        string LocalURL { get; set; }
        string LocalURLRemote { get; set; }
        bool LocalURLExist { get; }
        string Thumbnail { get; set; }
        string ThumbnailRemote { get; set; }
        string OriginalFilename { get; set; }
        IKeywordListList Keywords { get; set; }
        MediaProperties VideoProperties { get; set; }
        DateTime StartRecTimestampUTC { get; set; }
        bool IsStartRecTimestampDefined { get; }
        bool HasRemoteMedia { get; }
        IAggregatedObject Extension { get; set; }
    }

    public interface ITrimmedMedia
    {
        IMedia Media { get; set; }
        int ReferenceId { get; }
        long CueIn { get; set; }
        long CueOut { get; set; }
    }

    public interface IDeviceTrack : INotifyPropertyChanged
    {
        Guid Kind { get; }
        int ReferenceId { get; }
        int TrackId { get; set; }
        string Label { get; set; }
        TimeSpan SynchOffset { get; set; }
        IGraphicDataOverlay DataOverlay { get; set; }
        ITrimmedMediaList MediaList { get; }
        IDeviceTrackExtension Extension { get; }
    }

    public interface IDeviceTrackProperty : INotifyPropertyChanged
    {
        int DeviceTrackIndex { get; set; }
        string Thumbnail { get; set; }
        string ThumbnailRemote { get; set; }
        IDrawing Drawing { get; set; }
    }

    public interface IAudioComment : INotifyPropertyChanged
    {
        string NameOrDescription { get; set; }
        Uri AudioURL { get; set; }
        Uri AudioURLRemote { get; set; }
        IAggregatedObject Extension { get; set; }
    }

    public interface IAttachedFile : INotifyPropertyChanged
    {
        string DownloadURL { get; set; }
        string DownloadURLRemote { get; set; }
        string OriginalFileName { get; set; }
        IAggregatedObject Extension { get; set; }
    }

    public interface IDrawing : INotifyPropertyChanged
    {
        Uri ImageUri { get; set; }
        Uri ImageUriRemote { get; set; }
        IDrawingDocument DrawingDocument { get; set; }
        IAggregatedObject Extension { get; set; }
    }

    /// <summary>
    /// The drawing document of a drawing, as created by the registered drawing document factory.
    /// </summary>
    public interface IDrawingDocument
    {
        Base.IDrawingDocument Document { get; }
    }

    public interface IDrawingDocumentExtended
    {
        Base.IDrawingDocumentExtended Document { get; }
    }

    public interface IGraphicDataOverlay
    {
        DDEMediaManager MediaManager { get; }
        IDrawingDocumentExtended DrawingDocumentExtended { get; }
    }

    /// <summary>
    /// A keyword: its terms from the category to the value.
    /// </summary>
    public interface IKeywordList : IFormattable
    {
        int Count { get; }
        string this[int index] { get; }
        string First { get; }
        string Second { get; }
        void CreateFromStringList(IEnumerable<string> stringList);
        bool StartsWith(IList<string> prefix);
        bool EndsWith(IList<string> suffix);
        bool Equals(IKeywordList other);
        IKeywordList DeepClone();
        void DeepCopyTo(IKeywordList target);
    }

    public interface ITaggingTemplate : INotifyPropertyChanged
    {
        long Id { get; }
        Guid Guid { get; }
        TaggingTemplateKindEnum Kind { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string Language { get; set; }
        string MediaRootDir { get; set; }
        string Thumbnail { get; set; }
        AuthorSignature Signature { get; }
        IKeywordListList Keywords { get; }
        ITaggingPanel TaggingPanel { get; }
        ITaggingTemplate Clone();

        /// <summary>
        /// The template as the cloud library service takes it.
        /// </summary>
        string GenerateWebServiceSerializedForm();
    }

    /// <summary>
    /// A tagging panel that holds the panel model of Renmevik.Model.Tagging.
    /// </summary>
    public interface ITaggingPanel2
    {
        Renmevik.Model.Tagging.ITaggingPanel TaggingPanel { get; set; }
    }

    /// <summary>
    /// Where a document came from in the cloud library (pool and collection).
    /// </summary>
    public interface IDocumentSourceInfo : IXmlSerializable
    {
        Uri GetForeignReference();
    }

    public interface ILibraryEntityVisitor
    {
        void VisitScene(IScene scene);
        void VisitSegment(ISegment segment);
    }

    public interface ILibraryEntityVisitable
    {
        void Accept(ILibraryEntityVisitor visitor);
    }

    /// <summary>
    /// An element that a DCPReference or a reference path can name.
    /// </summary>
    internal interface IReferencable : IReferenceBuildable, ILibraryEntityVisitable
    {
    }

    /// <summary>
    /// A pool of the content server (the kind that reference paths name "o").
    /// </summary>
    public interface ILibraryPool
    {
    }

    /// <summary>
    /// A marker of a match (the kind that reference paths name "k").
    /// </summary>
    public interface IMarker
    {
    }

    public interface IExternalLogger
    {
        LoggingLevel Level { get; }
        void LogError(Exception exception, string format, params object[] args);
        void LogWarning(string format, params object[] args);
        void LogVerbose(string format, params object[] args);
        void LogInfo(string format, params object[] args);
    }

    /// <summary>
    /// How much a logger writes, from nothing to everything.
    /// </summary>
    public enum LoggingLevel
    {
        None,
        Metrics,
        Info,
        Verbose
    }
}
