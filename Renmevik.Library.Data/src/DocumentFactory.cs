/*
 * DocumentFactory is the factory for the data projection. Each Create override returns the Data
 * subclass in place of the Base type and passes this factory into the new element. The public
 * parameterless constructors of those subclasses all use the one static Instance.
 */
using Renmevik.Library;
using Renmevik.Library.Base;

namespace Renmevik.Library.Data
{
    /// <summary>
    /// Implementation of the IElementFactoryWeb, which create projection of: Document, Scene,
    /// Segment, Media, and Audiocomment of the Data Projection.
    /// </summary>
    public class DocumentFactory : Base.DefaultFactory, Base.IElementFactoryWeb
    {
        /// <summary>
        /// Created once when the type is initialized and exposed only inside the assembly through
        /// Instance.
        /// </summary>
        private static readonly DocumentFactory Factory = new DocumentFactory();

        internal static DocumentFactory Instance => Factory;

        public override Base.Document CreateDocument() => new Document(this);
        public override Base.Scene CreateScene() => new Scene(this);
        public override Base.Segment CreateSegment() => new Segment(this);
        public override Base.AudioComment CreateAudioComment() => new AudioComment(this);
        public override Base.Media CreateMedia() => new Media(this);
        public override Base.Drawing CreateDrawing() => new Drawing(this);
        /// <summary>
        /// The base FileDescriptionItem is represented in this projection by AttachedFile.
        /// </summary>
        public override Base.FileDescriptionItem CreateFileDescriptionItem() => new AttachedFile(this);
        public override Base.DeviceTrackProperty CreateDeviceTrackProperty() => new DeviceTrackProperty(this);
        /// <summary>
        /// When no kind is given, the template defaults to XMLKind. The overload below passes the
        /// caller's kind through unchanged.
        /// </summary>
        public override Base.TaggingTemplate CreateTaggingTemplate() => new TaggingTemplate(this, Base.TaggingTemplateKindEnum.XMLKind);
        public override Base.TaggingTemplate CreateTaggingTemplate(Base.TaggingTemplateKindEnum kind) => new TaggingTemplate(this, kind);
    }
}
