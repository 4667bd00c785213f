using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Model.Data;
using Renmevik.Model.LibraryExtension;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Base = Renmevik.Library.Base;

namespace Renmevik.Model.LocalPresenter
{
    /// <summary>
    /// A scene of a local match: the library scene with its device tracks (videos, image resources,
    /// data sources), and its segments as presenter items. Changes mark the parent match dirty.
    /// </summary>
    public class PIScene : PresenterCommon.PresenterItem, IPresenterItemScene
    {
        private SceneBasic m_sceneBasic;
        private IScene m_scene;
        private readonly ObservableCollection<IPresenterItemSegment> m_segments = new ObservableCollection<IPresenterItemSegment>();
        private readonly ObservableCollection<IPresenterItemSector> m_sectors = new ObservableCollection<IPresenterItemSector>();
        private DrawingDocumentWrapper m_drawingDocumentWrapper;
        private SceneImageResourceManager m_imageResourceManager;
        private SceneDataSourceManager m_dataSourceManager;

        internal PIScene()
        {
            SegmentList = new ReadOnlyObservableCollection<IPresenterItemSegment>(m_segments);
            SectorList = new ReadOnlyObservableCollection<IPresenterItemSector>(m_sectors);
        }

        internal PIScene(SceneBasic sceneBasic, long poolId, long collectionId, long matchId)
            : this()
        {
            m_sceneBasic = Renmevik.Common.Guard.ArgumentNull("sceneBasic", sceneBasic);
            m_contentReference = new DCPReference(poolId, collectionId, matchId, sceneBasic.Id);
        }

        #region Library scene

        internal SceneBasic SceneBasic
        {
            get { return m_sceneBasic; }
        }

        internal IScene Scene
        {
            get { return m_scene; }
            set
            {
                if (m_scene != null)
                {
                    m_scene.PropertyChanged -= Scene_PropertyChanged;
                }
                m_scene = value;
                if (m_scene != null)
                {
                    m_scene.PropertyChanged += Scene_PropertyChanged;
                }
                RaisePropertyChanged("Name");
                RaisePropertyChanged("KeywordList");
                RaisePropertyChanged("AudioCommentList");
            }
        }

        internal bool IsSceneNull
        {
            get { return m_scene == null; }
        }

        private Base.Scene BaseScene
        {
            get { return (Base.Scene)m_scene; }
        }

        private PIMatch ParentPIMatch
        {
            get { return Parent as PIMatch; }
        }

        #endregion

        #region IPresenterItem

        public override long Id
        {
            get
            {
                if (m_contentReference == null)
                {
                    throw new PresenterModelException("PIScene.Id: m_contentReference shouldn't be null");
                }
                return m_contentReference.SceneId;
            }
        }

        public override string Name
        {
            get { return m_scene != null ? m_scene.Name : (m_sceneBasic != null ? m_sceneBasic.Name : null); }
            set
            {
                if (m_scene != null)
                {
                    m_scene.Name = value;
                    UpdateModifiedDate(DBChange.RenameScene);
                }
            }
        }

        public override string Description
        {
            get { return m_scene != null ? m_scene.Description : (m_sceneBasic != null ? m_sceneBasic.Description : null); }
            set
            {
                if (m_scene != null)
                {
                    m_scene.Description = value;
                    UpdateModifiedDate(DBChange.CommentScene);
                }
            }
        }

        public override string Thumbnail
        {
            get
            {
                string thumbnail = m_scene != null ? m_scene.Thumbnail : (m_sceneBasic != null ? m_sceneBasic.Thumbnail : null);
                if (string.IsNullOrEmpty(thumbnail))
                {
                    return m_scene != null && !string.IsNullOrEmpty(m_scene.ThumbnailRemote) ? m_scene.ThumbnailRemote : string.Empty;
                }
                return Path.IsPathRooted(thumbnail) ? thumbnail : m_presenterContext.MediaManager.GetFullPath(thumbnail);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    ResetThumbnail();
                }
                else
                {
                    SetThumbnail(new Uri(value));
                }
            }
        }

        public override PresenterItemStateEnum State
        {
            get { return m_scene == null ? PresenterItemStateEnum.NotInitialized : PresenterItemStateEnum.Initialized; }
        }

        public override bool IsUpdatingData
        {
            get { return false; }
        }

        public override DateTime CreatedDate
        {
            get { return m_scene != null ? m_scene.CreationDate.UtcDateTime : ModifiedDate; }
        }

        public DateTime ModifiedDate
        {
            get
            {
                if (m_scene != null && m_scene.ModifiedDate.DateTime != DateTime.MinValue)
                {
                    return m_scene.ModifiedDate.UtcDateTime;
                }
                return ParentMatch != null ? ParentMatch.ModifiedDate : DateTime.MinValue;
            }
            set
            {
                if (m_scene != null)
                {
                    m_scene.ModifiedDate = value;
                }
                if (ParentMatch != null)
                {
                    ParentMatch.ModifiedDate = value;
                }
                RaisePropertyChanged("ModifiedDate");
            }
        }

        /// <summary>
        /// The scene's changes are written with its match.
        /// </summary>
        public override void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination)
        {
            if (ParentPIMatch != null)
            {
                ParentPIMatch.UpdateDB(PresenterItemPropertyEnum.All);
            }
            base.UpdateDB(presenterItemPropertyEnumCombination);
        }

        #endregion

        #region Section

        public ReadOnlyObservableCollection<IPresenterItemSector> SectorList { get; private set; }

        public ReadOnlyObservableCollection<IPresenterItemSegment> SegmentList { get; private set; }

        public IPresenterItemDocument ParentDocument
        {
            get { return Parent as IPresenterItemDocument; }
        }

        public IPresenterItemMatch ParentMatch
        {
            get { return Parent as IPresenterItemMatch; }
        }

        public long CueIn
        {
            get { return m_scene != null ? m_scene.CueIn.Ticks : 0; }
            set
            {
                if (m_scene != null)
                {
                    m_scene.CueIn = new TimeSpan(value);
                    UpdateModifiedDate(DBChange.UpdateSceneCueIn);
                }
            }
        }

        public long CueOut
        {
            get { return m_scene != null ? m_scene.CueOut.Ticks : 0; }
            set
            {
                if (m_scene != null)
                {
                    m_scene.CueOut = new TimeSpan(value);
                    UpdateModifiedDate(DBChange.UpdateSceneCueOut);
                }
            }
        }

        public long Duration
        {
            get { return CueOut - CueIn; }
        }

        /// <summary>
        /// The properties of the scene's video (the media of its legacy track).
        /// </summary>
        public MediaProperties MediaProperties
        {
            get
            {
                Media media = VideoMedia;
                return media == null ? null : media.VideoProperties;
            }
        }

        public int ReferenceId
        {
            get { return m_scene != null ? m_scene.ReferenceId : -1; }
        }

        public DeviceTrackList DeviceTrackList
        {
            get { return m_scene != null ? BaseScene.DeviceTracks : null; }
        }

        public string MediaRootDir
        {
            get { return ParentMatch != null ? ParentMatch.MediaRootDir : null; }
        }

        /// <summary>
        /// The full path of the scene's video; null when it has none.
        /// </summary>
        public string MediaPath
        {
            get { return FullMediaPath(VideoMedia == null ? null : VideoMedia.LocalURL); }
            set
            {
                Media media = VideoMedia;
                if (media != null)
                {
                    media.LocalURL = m_presenterContext.MediaManager.GetRelativePath(value);
                    UpdateModifiedDate(DBChange.AddDeviceTrack);
                    RaisePropertyChanged("MediaPath");
                }
            }
        }

        /// <summary>
        /// The full path of the progressive download preview of the scene's video; null when none.
        /// </summary>
        public string PDPreviewPath
        {
            get { return FullMediaPath(VideoMedia == null ? null : VideoMedia.PreviewPDURL); }
        }

        private string FullMediaPath(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            return Path.IsPathRooted(url) ? url : m_presenterContext.MediaManager.GetFullPath(url);
        }

        /// <summary>
        /// True when no device track of the scene holds a media file.
        /// </summary>
        public bool IsMedialess
        {
            get { return VideoMedia == null; }
        }

        public bool HasDefaultName
        {
            get
            {
                IPresenterItemFactory factory = m_presenterContext.GlobalCacheManager.PresenterItemFactory;
                return factory.DefaultNameCheckerForPIScene != null && factory.DefaultNameCheckerForPIScene(this);
            }
        }

        internal void SetDefaultName()
        {
            IPresenterItemFactory factory = m_presenterContext.GlobalCacheManager.PresenterItemFactory;
            if (factory.DefaultNameSetterForPIScene != null)
            {
                Name = factory.DefaultNameSetterForPIScene(this);
            }
        }

        private Media VideoMedia
        {
            get
            {
                if (m_scene == null)
                {
                    return null;
                }
                DeviceTrack legacy = BaseScene.DeviceTracks.FirstOrDefault(track => track.Kind == Guid.Empty);
                TrimmedMedia trimmed = legacy == null ? null : legacy.MediaList.FirstOrDefault();
                return trimmed == null ? null : trimmed.Media;
            }
        }

        #endregion

        #region Keywords and annotations

        public KeywordList KeywordList
        {
            get { return m_scene != null ? BaseScene.Keywords : null; }
        }

        public bool IsKeywordListNull
        {
            get { return m_scene == null; }
        }

        public void AddKeyword(Keyword keyword)
        {
            if (m_scene != null)
            {
                IKeywordList copy = TxManager.Instance.LibrarySession.Factory.CreateKeyword();
                keyword.DeepCopyTo((Keyword)copy);
                m_scene.Keywords.Add(copy);
                ModifiedDate = DateTime.UtcNow;
                RaisePropertyChanged("KeywordList");
            }
        }

        public void RemoveKeyword(Keyword keyword)
        {
            if (m_scene != null)
            {
                IKeywordList copy = TxManager.Instance.LibrarySession.Factory.CreateKeyword();
                keyword.DeepCopyTo((Keyword)copy);
                m_scene.Keywords.Remove(copy);
                ModifiedDate = DateTime.UtcNow;
                RaisePropertyChanged("KeywordList");
            }
        }

        public AudioCommentList AudioCommentList
        {
            get { return m_scene != null ? BaseScene.AudioComments : null; }
        }

        /// <summary>
        /// A scene holds no text annotation of its own.
        /// </summary>
        public int AnnotationCount
        {
            get { return 0; }
            set { }
        }

        public TextualAnnotationList AnnotationList
        {
            get { return null; }
        }

        public void AddAnnotation(TextualAnnotation annotation, bool updateDB)
        {
            throw new NotSupportedException("A scene holds no text annotation");
        }

        public void RemoveAnnotation(TextualAnnotation annotation, bool updateDB)
        {
            throw new NotSupportedException("A scene holds no text annotation");
        }

        public void UpdateAnnotation(TextualAnnotation annotation, bool updateDB)
        {
            throw new NotSupportedException("A scene holds no text annotation");
        }

        public void AddAudioComment(AudioComment audioComment, bool updateDB)
        {
            throw new NotSupportedException("Audio comments are recorded on segments");
        }

        public void RemoveAudioComment(AudioComment audioComment, bool updateDB)
        {
            throw new NotSupportedException("Audio comments are recorded on segments");
        }

        #endregion

        #region Drawing

        public Drawing.IDocument DrawingDocument
        {
            get { return m_drawingDocumentWrapper != null ? m_drawingDocumentWrapper.DrawingDocument : null; }
            set
            {
                if (m_scene != null)
                {
                    if (m_scene.Drawing == null)
                    {
                        m_scene.Drawing = TxManager.Instance.LibrarySession.Factory.CreateDrawing();
                    }
                    if (m_scene.Drawing.DrawingDocument == null)
                    {
                        m_scene.Drawing.DrawingDocument = TxManager.Instance.LibrarySession.Factory.CreateDrawingDocument();
                    }
                    m_drawingDocumentWrapper = (DrawingDocumentWrapper)m_scene.Drawing.DrawingDocument.Document;
                    m_drawingDocumentWrapper.DrawingDocument = value;
                    RaisePropertyChanged("DrawingDocument");
                    UpdateModifiedDate(DBChange.UpdateSceneDrawingDocument);
                }
            }
        }

        public bool HasDrawingDocument
        {
            get { return m_drawingDocumentWrapper != null; }
        }

        internal void UpdateDrawingDocument(bool notify)
        {
            if (m_scene != null && m_scene.Drawing != null && m_scene.Drawing.DrawingDocument != null)
            {
                m_drawingDocumentWrapper = (DrawingDocumentWrapper)m_scene.Drawing.DrawingDocument.Document;
                if (notify)
                {
                    RaisePropertyChanged("DrawingDocument");
                }
            }
        }

        #endregion

        #region Thumbnail

        public void SetThumbnail(Uri imageMedia)
        {
            Renmevik.Common.Guard.ArgumentNull("imageMedia", imageMedia);
            if (!imageMedia.IsFile)
            {
                throw new PresenterModelException("Image media must be a \"local\" file");
            }
            if (m_scene != null)
            {
                ResetThumbnail(Thumbnail != imageMedia.LocalPath);
                m_scene.Thumbnail = m_presenterContext.MediaManager.GetRelativePath(imageMedia.LocalPath);
                AddToDocumentSize(imageMedia.LocalPath, 1);
                UpdateModifiedDate(DBChange.SetSceneThumbnail);
            }
        }

        public void ResetThumbnail()
        {
            ResetThumbnail(true);
        }

        /// <summary>
        /// Without deleteFile the file stays: a thumbnail made again at its path replaced it.
        /// </summary>
        private void ResetThumbnail(bool deleteFile)
        {
            string fullPath = Thumbnail;
            if (m_scene == null || string.IsNullOrEmpty(fullPath))
            {
                return;
            }
            m_scene.Thumbnail = string.Empty;
            m_scene.ThumbnailRemote = string.Empty;
            AddToDocumentSize(fullPath, -1);
            UpdateModifiedDate(DBChange.ResetSceneThumbnail);
            if (deleteFile)
            {
                DeleteIfInMediaRootDir(fullPath);
            }
        }

        #endregion

        #region Device tracks

        /// <summary>
        /// Makes the video the scene's media: it joins the document's medias and the scene's legacy
        /// track, and the scene spans its duration.
        /// </summary>
        public void AddDeviceTrack(Uri videoMedia, MediaProperties videoMediaProperties)
        {
            IPresenterItemMatch parentMatch = ParentMatch;
            if (m_scene == null || parentMatch == null)
            {
                throw new PresenterModelException("PIScene.AddDeviceTrack: the scene must be in a match");
            }
            string path = videoMedia.IsAbsoluteUri ? videoMedia.LocalPath : m_presenterContext.MediaManager.GetFullPath(videoMedia.OriginalString);
            IMedia media = TxManager.Instance.LibrarySession.Factory.CreateMedia();
            media.LocalURL = m_presenterContext.MediaManager.GetRelativePath(path);
            media.OriginalFilename = Path.GetFileName(path);
            media.VideoProperties = videoMediaProperties;
            ((PIMatch)parentMatch).Match.Medias.Add(media);
            m_scene.DeviceTracks.SetMediaToLegacyTrack(media);
            m_scene.CueIn = TimeSpan.Zero;
            m_scene.CueOut = new TimeSpan(videoMediaProperties.Duration);
            AddToDocumentSize(path, 1);
            UpdateModifiedDate(DBChange.AddDeviceTrack);
            RaisePropertyChanged("MediaProperties");
        }

        public void AddDeviceTrack(IMediaInfo mediaInfo, MediaProperties videoMediaProperties)
        {
            AddDeviceTrack(new Uri(mediaInfo.MediaPath), videoMediaProperties);
        }

        /// <summary>
        /// Removes the tracks that play this video, and the video from the document; the file goes
        /// when it is in the match's folder.
        /// </summary>
        public void RemoveDeviceTrack(Uri videoMedia)
        {
            if (m_scene == null)
            {
                return;
            }
            string path = videoMedia.IsAbsoluteUri ? videoMedia.LocalPath : m_presenterContext.MediaManager.GetFullPath(videoMedia.OriginalString);
            var document = (Base.Document)((PIMatch)Parent).Match;
            foreach (DeviceTrack track in BaseScene.DeviceTracks.ToList())
            {
                TrimmedMedia trimmed = track.MediaList.FirstOrDefault(t => t.Media != null && IsSameFile(t.Media.LocalURL, path));
                if (trimmed != null)
                {
                    BaseScene.DeviceTracks.Remove(track);
                    document.Medias.Remove(trimmed.Media);
                }
            }
            AddToDocumentSize(path, -1);
            UpdateModifiedDate(DBChange.RemoveDeviceTrack);
            DeleteIfInMediaRootDir(path);
        }

        public IDataSourceManager DataSourceManager
        {
            get { return SceneDataSourceManager; }
        }

        /// <summary>
        /// The data sources of the scene.
        /// </summary>
        public SceneDataSourceManager SceneDataSourceManager
        {
            get
            {
                if (m_dataSourceManager == null && m_scene != null)
                {
                    m_dataSourceManager = new SceneDataSourceManager(this);
                }
                return m_dataSourceManager;
            }
        }

        /// <summary>
        /// The image resources of the scene.
        /// </summary>
        public SceneImageResourceManager ImageResourceManager
        {
            get
            {
                if (m_imageResourceManager == null && m_scene != null)
                {
                    m_imageResourceManager = new SceneImageResourceManager(this);
                }
                return m_imageResourceManager;
            }
        }

        /// <summary>
        /// The drawing's data graphs read the scene's data sources through DataSourceManager.
        /// </summary>
        public void ConnectDataSourceManager(Drawing.IDocument drawingDocument)
        {
            Renmevik.Common.Guard.ArgumentNull("drawingDocument", drawingDocument);
        }

        /// <summary>
        /// The drawing's images come from the scene's image resources through ImageResourceManager.
        /// </summary>
        public void ConnectImageResourceManager(Drawing.IDocument drawingDocument)
        {
            Renmevik.Common.Guard.ArgumentNull("drawingDocument", drawingDocument);
        }

        #endregion

        #region Segments

        public override int GetChildCount()
        {
            return m_segments.Count;
        }

        public override IPresenterItem GetChild(int index)
        {
            return index >= 0 && index < m_segments.Count ? m_segments[index] : null;
        }

        public override void AddChild(IPresenterItem item)
        {
            InsertChild(m_segments.Count, item);
        }

        /// <summary>
        /// Puts the segment in the scene; its library segment joins the document, on this scene.
        /// </summary>
        public override void InsertChild(int index, IPresenterItem item)
        {
            var segment = item as PISegment;
            if (segment == null)
            {
                throw new PresenterModelException("PIScene.InsertChild: PISegment expected");
            }
            if (item.Parent != null)
            {
                throw new PresenterModelException("PIScene.InsertChild: item.Parent != null");
            }
            item.Parent = this;
            if (m_scene != null && !segment.IsSegmentNull)
            {
                segment.Segment.Scene = m_scene;
                ISegmentList librarySegments = m_scene.Document != null ? m_scene.Document.Segments : null;
                if (librarySegments != null && librarySegments.IndexOf(segment.Segment) < 0)
                {
                    librarySegments.Add(segment.Segment);
                }
            }
            if (m_contentReference != null && (item.ContentReference == null || item.ContentReference.SegmentId == long.MinValue))
            {
                item.ContentReference = new DCPReference(m_contentReference)
                {
                    SegmentId = segment.IsSegmentNull ? long.MinValue : segment.Segment.ReferenceId
                };
            }
            m_segments.Insert(index, segment);
            m_sectors.Insert(index, segment);
            NotifyPresenterItemAdded(item);
            RaisePropertyChanged("SegmentList");
        }

        public override bool RemoveChild(IPresenterItem item)
        {
            var segment = item as PISegment;
            int index = segment == null ? -1 : m_segments.IndexOf(segment);
            if (index < 0)
            {
                return false;
            }
            m_segments.RemoveAt(index);
            m_sectors.RemoveAt(index);
            if (m_scene != null && m_scene.Document != null && !segment.IsSegmentNull)
            {
                m_scene.Document.Segments.Remove(segment.Segment);
            }
            item.Parent = null;
            NotifyPresenterItemRemoved(item, index);
            RaisePropertyChanged("SegmentList");
            return true;
        }

        public override bool MoveChild(IPresenterItem item, int newIndex)
        {
            var segment = item as IPresenterItemSegment;
            int currentIndex = segment == null ? -1 : m_segments.IndexOf(segment);
            if (currentIndex < 0 || newIndex < 0 || newIndex >= m_segments.Count)
            {
                throw new PresenterModelException("PIScene.MoveChild: invalid segment or index");
            }
            m_segments.Move(currentIndex, newIndex);
            m_sectors.Move(currentIndex, newIndex);
            NotifyPresenterItemMoved(item, currentIndex, newIndex);
            return true;
        }

        /// <summary>
        /// Where a segment starting at position goes to keep the segments in the order of their start.
        /// </summary>
        public int GetSectorInsertionIndexFromPosition(long position)
        {
            int index = 0;
            while (index < m_segments.Count && m_segments[index].CueIn <= position)
            {
                index++;
            }
            return index;
        }

        /// <summary>
        /// Moves a segment whose start changed to its place in the order of the starts.
        /// </summary>
        public void RepositionSector(IPresenterItemSector sector)
        {
            var segment = sector as IPresenterItemSegment;
            int currentIndex = m_segments.IndexOf(segment);
            if (currentIndex < 0)
            {
                return;
            }
            m_segments.RemoveAt(currentIndex);
            m_sectors.RemoveAt(currentIndex);
            int newIndex = GetSectorInsertionIndexFromPosition(segment.CueIn);
            m_segments.Insert(newIndex, segment);
            m_sectors.Insert(newIndex, segment);
            if (newIndex != currentIndex)
            {
                NotifyPresenterItemMoved(segment, currentIndex, newIndex);
            }
        }

        public void AddSegment(IPresenterItemSegment segment)
        {
            AddChild(segment);
            UpdateModifiedDate(DBChange.AddSegment);
        }

        public void RemoveSegment(IPresenterItemSegment segment)
        {
            if (RemoveChild(segment))
            {
                UpdateModifiedDate(DBChange.RemoveSegment);
            }
        }

        #endregion

        #region Implementation

        private void Scene_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                case "Description":
                case "CueIn":
                case "CueOut":
                case "ModifiedDate":
                    RaisePropertyChanged(e.PropertyName);
                    break;
                case "Thumbnail":
                case "ThumbnailRemote":
                    RaisePropertyChanged("Thumbnail");
                    break;
                case "Drawing":
                    RaisePropertyChanged("DrawingDocument");
                    break;
            }
        }

        private void UpdateModifiedDate(DBChange change)
        {
            ModifiedDate = DateTime.UtcNow;
            if (ParentPIMatch != null)
            {
                TxManager.Instance.IsDirty(ParentPIMatch, change);
            }
        }

        private void AddToDocumentSize(string path, int sign)
        {
            PIMatch match = ParentPIMatch;
            if (match != null && match.Match != null && File.Exists(path))
            {
                match.Match.OveralMediaSizeInBytes += sign * new FileInfo(path).Length;
            }
        }

        private void DeleteIfInMediaRootDir(string path)
        {
            var file = new FileInfo(path);
            if (file.Exists && file.DirectoryName == MediaRootDir)
            {
                try
                {
                    file.Delete();
                }
                catch (IOException)
                {
                }
            }
        }

        private bool IsSameFile(string mediaURL, string fullPath)
        {
            if (string.IsNullOrEmpty(mediaURL))
            {
                return false;
            }
            string mediaPath = Path.IsPathRooted(mediaURL) ? mediaURL : m_presenterContext.MediaManager.GetFullPath(mediaURL);
            return string.Equals(Path.GetFullPath(mediaPath), Path.GetFullPath(fullPath), StringComparison.Ordinal);
        }

        #endregion
    }
}
