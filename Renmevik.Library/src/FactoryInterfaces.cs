using System;
using Renmevik.Library.Base;

namespace Renmevik.Library
{
    /// <summary>
    /// Creates the elements of the library's documents (Factory.Document).
    /// </summary>
    public interface IDocumentElementFactory
    {
        IDocument CreateDocument();
        IScene CreateScene();
        ISceneList CreateSceneList();
        IDeviceTrack CreateDeviceTrack();
        IDeviceTrack CreateDeviceTrack(Guid kind);
        IDeviceTrackList CreateDeviceTrackList();
        ITrimmedMediaList CreateTrimmedMediaList();
        ITrimmedMedia CreateTrimmedMedia();
        IMedia CreateMedia();
        IMediaList CreateMediaList();
        ISegment CreateSegment();
        ISegmentList CreateSegmentList();
        IKeywordList CreateKeyword();
        IKeywordListList CreateKeywordList();
        IAttachedFile CreateAttachedFile();
        IAttachedFileList CreateAttachedFileList();
        IAudioComment CreateAudioComment();
        IAudioCommentList CreateAudioCommentList();
        IDrawing CreateDrawing();
        IDrawingDocument CreateDrawingDocument();
        IDeviceTrackProperty CreateDeviceTrackProperty();
        IDeviceTrackPropertyList CreateDeviceTrackPropertyList();
        ITaggingTemplate CreateTaggingTemplate();
        ITaggingTemplate CreateTaggingTemplate(TaggingTemplateKindEnum kind);
        IGraphicDataOverlay CreateGraphicDataOverlay();

        void InitializeFactoryForDrawingDocument(IDrawingDocumentFactory dcFactory);
        void InitializeFactoryForDataOverlay(IGraphicDataOverlayFactory gdoFactory);
        void InitializeFactoryForDeviceTrackExtension(IDeviceTrackExtensionFactory dtFactory);
        void InitializeFactoryForTaggingElements(ITaggingFactory teFactory);
        void InitializeLogger(IExternalLogger externalLogger);
    }

    public interface IDrawingDocumentFactory
    {
        Base.IDrawingDocument CreateDrawingDocument();
    }

    public interface IGraphicDataOverlayFactory
    {
        DDEMediaManager CreateGDOMediaSourceManager();
        Base.IDrawingDocumentExtended CreateDrawingDocumentExtended(DDEMediaManager mediaManager);
    }

    public interface IDeviceTrackExtensionFactory
    {
        IDeviceTrackExtension CreateDeviceTrackExtension(Guid kind);
    }

    public interface ITaggingFactory
    {
        ITaggingPanel CreateTaggingPanel();
    }

    public interface ITaggingFactory2 : ITaggingFactory
    {
        ITaggingPanel CreateTaggingPanel(TaggingTemplateKindEnum kind);
    }
}
