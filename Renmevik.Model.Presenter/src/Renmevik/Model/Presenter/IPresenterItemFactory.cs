using System;
using System.Collections.Generic;
using Renmevik.Common;

namespace Renmevik.Model.Presenter
{
    /// <summary>
    /// Creates the presenter's items: new (temporary) ones with their library objects, segments
    /// of a scene, storyboards; copies, saves and opens matches; names new items.
    /// </summary>
    public interface IPresenterItemFactory : IPresenterItemTaggingTemplateFactory
    {
        Func<IPresenterItemMatch, string> DefaultNameSetterForPIMatch { get; set; }
        Func<IPresenterItemMatch, bool> DefaultNameCheckerForPIMatch { get; set; }
        Func<IPresenterItemScene, string> DefaultNameSetterForPIScene { get; set; }
        Func<IPresenterItemScene, bool> DefaultNameCheckerForPIScene { get; set; }
        Func<IPresenterItemSegment, string> DefaultNameSetterForPISegment { get; set; }
        Func<IPresenterItemSegment, bool> DefaultNameCheckerForPISegment { get; set; }
        IPresenterItemExtensionFactory PresenterItemExtensionFactory { get; set; }

        IPresenterItemMatch CreateTempMatch(bool bCreateExtension);
        IPresenterItemMatch CreateTempMatch(bool bCreateExtension, DateTimeOffset createdDate);
        IPresenterItemMatch CreateTempMatch(bool bCreateExtension, DateTimeOffset createdDate, long collectionId);
        IPresenterItemMatch CreateTempMatch(bool bCreateExtension, DateTimeOffset createdDate, IEnumerable<long> collectionIds);
        IPresenterItemScene CreateTempScene(bool bCreateExtension);
        IPresenterItemSegment CreateTempSegment(bool bCreateExtension);
        IPresenterItemCollection CreateTempCollection(bool bCreateExtension, string collectionName);
        IStoryboard CreateStoryboard(IPresenterItemMatch container, bool bCreateExtension);
        IDirectStoryboard CreateDirectStoryboard(bool bCreateExtension);
        IPresenterItemMatch CloneMatch_NoGlobalCache(IPresenterItemMatch document);
        void SaveMatch(IPresenterItemMatch document, string serializationFile);
        IPresenterItemMatch LoadMatch(string serializationFile, bool bCreateExtension);
        IPresenterItemSegment CreateSegment(IPresenterItemScene scene, long cueIn, long cueOut, string name);
        IPresenterItemMatch CreateSingleSceneDocument();
        IPresenterItemMatch CreateSingleSceneDocument(long collectionId);
        IPresenterItemMatch CreateSingleSceneDocument(DateTimeOffset createdDate, long collectionId);
    }

    /// <summary>
    /// Creates tagging templates and names them.
    /// </summary>
    public interface IPresenterItemTaggingTemplateFactory
    {
        Func<IPresenterItemTaggingTemplate, string> DefaultNameSetterForPITaggingTemplate { get; set; }
        Func<IPresenterItemTaggingTemplate, bool> DefaultNameCheckerForPITaggingTemplate { get; set; }
        IPresenterItemTaggingTemplate CreateTempTaggingTemplate(bool bCreateExtension);
    }

    /// <summary>
    /// Creates the extension object that the program attaches to each new presenter item.
    /// </summary>
    public interface IPresenterItemExtensionFactory
    {
        IAggregatedObject CreateExtension(IPresenterItem presenterItem);
    }

    /// <summary>
    /// What a presenter item holds for the drawing of each track (track index to drawing).
    /// </summary>
    public class DrawingDocumentMap : Dictionary<int, Drawing.IDocument>
    {
    }

    /// <summary>
    /// The drawings to show for a sector, per track index.
    /// </summary>
    public class SectorViewMap : Dictionary<int, Drawing.IDocument>
    {
    }
}
