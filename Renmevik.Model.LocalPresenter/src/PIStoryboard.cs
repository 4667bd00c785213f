using System;
using System.Collections.ObjectModel;
using System.Linq;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.LocalPresenter
{
    /// <summary>
    /// A storyboard kept in a match (its container, a match marked as container for storyboard):
    /// its sections are the container's scenes, and its data are the container's.
    /// </summary>
    public class PIStoryboard : PresenterCommon.PresenterItem, IStoryboard
    {
        private readonly IPresenterItemMatch m_container;

        internal PIStoryboard(IPresenterItemMatch container)
        {
            m_container = container;
            if (container != null)
            {
                container.IsContainerForStoryboard = true;
                m_contentReference = container.ContentReference;
                m_presenterContext = container.PresenterContext;
            }
        }

        /// <summary>
        /// The document that holds the storyboard's data.
        /// </summary>
        protected virtual IPresenterItemDocument Document
        {
            get { return m_container; }
        }

        public override long Id
        {
            get { return Document.Id; }
        }

        public override string Name
        {
            get { return Document.Name; }
            set { Document.Name = value; }
        }

        public override string Description
        {
            get { return Document.Description; }
            set { Document.Description = value; }
        }

        public override string Thumbnail
        {
            get { return Document.Thumbnail; }
            set { Document.Thumbnail = value; }
        }

        public override PresenterItemStateEnum State
        {
            get { return Document.State; }
        }

        public override bool IsUpdatingData
        {
            get { return Document.IsUpdatingData; }
        }

        public virtual ReadOnlyObservableCollection<IPresenterItemSection> SectionList
        {
            get { return Document.SectionList; }
        }

        public override int GetChildCount()
        {
            return SectionList.Count;
        }

        public override IPresenterItem GetChild(int index)
        {
            return index >= 0 && index < SectionList.Count ? SectionList[index] : null;
        }

        public override void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination)
        {
            Document.UpdateDB(presenterItemPropertyEnumCombination);
        }

        public override DateTime CreatedDate
        {
            get { return Document.CreatedDate; }
        }

        public virtual DateTime ModifiedDate
        {
            get { return Document.ModifiedDate; }
            set { Document.ModifiedDate = value; }
        }

        public virtual Drawing.IDocument DrawingDocument
        {
            get { return Document.DrawingDocument; }
            set { Document.DrawingDocument = value; }
        }

        public virtual bool HasDrawingDocument
        {
            get { return Document.HasDrawingDocument; }
        }

        public override bool IsEditable
        {
            get { return Document != null && Document.IsEditable; }
        }

        public AuthorSignature Signature
        {
            get { return Document == null ? null : Document.Signature; }
        }

        public virtual long OverallVideoDuration
        {
            get { return Document.OverallVideoDuration; }
        }

        public KeywordList KeywordList
        {
            get { return Document == null ? null : Document.KeywordList; }
        }

        public bool IsKeywordListNull
        {
            get { return Document == null || Document.IsKeywordListNull; }
        }

        public void AddKeyword(Keyword keyword)
        {
            Document.AddKeyword(keyword);
        }

        public void RemoveKeyword(Keyword keyword)
        {
            Document.RemoveKeyword(keyword);
        }

        public AudioCommentList AudioCommentList
        {
            get { return Document == null ? null : Document.AudioCommentList; }
        }

        public int AnnotationCount
        {
            get { return Document == null ? 0 : Document.AnnotationCount; }
            set { Document.AnnotationCount = value; }
        }

        public TextualAnnotationList AnnotationList
        {
            get { return Document == null ? null : Document.AnnotationList; }
        }

        public void AddAnnotation(TextualAnnotation annotation, bool updateDB)
        {
            Document.AddAnnotation(annotation, updateDB);
        }

        public void RemoveAnnotation(TextualAnnotation annotation, bool updateDB)
        {
            Document.RemoveAnnotation(annotation, updateDB);
        }

        public void UpdateAnnotation(TextualAnnotation annotation, bool updateDB)
        {
            Document.UpdateAnnotation(annotation, updateDB);
        }

        public void AddAudioComment(AudioComment audioComment, bool updateDB)
        {
            Document.AddAudioComment(audioComment, updateDB);
        }

        public void RemoveAudioComment(AudioComment audioComment, bool updateDB)
        {
            Document.RemoveAudioComment(audioComment, updateDB);
        }

        public bool IsMedialess
        {
            get { return SectionList.All(section => !(section is IPresenterItemScene) || ((IPresenterItemScene)section).IsMedialess); }
        }
    }

    /// <summary>
    /// A storyboard of its own: the sections are added to it directly, from any match.
    /// </summary>
    public class PIDirectStoryboard : PIStoryboard, IDirectStoryboard
    {
        private readonly ObservableCollection<IPresenterItemSection> m_sections = new ObservableCollection<IPresenterItemSection>();
        private readonly ReadOnlyObservableCollection<IPresenterItemSection> m_readOnlySections;
        private string m_name;
        private string m_description;
        private DateTime m_modifiedDate = DateTime.UtcNow;
        private readonly DateTime m_createdDate = DateTime.UtcNow;

        internal PIDirectStoryboard()
            : base(null)
        {
            m_readOnlySections = new ReadOnlyObservableCollection<IPresenterItemSection>(m_sections);
        }

        protected override IPresenterItemDocument Document
        {
            get { return null; }
        }

        public override long Id
        {
            get { return 0; }
        }

        public override string Name
        {
            get { return m_name; }
            set { m_name = value; RaisePropertyChanged("Name"); }
        }

        public override string Description
        {
            get { return m_description; }
            set { m_description = value; RaisePropertyChanged("Description"); }
        }

        public override string Thumbnail
        {
            get { return m_sections.Count > 0 ? m_sections[0].Thumbnail : null; }
            set { throw new NotSupportedException(); }
        }

        public override PresenterItemStateEnum State
        {
            get { return PresenterItemStateEnum.Initialized; }
        }

        public override bool IsUpdatingData
        {
            get { return false; }
        }

        public override ReadOnlyObservableCollection<IPresenterItemSection> SectionList
        {
            get { return m_readOnlySections; }
        }

        /// <summary>
        /// A direct storyboard is not stored in the library.
        /// </summary>
        public override void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination)
        {
        }

        public override void AddChild(IPresenterItem item)
        {
            InsertChild(m_sections.Count, item);
        }

        public override void InsertChild(int index, IPresenterItem item)
        {
            m_sections.Insert(index, (IPresenterItemSection)item);
            NotifyPresenterItemAdded(item);
        }

        public override bool RemoveChild(IPresenterItem item)
        {
            int index = m_sections.IndexOf(item as IPresenterItemSection);
            if (index < 0)
            {
                return false;
            }
            m_sections.RemoveAt(index);
            NotifyPresenterItemRemoved(item, index);
            return true;
        }

        public override DateTime CreatedDate
        {
            get { return m_createdDate; }
        }

        public override DateTime ModifiedDate
        {
            get { return m_modifiedDate; }
            set { m_modifiedDate = value; }
        }

        public override Drawing.IDocument DrawingDocument { get; set; }

        public override bool HasDrawingDocument
        {
            get { return DrawingDocument != null; }
        }

        public override long OverallVideoDuration
        {
            get
            {
                long duration = 0;
                foreach (IPresenterItemSection section in m_sections)
                {
                    duration += section.Duration;
                }
                return duration;
            }
        }
    }
}
