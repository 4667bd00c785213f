using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using Renmevik.Common;
using Renmevik.Library.Base;

namespace Renmevik.Model.Presenter
{
    /// <summary>
    /// An item of the presenter's tree (pool, collection, match, scene, segment, tagging template),
    /// named by its content reference.
    /// </summary>
    public interface IPresenterItem : IPresenterItemPersist, INotifyPropertyChanged
    {
        DCPReference ContentReference { get; set; }
        IPresenterContext PresenterContext { get; }
        IPresenterItem Parent { get; set; }
        IAggregatedObject Extension { get; set; }
        long Id { get; }
        string Name { get; set; }
        string Description { get; set; }
        string Thumbnail { get; set; }
        string WebUrl { get; set; }
        DateTime CreatedDate { get; }
        bool IsEditable { get; }
        bool IsTemporary { get; }
        PresenterItemStateEnum State { get; }
        bool IsUpdatingData { get; }
        bool IsRetrieved { get; }

        int GetChildCount();
        IPresenterItem GetChild(int index);
        void AddChild(IPresenterItem item);
        void InsertChild(int index, IPresenterItem item);
        bool RemoveChild(IPresenterItem item);
        bool MoveChild(IPresenterItem item, int newIndex);
        void InvalidateData(PresenterItemInvalidateEnum invalidateFlags);
        void Accept(IPresenterItemVisitor visitor);
    }

    /// <summary>
    /// An item that writes its changes to its library.
    /// </summary>
    public interface IPresenterItemPersist
    {
        void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination);
        void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination, IDocumentFastUpdateHint hint);
    }

    public interface IPresenterItemVisitor
    {
        void Visit(IPresenterItem presenterItem);
    }

    /// <summary>
    /// An item with keywords.
    /// </summary>
    public interface IPresenterItemKeyword
    {
        KeywordList KeywordList { get; }
        bool IsKeywordListNull { get; }
        void AddKeyword(Keyword keyword);
        void RemoveKeyword(Keyword keyword);
    }

    /// <summary>
    /// An item with audio comments and text annotations.
    /// </summary>
    public interface IAnnotatableItem : IPresenterItem
    {
        AudioCommentList AudioCommentList { get; }
        int AnnotationCount { get; set; }
        TextualAnnotationList AnnotationList { get; }
        void AddAnnotation(TextualAnnotation annotation, bool updateDB);
        void RemoveAnnotation(TextualAnnotation annotation, bool updateDB);
        void UpdateAnnotation(TextualAnnotation annotation, bool updateDB);
        void AddAudioComment(AudioComment audioComment, bool updateDB);
        void RemoveAudioComment(AudioComment audioComment, bool updateDB);
    }

    public enum PresenterItemJobType
    {
        NONE,
        Unknown,
        UPLOAD,
        DOWNLOAD,
        LocalDocumentToCreate,
        LocalDocumentToUpdate,
        LocalDocumentToDelete,
        RemoteDocumentToCreate,
        RemoteDocumentToUpdate,
        RemoteDocumentToDelete,
        MediaToDownload,
        MediaToDelete
    }

    public enum PresenterItemJobState
    {
        NONE,
        PENDING,
        UPLOADING,
        SUSPENDED,
        CANCELLED,
        COMPLETED,
        ERROR
    }

    /// <summary>
    /// The job (publishing, synchronisation) that works on an item, as the item shows it.
    /// </summary>
    public interface IPresenterItemJobStatus : INotifyPropertyChanged
    {
        double Progress { get; }
        Exception Error { get; }
        PresenterItemJobType JobType { get; }
        PresenterItemJobState State { get; }
    }

    /// <summary>
    /// What is going on with an item (recording, transfer, missing media).
    /// </summary>
    public interface IPresenterItemStatusInfo
    {
        PresenterItemStatusInfoEnum StatusInfo { get; }
        double ProgressPercent { get; }
    }

    /// <summary>
    /// An item of the local library with a copy in the cloud library.
    /// </summary>
    public interface IPresenterItemSynchronization
    {
        long RemoteDBId { get; }
        long RemoteChannelId { get; }
        bool IsInSyncCollection { get; }
        bool HasBeenSynchronized { get; }
        DCPReference RemoteContentReference { get; }
    }

    /// <summary>
    /// A document of the presenter: a match or a storyboard, made of sections.
    /// </summary>
    public interface IPresenterItemDocument : IPresenterItem, IPresenterItemKeyword, IAnnotatableItem
    {
        ReadOnlyObservableCollection<IPresenterItemSection> SectionList { get; }
        DateTime ModifiedDate { get; set; }
        Drawing.IDocument DrawingDocument { get; set; }
        bool HasDrawingDocument { get; }
        AuthorSignature Signature { get; }
        long OverallVideoDuration { get; }
        bool IsMedialess { get; }
    }

    /// <summary>
    /// A match: its scenes and segments, media folder, owners, lock and attached files.
    /// </summary>
    public interface IPresenterItemMatch : IPresenterItemDocument
    {
        ReadOnlyObservableCollection<IPresenterItemScene> SceneList { get; }
        int SegmentCount { get; }
        IPresenterItemCollection ParentCollection { get; }
        ObservableCollection<IPresenterItemCollection> OwnerCollectionList { get; }
        ObservableCollection<IPresenterItemStatusInfo> StatusInfoList { get; }
        ObservableCollection<DownloadFileInfo> AttachedFileList { get; }
        int AttachedFileCount { get; }
        string MediaRootDir { get; }
        string ExternalSerialization { get; set; }
        string Trailer { get; }
        bool IsTrailer { get; }
        bool IsContainerForStoryboard { get; set; }
        bool AreAllSegmentKeywordsRetrieved { get; }
        IPresenterItemJobStatus JobStatus { get; set; }
        bool MediaAreLocal { get; set; }
        bool HasDefaultName { get; }
        long OverallMediaSizeInBytes { get; }
        DCPReference TaggingTemplateReference { get; set; }
        bool IsLocked { get; set; }
        bool IsLocked2 { get; }

        void AddOwner(IPresenterItemCollection ownerToAdd);
        void RemoveOwner(IPresenterItemCollection ownerToRemove);
        void AddScene(IPresenterItemScene piScene);
        void AddScene(IPresenterItemScene piScene, Uri videoMedia, MediaProperties videoMediaProperties);
        void RemoveScene(IPresenterItemScene piScene);
        void AddAttachedFile(FileInfo localFile);
        void RemoveAttachedFile(DownloadFileInfo fileInfo, bool updateDB);
        void SetThumbnail(Uri imageMedia);
        void ResetThumbnail();
        void DeleteMatch();
        void DeleteSegment(IPresenterItemSegment piSegment);
        void LoadMatch();
        void UnloadMatch();
        void AquireLock();
        void ReleaseLock();
        bool TryAcquireLock2();
        void ReleaseLock2();
        void MoveToCollection(long fromCollectionId, long toCollectionId, bool duplicate);
        void ResetMatch(bool notify);
        void Rollback(bool notify);
        void IncrementTotalViewCount(bool updateDB);
    }

    /// <summary>
    /// A section of a document: a time range of medias, made of sectors.
    /// </summary>
    public interface IPresenterItemSection : IPresenterItem, IPresenterItemKeyword, IAnnotatableItem, Drawing.IDrawingDocumentOwner
    {
        ReadOnlyObservableCollection<IPresenterItemSector> SectorList { get; }
        IPresenterItemDocument ParentDocument { get; }
        DateTime ModifiedDate { get; set; }
        long CueIn { get; set; }
        long CueOut { get; set; }
        long Duration { get; }
        MediaProperties MediaProperties { get; }
        int ReferenceId { get; }
        int GetSectorInsertionIndexFromPosition(long position);
        void RepositionSector(IPresenterItemSector sector);
    }

    /// <summary>
    /// A scene of a match: its device tracks (the videos), segments and attachments.
    /// </summary>
    public interface IPresenterItemScene : IPresenterItemSection
    {
        ReadOnlyObservableCollection<IPresenterItemSegment> SegmentList { get; }
        IPresenterItemMatch ParentMatch { get; }
        DeviceTrackList DeviceTrackList { get; }
        string MediaRootDir { get; }
        string MediaPath { get; set; }
        string PDPreviewPath { get; }
        bool IsMedialess { get; }
        bool HasDefaultName { get; }
        void AddSegment(IPresenterItemSegment segment);
        void RemoveSegment(IPresenterItemSegment segment);
        Model.Data.IDataSourceManager DataSourceManager { get; }
        void AddDeviceTrack(Uri videoMedia, MediaProperties videoMediaProperties);
        void AddDeviceTrack(Session.IMediaInfo mediaInfo, MediaProperties videoMediaProperties);
        void ConnectDataSourceManager(Drawing.IDocument drawingDocument);
        void ConnectImageResourceManager(Drawing.IDocument drawingDocument);
        void RemoveDeviceTrack(Uri videoMedia);
        void SetThumbnail(Uri imageMedia);
        void ResetThumbnail();
    }

    /// <summary>
    /// A sector of a section: a time range with its drawing.
    /// </summary>
    public interface IPresenterItemSector : IPresenterItem, IPresenterItemKeyword, IAnnotatableItem, Drawing.IDrawingDocumentOwner
    {
        IPresenterItemSection ParentSection { get; }
        DateTime ModifiedDate { get; set; }
        long CueIn { get; set; }
        long CueOut { get; set; }
        long Duration { get; }
        bool IsDurationNotZero { get; }
        long PresentationDuration { get; set; }
        DrawingDocumentMap DrawingDocumentMap { get; }
        SectorViewMap SectorViewMap { get; }
        int ReferenceId { get; }
    }

    /// <summary>
    /// A segment of a scene: its cue points, colour, drawing image and audio comments.
    /// </summary>
    public interface IPresenterItemSegment : IPresenterItemSector
    {
        IPresenterItemScene ParentScene { get; }
        SegmentTypeEnum SegmentType { get; set; }
        ColorTag Color { get; set; }
        bool HasColor { get; }
        string DrawingUrl { get; set; }
        DeviceTrackProperties DeviceTrackProperties { get; }
        bool HasDefaultName { get; }
        void ResetColor();
        void SetThumbnail(Uri imageMedia);
        void SetThumbnail(int trackIndex, Uri imageMedia);
        void ResetThumbnail();
        void SetDrawingImage(Uri imageMedia);
        void SetDrawingImage(int trackIndex, Uri imageMedia);
        void ResetDrawingImage();
    }

    /// <summary>
    /// A collection of matches.
    /// </summary>
    public interface IPresenterItemCollection : IPresenterItem
    {
        ReadOnlyObservableCollection<IPresenterItem> MatchList { get; }
        bool IsSynchronized { get; }
        bool IsLocked { get; set; }
        void AquireLock();
        void ReleaseLock();
        void DeleteCollection();
    }

    /// <summary>
    /// A pool (channel): its collections and tagging templates.
    /// </summary>
    public interface IPresenterItemChannel : IPresenterItem
    {
        ReadOnlyObservableCollection<IPresenterItem> CollectionList { get; }
        System.Collections.Generic.IList<IPresenterItemTaggingTemplate> TaggingTemplateList { get; }
    }

    /// <summary>
    /// A tagging template and its panel.
    /// </summary>
    public interface IPresenterItemTaggingTemplate : IPresenterItem, IPresenterItemKeyword
    {
        TaggingTemplateKindEnum Kind { get; set; }
        DateTime ModifiedDate { get; set; }
        string Language { get; set; }
        string MediaRootDir { get; }
        string ExternalSerialization { get; set; }
        string TaggingPanelSerialized { get; }
        Renmevik.Model.Tagging.ITaggingPanel TaggingPanel { get; set; }
        void SetThumbnail(Uri imageMedia);
        void ResetThumbnail();
        void DeleteTaggingTemplate();
        void LoadTaggingTemplate();
        void UnloadTaggingTemplate();
    }

    /// <summary>
    /// A storyboard: a document made of sections taken from matches.
    /// </summary>
    public interface IStoryboard : IPresenterItemDocument
    {
    }

    /// <summary>
    /// A storyboard whose sections are added directly, without a container match.
    /// </summary>
    public interface IDirectStoryboard : IStoryboard
    {
    }
}
