using System.Collections.Generic;
using System.Linq;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;

namespace Renmevik.Model.PresenterCommon
{
    /// <summary>
    /// The tree of the presenter's items: pools at the top, their collections and tagging
    /// templates, the collections' matches, the matches' scenes and the scenes' segments. An item
    /// is placed under the item its reference names as parent, which is created when missing.
    /// </summary>
    public class PresenterDataGlobalCache : ICommonPresenterDataGlobalCache
    {
        protected ISessionManager m_sessionManager;
        protected ICommonPresenterItemFactory m_presenterItemFactory;
        private readonly List<IPresenterItem> m_rootItems = new List<IPresenterItem>();

        public PresenterDataGlobalCache(ISessionManager sessionManager, IPresenterItemFactory presenterItemFactory)
        {
            m_sessionManager = sessionManager;
            m_presenterItemFactory = (ICommonPresenterItemFactory)presenterItemFactory;
        }

        public event PresenterItemAddedHandler PresenterItemAdded;
        public event PresenterItemRemovedHandler PresenterItemRemoved;
        public event PresenterItemMovedHandler PresenterItemMoved;
        public event PresenterItemUpdatedHandler PresenterItemUpdated;
        public event PresenterItemMatchMovedToHandler PresenterItemMatchMovedTo;

        public void AddPresenterItem(IPresenterItem presenterItem)
        {
            AddPresenterItem(presenterItem, true);
        }

        /// <summary>
        /// Places the item in the tree, and writes it to the library when updateDB is set.
        /// </summary>
        public virtual void AddPresenterItem(IPresenterItem presenterItem, bool updateDB)
        {
            if (FindPresenterItem(presenterItem.ContentReference) != presenterItem)
            {
                AddPresenterItemPrivate(presenterItem);
            }
            if (updateDB)
            {
                presenterItem.UpdateDB(PresenterItemPropertyEnum.All);
            }
        }

        /// <summary>
        /// Puts the item under its parent (a pool goes to the top).
        /// </summary>
        protected void AddPresenterItemPrivate(IPresenterItem presenterItem)
        {
            DCPReference parentReference = PIHelper.GetTreeItemContentReference(presenterItem.ContentReference).ParentOf();
            if (presenterItem.ContentReference.IsTaggingTemplate)
            {
                parentReference = new DCPReference(-1);
            }
            if (parentReference == null)
            {
                m_rootItems.Add(presenterItem);
                NotifyPresenterItemAdded(presenterItem);
                return;
            }
            IPresenterItem parent = FindOrCreatePresenterItem(parentReference);
            if (parent == null)
            {
                throw new PresenterModelException("AddPresenterItem: no parent in tree");
            }
            parent.AddChild(presenterItem);
        }

        public void RemovePresenterItem(IPresenterItem presenterItem)
        {
            var match = presenterItem as IPresenterItemMatch;
            if (match != null)
            {
                foreach (IPresenterItemCollection owner in (match.OwnerCollectionList ?? Enumerable.Empty<IPresenterItemCollection>()).ToList())
                {
                    owner.RemoveChild(match);
                }
            }
            else if (presenterItem.Parent != null)
            {
                presenterItem.Parent.RemoveChild(presenterItem);
            }
            else
            {
                int index = m_rootItems.IndexOf(presenterItem);
                if (m_rootItems.Remove(presenterItem))
                {
                    NotifyPresenterItemRemoved(presenterItem, index);
                }
            }
        }

        /// <summary>
        /// The item of the tree with that reference, or null.
        /// </summary>
        public IPresenterItem FindPresenterItem(DCPReference contentReference)
        {
            if (contentReference == null)
            {
                return null;
            }
            foreach (IPresenterItem root in m_rootItems.ToList())
            {
                IPresenterItem item = root.PresenterContext.PIHelperInternal.FindPresenterItem(contentReference, root);
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        public IPresenterItem FindOrCreatePresenterItem(DCPReference contentReference)
        {
            return FindOrCreatePresenterItem(contentReference, null);
        }

        public virtual IPresenterItem FindOrCreatePresenterItem(DCPReference contentReference, object itemContext)
        {
            IPresenterItem presenterItem = FindPresenterItem(contentReference);
            if (presenterItem == null)
            {
                presenterItem = m_presenterItemFactory.CreatePresenterItem(new DCPReference(contentReference), true, itemContext);
                AddPresenterItemPrivate(presenterItem);
            }
            return presenterItem;
        }

        public void VisitTree(IPresenterItemVisitor visitor)
        {
            foreach (IPresenterItem root in m_rootItems.ToList())
            {
                root.Accept(visitor);
            }
        }

        /// <summary>
        /// The tree's item of a listed match or template, refreshed from the listing, or a new
        /// item placed in the tree.
        /// </summary>
        public IPresenterItem UpdateOrCreatePresenterItem(ContentBase contentBase)
        {
            DCPReference reference;
            var matchBasic = contentBase as MatchBasic;
            if (matchBasic != null)
            {
                reference = new DCPReference(matchBasic.ContentPoolId, matchBasic.CollectionId, matchBasic.Id);
            }
            else
            {
                reference = DCPReference.CreateTaggingTemplateReferenceForLocalId((int)contentBase.Id);
            }
            IPresenterItem presenterItem = FindPresenterItem(reference);
            if (presenterItem == null)
            {
                presenterItem = m_presenterItemFactory.CreatePresenterItem(contentBase, true);
                AddPresenterItemPrivate(presenterItem);
            }
            else if (matchBasic != null)
            {
                var match = presenterItem as PIMatch;
                if (match != null && match.IsInvalidateRequired(matchBasic))
                {
                    match.Invalidate(matchBasic);
                }
            }
            else
            {
                var template = presenterItem as PITaggingTemplate;
                var templateBasic = (TaggingTemplateBasic)contentBase;
                if (template != null && template.IsInvalidateRequired(templateBasic))
                {
                    template.Invalidate(templateBasic);
                }
            }
            return presenterItem;
        }

        public IEnumerable<IPresenterItemMatch> UpdateOrCreatePresenterItemMatchList(IEnumerable<MatchBasic> matchList)
        {
            return matchList.Select(matchBasic => (IPresenterItemMatch)UpdateOrCreatePresenterItem(matchBasic)).ToList();
        }

        public IEnumerable<IPresenterItemTaggingTemplate> UpdateOrCreatePresenterItemTaggingTemplateList(IEnumerable<TaggingTemplateBasic> templateList)
        {
            return templateList.Select(templateBasic => (IPresenterItemTaggingTemplate)UpdateOrCreatePresenterItem(templateBasic)).ToList();
        }

        #region Notifications

        public void NotifyPresenterItemAdded(IPresenterItem item)
        {
            PresenterItemAdded?.Invoke(item);
        }

        public void NotifyPresenterItemRemoved(IPresenterItem item, int index)
        {
            PresenterItemRemoved?.Invoke(item, index);
        }

        public void NotifyPresenterItemMoved(IPresenterItem item, int oldIndex, int newIndex)
        {
            PresenterItemMoved?.Invoke(item, oldIndex, newIndex);
        }

        public void NotifyPresenterItemUpdated(IPresenterItem item)
        {
            PresenterItemUpdated?.Invoke(item);
        }

        public void NotifyPresenterItemMatchMovedTo(IPresenterItemMatch match, IPresenterItemCollection fromCollection, IPresenterItemCollection toCollection)
        {
            PresenterItemMatchMovedTo?.Invoke(match, fromCollection, toCollection);
        }

        #endregion
    }
}
