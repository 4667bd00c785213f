using System;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// Creates the elements of a document. Each element keeps the factory that made it and makes
    /// its own parts through it, so a derived factory decides the classes of a whole document.
    /// </summary>
    public interface IElementFactory
    {
        Document CreateDocument();
        Scene CreateScene();
        SceneList CreateSceneList();
        DeviceTrack CreateDeviceTrack();
        DeviceTrack CreateDeviceTrack(Guid kind);
        DeviceTrackList CreateDeviceTrackList();
        TrimmedMedia CreateTrimmedMedia();
        TrimmedMediaList CreateTrimmedMediaList();
        Media CreateMedia();
        MediaList CreateMediaList();
        Segment CreateSegment();
        SegmentList CreateSegmentList();
        Keyword CreateKeyword();
        KeywordList CreateKeywordList();
        FileDescriptionItem CreateFileDescriptionItem();
        FileDescriptionList CreateFileDescriptionItemList();
        AudioComment CreateAudioComment();
        AudioCommentList CreateAudioCommentList();
        Drawing CreateDrawing();
        IDrawingDocument CreateDrawingDocument();
        DeviceTrackProperty CreateDeviceTrackProperty();
        DeviceTrackProperties CreateDeviceTrackProperties();
        IDeviceTrackExtension CreateDeviceTrackExtension(Guid kind);
        GraphicDataOverlay CreateGraphicDataOverlay();
        DDEMediaManager CreateGDOMediaSourceManager();
        IDrawingDocumentExtended CreateDrawingDocumentExtended(DDEMediaManager mediaManager);
        TaggingTemplate CreateTaggingTemplate();
        TaggingTemplate CreateTaggingTemplate(TaggingTemplateKindEnum kind);
        AuthorSignature CreateAuthorSignature();
        TextualAnnotationList CreateTextualAnnotationList();
    }

    /// <summary>
    /// A factory whose documents carry the links of their cloud library copy.
    /// </summary>
    public interface IElementFactoryWeb : IElementFactory
    {
    }

    /// <summary>
    /// Creates the panels of tagging templates.
    /// </summary>
    public interface ITaggingElementFactory
    {
        ITaggingPanel CreateTaggingPanel();
        ITaggingPanel CreateTaggingPanel(TaggingTemplateKindEnum kind);
    }

    public interface ITaggingElementFactory2 : ITaggingElementFactory
    {
    }

    /// <summary>
    /// The base factory: it makes the base classes, no drawing document, no device track
    /// extension and no tagging panel.
    /// </summary>
    public class DefaultFactory : IElementFactory, ITaggingElementFactory
    {
        public virtual Document CreateDocument() => new Document(this);
        public virtual Scene CreateScene() => new Scene(this);
        public virtual SceneList CreateSceneList() => new SceneList(this);
        public virtual DeviceTrack CreateDeviceTrack() => CreateDeviceTrack(Guid.Empty);
        public virtual DeviceTrack CreateDeviceTrack(Guid kind) => new DeviceTrack(this, kind);
        public virtual DeviceTrackList CreateDeviceTrackList() => new DeviceTrackList(this);
        public virtual TrimmedMedia CreateTrimmedMedia() => new TrimmedMedia(this);
        public virtual TrimmedMediaList CreateTrimmedMediaList() => new TrimmedMediaList(this);
        public virtual Media CreateMedia() => new Media(this);
        public virtual MediaList CreateMediaList() => new MediaList(this);
        public virtual Segment CreateSegment() => new Segment(this);
        public virtual SegmentList CreateSegmentList() => new SegmentList(this);
        public virtual Keyword CreateKeyword() => new Keyword();
        public virtual KeywordList CreateKeywordList() => new KeywordList(this);
        public virtual FileDescriptionItem CreateFileDescriptionItem() => new FileDescriptionItem(this);
        public virtual FileDescriptionList CreateFileDescriptionItemList() => new FileDescriptionList(this);
        public virtual AudioComment CreateAudioComment() => new AudioComment(this);
        public virtual AudioCommentList CreateAudioCommentList() => new AudioCommentList(this);
        public virtual Drawing CreateDrawing() => new Drawing(this);
        public virtual IDrawingDocument CreateDrawingDocument() => null;
        public virtual DeviceTrackProperty CreateDeviceTrackProperty() => new DeviceTrackProperty(this);
        public virtual DeviceTrackProperties CreateDeviceTrackProperties() => new DeviceTrackProperties(this);
        public virtual IDeviceTrackExtension CreateDeviceTrackExtension(Guid kind) => null;
        public virtual GraphicDataOverlay CreateGraphicDataOverlay() => new GraphicDataOverlay(this);
        public virtual DDEMediaManager CreateGDOMediaSourceManager() => new DDEMediaManager();
        public virtual IDrawingDocumentExtended CreateDrawingDocumentExtended(DDEMediaManager mediaManager) => null;
        public virtual ITaggingPanel CreateTaggingPanel() => null;
        public virtual ITaggingPanel CreateTaggingPanel(TaggingTemplateKindEnum kind) => null;
        public virtual TaggingTemplate CreateTaggingTemplate() => CreateTaggingTemplate(TaggingTemplateKindEnum.XMLKind);
        public virtual TaggingTemplate CreateTaggingTemplate(TaggingTemplateKindEnum kind) => new TaggingTemplate(this, kind);
        public AuthorSignature CreateAuthorSignature() => new AuthorSignature();
        public TextualAnnotationList CreateTextualAnnotationList() => new TextualAnnotationList(this);
    }
}
