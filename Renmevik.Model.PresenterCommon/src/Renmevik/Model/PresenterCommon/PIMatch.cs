using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Renmevik.Common;
using Renmevik.Model.Presenter;
using Base = Renmevik.Library.Base;
using IDocument = Renmevik.Model.Drawing.IDocument;

namespace Renmevik.Model.PresenterCommon
{
    /// <summary>
    /// Base of the presenter's matches: the scenes (which are also the match's sections); the
    /// library-specific class gives the data.
    /// </summary>
    public abstract class PIMatch : PresenterItem, IPresenterItemMatch
    {
        protected ObservableCollection<IPresenterItemScene> m_scenes;
        protected ObservableCollection<IPresenterItemSection> m_sections;
        protected bool m_isRetrievingMatchAsync;
        private readonly ReadOnlyObservableCollection<IPresenterItemScene> m_readOnlyScenes;
        private readonly ReadOnlyObservableCollection<IPresenterItemSection> m_readOnlySections;

        protected PIMatch()
        {
            m_scenes = new ObservableCollection<IPresenterItemScene>();
            m_sections = new ObservableCollection<IPresenterItemSection>();
            m_readOnlyScenes = new ReadOnlyObservableCollection<IPresenterItemScene>(m_scenes);
            m_readOnlySections = new ReadOnlyObservableCollection<IPresenterItemSection>(m_sections);
        }

        public ReadOnlyObservableCollection<IPresenterItemScene> SceneList
        {
            get { return m_readOnlyScenes; }
        }

        public ReadOnlyObservableCollection<IPresenterItemSection> SectionList
        {
            get { return m_readOnlySections; }
        }

        public int SegmentCount
        {
            get { return m_scenes.Sum(scene => scene.SegmentList.Count); }
        }

        public IPresenterItemCollection ParentCollection
        {
            get { return Parent as IPresenterItemCollection; }
        }

        public override int GetChildCount()
        {
            return m_scenes.Count;
        }

        public override IPresenterItem GetChild(int index)
        {
            return index >= 0 && index < m_scenes.Count ? m_scenes[index] : null;
        }

        public IPresenterItemJobStatus JobStatus
        {
            get { return m_jobStatus; }
            set
            {
                m_jobStatus = value;
                RaisePropertyChanged("JobStatus");
            }
        }
        private IPresenterItemJobStatus m_jobStatus;

        /// <summary>
        /// Audio comments are recorded on the segments of a match.
        /// </summary>
        public virtual void AddAudioComment(Base.AudioComment audioComment, bool updateDB)
        {
            throw new NotSupportedException("Audio comments are recorded on segments");
        }

        public virtual void RemoveAudioComment(Base.AudioComment audioComment, bool updateDB)
        {
            throw new NotSupportedException("Audio comments are recorded on segments");
        }

        public virtual int AnnotationCount
        {
            get { return 0; }
            set { RaisePropertyChanged("AnnotationCount"); }
        }

        /// <summary>
        /// A scene of the match changed.
        /// </summary>
        protected virtual void Scene_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "SegmentList"))
            {
                RaisePropertyChanged("SegmentCount");
            }
        }

        public abstract bool IsInvalidateRequired(Library.Base.MatchBasic matchBasic);
        public abstract void Invalidate(Library.Base.MatchBasic matchBasic);
        public abstract string PrintUrl { get; }
        public abstract override DateTime CreatedDate { get; }
        public abstract DateTime ModifiedDate { get; set; }
        public abstract Base.KeywordList KeywordList { get; }
        public abstract bool IsKeywordListNull { get; }
        public abstract IDocument DrawingDocument { get; set; }
        public abstract bool HasDrawingDocument { get; }
        public abstract override bool IsEditable { get; }
        public abstract Base.AudioCommentList AudioCommentList { get; }
        public abstract Base.TextualAnnotationList AnnotationList { get; }
        public abstract void AddAnnotation(Base.TextualAnnotation annotation, bool updateDB);
        public abstract void RemoveAnnotation(Base.TextualAnnotation annotation, bool updateDB);
        public abstract void UpdateAnnotation(Base.TextualAnnotation annotation, bool updateDB);
        public abstract Base.AuthorSignature Signature { get; }
        public abstract void AddKeyword(Base.Keyword keyword);
        public abstract void RemoveKeyword(Base.Keyword keyword);
        public abstract ObservableCollection<IPresenterItemCollection> OwnerCollectionList { get; protected set; }
        public abstract bool IsMedialess { get; }
        public abstract bool IsContainerForStoryboard { get; set; }
        public abstract bool IsTrailer { get; }
        public abstract String Trailer { get; }
        public abstract long OverallVideoDuration { get; }
        public abstract int TotalViewCount { get; }
        public abstract Library.Base.DCPReference TaggingTemplateReference { get; set; }
        public abstract bool AreAllSegmentKeywordsRetrieved { get; protected set; }
        public abstract bool IsFavorite { get; }
        public abstract bool HasPublicReadAccess { get; }
        public abstract int DownloadFileCount { get; }
        public abstract ObservableCollection<Base.DownloadFileInfo> DownloadFileList { get; }
        public abstract int AttachedFileCount { get; }
        public abstract ObservableCollection<Base.DownloadFileInfo> AttachedFileList { get; }
        public abstract bool IsRetrievingOwnerCollectionList { get; }
        public abstract void AddOwner(IPresenterItemCollection ownerToAdd);
        public abstract void RemoveOwner(IPresenterItemCollection ownerToRemove);
        public abstract void AddAttachedFile(FileInfo localFile);
        public abstract void RemoveAttachedFile(Base.DownloadFileInfo fileInfo, bool updateDB);
        public abstract void IncrementTotalViewCount(bool updateDB);
        public abstract ObservableCollection<Renmevik.Model.Presenter.IPresenterItemStatusInfo> StatusInfoList { get; }
        public abstract void AddScene(IPresenterItemScene piScene);
        public abstract void AddScene(IPresenterItemScene piScene, Uri videoMedia, Library.Base.MediaProperties videoMediaProperties);
        public abstract void RemoveScene(IPresenterItemScene piScene);
        public abstract void SetThumbnail(Uri imageMedia);
        public abstract void ResetThumbnail();
        public abstract string MediaRootDir { get; }
        public abstract void DeleteMatch();
        public abstract void DeleteSegment(IPresenterItemSegment piSegment);
        public abstract long OverallMediaSizeInBytes { get; }
        public abstract bool HasDefaultName { get; }
        public abstract String ExternalSerialization { get; set; }
        public abstract void LoadMatch();
        public abstract void UnloadMatch();
        public abstract void AquireLock();
        public abstract void ReleaseLock();
        public abstract bool IsLocked { get; set; }
        public abstract bool TryAcquireLock2();
        public abstract void ReleaseLock2();
        public abstract bool IsLocked2 { get; }
        public abstract bool MediaAreLocal { get; set; }
        public abstract void MoveToCollection(long fromCollectionId, long toCollectionId, bool duplicate);
        public abstract void ResetMatch(bool notify);
        public abstract void Rollback(bool notify);
    }
}
