using System;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using IDocument = Renmevik.Model.Drawing.IDocument;
using ITaggingPanel = Renmevik.Model.Tagging.ITaggingPanel;

namespace Renmevik.Model.PresenterCommon
{
    /// <summary>
    /// Base of the presenter's tagging templates; the library-specific class gives the data.
    /// </summary>
    public abstract class PITaggingTemplate : PresenterItem, IPresenterItemTaggingTemplate
    {
        protected bool m_isRetrieving;

        public abstract bool IsInvalidateRequired(TaggingTemplateBasic taggingTemplateBasic);
        public abstract void Invalidate(TaggingTemplateBasic taggingTemplateBasic);
        public abstract TaggingTemplateKindEnum Kind { get; set; }
        public abstract override DateTime CreatedDate { get; }
        public abstract DateTime ModifiedDate { get; set; }
        public abstract KeywordList KeywordList { get; set; }
        public abstract bool IsKeywordListNull { get; }
        public abstract IDocument DrawingDocument { get; set; }
        public abstract bool HasDrawingDocument { get; }
        public abstract DrawingDocumentMap DrawingDocumentMap { get; }
        public abstract string TaggingPanelSerialized { get; }
        public abstract ITaggingPanel TaggingPanel { get; set; }
        public abstract string Language { get; set; }
        public abstract void SetThumbnail(Uri imageMedia);
        public abstract void ResetThumbnail();
        public abstract string MediaRootDir { get; }
        public abstract void DeleteTaggingTemplate();
        public abstract void LoadTaggingTemplate();
        public abstract void UnloadTaggingTemplate();
        public abstract string ExternalSerialization { get; set; }
        public abstract void AddKeyword(Keyword keyword);
        public abstract void RemoveKeyword(Keyword keyword);
    }
}
