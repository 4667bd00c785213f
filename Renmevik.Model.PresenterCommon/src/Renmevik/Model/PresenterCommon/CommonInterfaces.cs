using System.Collections.Generic;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.PresenterCommon
{
    /// <summary>
    /// The item factory as the presenter's own classes see it: it also creates items from
    /// references and listings.
    /// </summary>
    public interface ICommonPresenterItemFactory : IPresenterItemFactory
    {
        IPresenterItem CreatePresenterItem(DCPReference contentReference, bool bCreateExtension);
        IPresenterItem CreatePresenterItem(DCPReference contentReference, bool bCreateExtension, object itemContext);
        IPresenterItem CreatePresenterItem(ContentBase contentBase, bool bCreateExtension);
        IPresenterItemChannel CreateChannel(bool bCreateExtension);
        IPresenterItemCollection CreateCollection(bool bCreateExtension);
        IPresenterItemMatch CreateMatch(bool bCreateExtension);
        IPresenterItemScene CreateScene(bool bCreateExtension);
        IPresenterItemSegment CreateSegment(bool bCreateExtension);
        IPresenterItemTaggingTemplate CreateTaggingTemplate(bool bCreateExtension);
    }

    /// <summary>
    /// The tree of items as the presenter's own classes see it: it also merges listings into
    /// the tree and hands on the items' notifications.
    /// </summary>
    public interface ICommonPresenterDataGlobalCache : IPresenterDataGlobalCache
    {
        IPresenterItem UpdateOrCreatePresenterItem(ContentBase contentBase);
        IEnumerable<IPresenterItemMatch> UpdateOrCreatePresenterItemMatchList(IEnumerable<MatchBasic> matchList);
        IEnumerable<IPresenterItemTaggingTemplate> UpdateOrCreatePresenterItemTaggingTemplateList(IEnumerable<TaggingTemplateBasic> templateList);
        void NotifyPresenterItemAdded(IPresenterItem item);
        void NotifyPresenterItemRemoved(IPresenterItem item, int index);
        void NotifyPresenterItemMoved(IPresenterItem item, int oldIndex, int newIndex);
        void NotifyPresenterItemUpdated(IPresenterItem item);
        void NotifyPresenterItemMatchMovedTo(IPresenterItemMatch match, IPresenterItemCollection fromCollection, IPresenterItemCollection toCollection);
    }

    public interface ICommonGlobalCacheManager : IGlobalCacheManager
    {
        ICommonPresenterDataGlobalCache CommonPresenterDataGlobalCache { get; }
    }
}
