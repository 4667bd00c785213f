using System;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.PresenterCommon
{
    /// <summary>
    /// Base of the presenter's segments; the library-specific class gives the data.
    /// </summary>
    public abstract class PISegment : PresenterItem, IPresenterItemSegment
    {
        /// <summary>
        /// When set, an event (a segment of no duration) shows no drawing image.
        /// </summary>
        public static bool IgnoreDrawingImageForEvents { get; set; }

        public IPresenterItemScene ParentScene
        {
            get { return Parent as IPresenterItemScene; }
        }

        public IPresenterItemSection ParentSection
        {
            get { return Parent as IPresenterItemSection; }
        }

        public long Duration
        {
            get { return CueOut - CueIn; }
        }

        public bool IsDurationNotZero
        {
            get { return Duration != 0; }
        }

        /// <summary>
        /// Fills the view map of a sector with the drawings of its tracks.
        /// </summary>
        protected static void UpdateSectorViewMap(IPresenterItemSector sector, SectorViewMap sectorViewMap)
        {
            sectorViewMap.Clear();
            foreach (var trackDrawing in sector.DrawingDocumentMap)
            {
                sectorViewMap[trackDrawing.Key] = trackDrawing.Value;
            }
        }

        public abstract bool IsInvalidateRequired(SegmentBasic segmentBasic);
        public abstract void Invalidate(SegmentBasic segmentBasic);
        public abstract override DateTime CreatedDate { get; }
        public abstract DateTime ModifiedDate { get; set; }
        public abstract KeywordList KeywordList { get; set; }
        public abstract bool IsKeywordListNull { get; }
        public abstract Drawing.IDocument DrawingDocument { get; set; }
        public abstract bool HasDrawingDocument { get; }
        public abstract DrawingDocumentMap DrawingDocumentMap { get; }
        public abstract bool HasColor { get; }
        public abstract void ResetColor();
        public abstract ColorTag Color { get; set; }
        public abstract override bool IsEditable { get; }
        public abstract AudioCommentList AudioCommentList { get; set; }
        public abstract void AddAudioComment(AudioComment audioComment, bool updateDB);
        public abstract void RemoveAudioComment(AudioComment audioComment, bool updateDB);
        public abstract int AnnotationCount { get; set; }
        public abstract TextualAnnotationList AnnotationList { get; set; }
        public abstract void AddAnnotation(TextualAnnotation annotation, bool updateDB);
        public abstract void RemoveAnnotation(TextualAnnotation annotation, bool updateDB);
        public abstract void UpdateAnnotation(TextualAnnotation annotation, bool updateDB);
        public abstract AuthorSignature Signature { get; set; }
        public abstract void AddKeyword(Keyword keyword);
        public abstract void RemoveKeyword(Keyword keyword);
        public abstract int ReferenceId { get; }
        public abstract SectorViewMap SectorViewMap { get; }
        public abstract long CueIn { get; set; }
        public abstract long CueOut { get; set; }
        public abstract long PresentationDuration { get; set; }
        public abstract SegmentTypeEnum SegmentType { get; set; }
        public abstract string DrawingUrl { get; set; }
        public abstract DeviceTrackProperties DeviceTrackProperties { get; }
        public abstract int TotalViewCount { get; protected set; }
        public abstract void IncrementTotalViewCount(bool updateDB);
        public abstract void SetThumbnail(int trackIndex, Uri imageMedia);
        public abstract void SetDrawingImage(int trackIndex, Uri imageMedia);
        public abstract void SetThumbnail(Uri imageMedia);
        public abstract void ResetThumbnail();
        public abstract void SetDrawingImage(Uri imageMedia);
        public abstract void ResetDrawingImage();
        public abstract bool HasDefaultName { get; }
    }
}
