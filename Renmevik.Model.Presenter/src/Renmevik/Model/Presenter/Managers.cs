using System;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Model.Presenter
{
    public delegate void MatchLoadedHandler(IPresenterItemDocument presenterItemDocument, object userState);
    public delegate void TaggingTemplateLoadedHandler(IPresenterItemTaggingTemplate presenterItemTaggingTemplate, object userState);
    public delegate void PresenterItemAddedHandler(IPresenterItem presenterItem);
    public delegate void PresenterItemRemovedHandler(IPresenterItem presenterItem, int index);
    public delegate void PresenterItemMovedHandler(IPresenterItem presenterItem, int oldIndex, int newIndex);
    public delegate void PresenterItemUpdatedHandler(IPresenterItem presenterItem);
    public delegate void PresenterItemMatchMovedToHandler(IPresenterItemMatch match, IPresenterItemCollection fromCollection, IPresenterItemCollection toCollection);
    public delegate void KeywordUpdatedHandler(KeywordManagerType keywordManagerType, Keyword oldPrefix, Keyword newPrefix);
    public delegate void NavigationTreeDefinitionListUpdatedHandler();
    public delegate void NavigationTreeDefinitionListRetrievedHandler(NavigationTreeDefinitionList navigationTreeDefinitionList);

    /// <summary>
    /// Loads items into the presenter's tree and tells when they are there.
    /// </summary>
    public interface IGlobalCacheManager
    {
        IPresenterDataGlobalCache PresenterDataGlobalCache { get; }
        IPresenterItemFactory PresenterItemFactory { get; }
        void LoadMatch(DCPReference matchReference, object userState);
        void LoadTaggingTemplate(DCPReference templateReference, object userState);
        event MatchLoadedHandler MatchLoaded;
        event TaggingTemplateLoadedHandler TaggingTemplateLoaded;
    }

    /// <summary>
    /// The tree of the presenter's items: each item once, under its parent.
    /// </summary>
    public interface IPresenterDataGlobalCache
    {
        void AddPresenterItem(IPresenterItem presenterItem);
        void AddPresenterItem(IPresenterItem presenterItem, bool updateDB);
        void RemovePresenterItem(IPresenterItem presenterItem);
        IPresenterItem FindPresenterItem(DCPReference contentReference);
        IPresenterItem FindOrCreatePresenterItem(DCPReference contentReference);
        IPresenterItem FindOrCreatePresenterItem(DCPReference contentReference, object itemContext);
        void VisitTree(IPresenterItemVisitor visitor);
        event PresenterItemAddedHandler PresenterItemAdded;
        event PresenterItemRemovedHandler PresenterItemRemoved;
        event PresenterItemMovedHandler PresenterItemMoved;
        event PresenterItemUpdatedHandler PresenterItemUpdated;
    }

    /// <summary>
    /// Finds an item in a sub-tree.
    /// </summary>
    public interface IPIHelperInternal
    {
        IPresenterItem FindPresenterItem(DCPReference contentReference, IPresenterItem item);
    }

    /// <summary>
    /// Rules of the presenter's tree shared by its implementations.
    /// </summary>
    public static class PIHelper
    {
        /// <summary>
        /// The reference under which the tree holds the item: a pool is held as the pool alone.
        /// </summary>
        public static DCPReference GetTreeItemContentReference(DCPReference contentReference)
        {
            if (contentReference != null && contentReference.IsPool && contentReference.Kind != DCPReference.KindEnum.Pool)
            {
                return new DCPReference(contentReference.PoolId);
            }
            return contentReference;
        }

        /// <summary>
        /// The segment of a match with the given id, or null.
        /// </summary>
        public static IPresenterItemSegment FindSegment(long segmentId, IPresenterItemMatch match)
        {
            foreach (IPresenterItemScene scene in match.SceneList)
            {
                foreach (IPresenterItemSegment segment in scene.SegmentList)
                {
                    if (segment.Id == segmentId)
                    {
                        return segment;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The item of a document that a reference names: a sector for a segment reference, a
        /// section for a scene reference, else the document itself; null when the document holds
        /// no such sector or section.
        /// </summary>
        public static IPresenterItem FindPresenterItem(DCPReference contentReference, IPresenterItemDocument document)
        {
            if (contentReference == null || !(contentReference.IsSegment || contentReference.IsScene))
            {
                return document;
            }
            foreach (IPresenterItemSection section in document.SectionList)
            {
                if (contentReference.IsSegment)
                {
                    foreach (IPresenterItemSector sector in section.SectorList)
                    {
                        if (sector.ContentReference != null && sector.ContentReference.SegmentId == contentReference.SegmentId)
                        {
                            return sector;
                        }
                    }
                }
                else if (section.ContentReference != null && section.ContentReference.SceneId == contentReference.SceneId)
                {
                    return section;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Keeps the presenter from reacting while the program changes many things.
    /// </summary>
    public interface IFreezeManager
    {
    }

    /// <summary>
    /// Reports the presenter's errors to whoever listens.
    /// </summary>
    public interface IErrorManager
    {
        void RaiseError(object sender, Exception exception);
    }

    public interface IFilterManager
    {
    }

    /// <summary>
    /// Holds the keyword managers and tells when a keyword is renamed.
    /// </summary>
    public interface IKeywordManagerHolder
    {
        event KeywordUpdatedHandler KeywordUpdated;
    }

    public interface INavigationManager
    {
    }

    /// <summary>
    /// The navigation trees that the presenter offers.
    /// </summary>
    public interface INavigationSettings
    {
        NavigationTreeDefinitionList NavigationTreeDefinitionList { get; }
        bool HasNavigationTreeDefinitionList { get; }
        NavigationTreeDefinition DefaultNavigationTreeDefinition { get; }
        NavigationHeader DefaultNavigationHeader { get; }
        bool IsRetrievingNavigationDefinitionTreeList { get; }
        void RetrieveNavigationTreeDefinitionList();
        void UpdateNavigationTreeDefinitionList(NavigationTreeDefinitionList navigationTree);
        event NavigationTreeDefinitionListUpdatedHandler NavigationTreeDefinitionListUpdated;
        event DataAccessorErrorHandler NavigationTreeDefinitionListUpdateError;
        event NavigationTreeDefinitionListRetrievedHandler NavigationTreeDefinitionListRetrieved;
        event DataAccessorErrorHandler NavigationTreeDefinitionListRetrieveError;
    }

    /// <summary>
    /// Gives the fast update hints of the changes of a document.
    /// </summary>
    public interface IDocumentFastUpdateHint
    {
    }

    public interface IDocumentFastUpdateHintFactory
    {
        IDocumentFastUpdateHint CreateMatchModifiedHint();
        IDocumentFastUpdateHint CreateSceneModifiedHint(IPresenterItemScene scene);
        IDocumentFastUpdateHint CreateSegmentAddedHint(IPresenterItemSegment segment);
        IDocumentFastUpdateHint CreateSegmentDeletedHint(IPresenterItemSegment segment);
        IDocumentFastUpdateHint CreateSegmentModifiedHint(IPresenterItemSegment segment);
    }
}
