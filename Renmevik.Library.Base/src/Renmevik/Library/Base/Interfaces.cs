using System;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// An element of a document that knows the element owning it (a list, a document).
    /// </summary>
    public interface IParentHood
    {
        IParentHood Parent { get; }
    }

    /// <summary>
    /// An element that belongs to a document tree and can reach its top through its parents.
    /// </summary>
    public interface IOwnership : IParentHood
    {
    }

    /// <summary>
    /// The top of a document tree, which gives the reference ids of the elements added to it.
    /// </summary>
    public interface IReferenceIdGenerator
    {
        int GenerateReferenceId();
    }

    /// <summary>
    /// Finds an element of a document from its reference id.
    /// </summary>
    public interface IDereferencer
    {
        IParentHood Dereference(int referenceId);
    }

    /// <summary>
    /// Visits every element of a document (Document.Accept).
    /// </summary>
    public interface ILocalVisitor
    {
        void VisitDocument(Document document);
        void VisitMedia(Media media);
        void VisitScene(Scene scene);
        void VisitSegment(Segment segment);
        void VisitFileDescriptionItem(FileDescriptionItem fileDescItem);
        void VisitDrawing(Drawing drawing);
        void VisitAudioComment(AudioComment comment);
        void VisitDeviceTrackProperty(DeviceTrackProperty dtp);
        void VisitGraphicDataOverlay(GraphicDataOverlay gdo);
    }

    /// <summary>
    /// The drawing of a scene or a segment, held by an extension registered through the factory.
    /// </summary>
    public interface IDrawingDocument
    {
        void DeepCopyTo(IDrawingDocument target);
        void ReadXml(XmlReader reader);
        void WriteXml(XmlWriter writer);
        void SetParent(IParentHood parent, IDereferencer dereferencer);
    }

    /// <summary>
    /// The drawing document of a graphic data overlay.
    /// </summary>
    public interface IDrawingDocumentExtended : IDrawingDocument
    {
    }

    /// <summary>
    /// The data that a device track of a given kind adds to the track.
    /// </summary>
    public interface IDeviceTrackExtension
    {
        void DeepCopyTo(IDeviceTrackExtension target);
        void ReadXml(XmlReader reader);
        void WriteXml(XmlWriter writer);
    }

    /// <summary>
    /// The panel of a tagging template, held by an extension registered through the factory.
    /// </summary>
    public interface ITaggingPanel
    {
        TaggingTemplateKindEnum Kind { get; }
        void DeepCopyTo(ITaggingPanel target);
        void ReadXml(XmlReader reader);
        void WriteXml(XmlWriter writer);
        void SetParent(IParentHood parent);
    }

    public enum TaggingTemplateKindEnum
    {
        XMLKind,
        SingleTimelineMonographic,
        SingleTimelineStereo,
        StandardPanel,
        PPROPanel,
        Document
    }
}
