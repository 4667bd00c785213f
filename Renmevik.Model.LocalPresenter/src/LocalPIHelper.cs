using System.Collections.Generic;
using System.Linq;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.LocalPresenter
{
    public class LocalPIHelper : IPIHelperInternal
    {

        #region IPIHelperInternal implementation

        /// <summary>
        /// Returns the IPresenterItem in the item sub-tree which corresponds to the given contentReference
        /// Parameter item is the starting point of the search
        /// </summary>
        /// <param name="contentReference">the content reference</param>
        /// <param name="item">the item to search recursively in</param>
        /// <returns>The item or null</returns>
        /// <remarks>We recursively look down for the content reference.
        /// When a tagging template is searched under the pool, the templates of the pool channel are searched.
        /// </remarks>
        public IPresenterItem FindPresenterItem(DCPReference contentReference, IPresenterItem item)
        {

            contentReference = PIHelper.GetTreeItemContentReference(contentReference);
            // if we did synchronization, we have to change the search reference to the id of the poolitem match
            contentReference = UpdateContentReferenceForSynchronizedMatch(contentReference, item);

            // See if we have a match HERE
            if (item.ContentReference == contentReference &&
                    !(item.ContentReference.Kind == DCPReference.KindEnum.PoolCollection &&
                    item.ContentReference.CollectionId == 0 && // pool
                    contentReference.Kind == DCPReference.KindEnum.PoolCollection &&
                    contentReference.CollectionId == -1))
                return item;

            // See if we need to look deeper
            int nChildCount = item.GetChildCount();
            for (int i = 0; i < nChildCount; i++)
            {
                IPresenterItem child = item.GetChild(i);

                // Special case for the PIChannel - request a template
                if (contentReference.IsTaggingTemplate && item.ContentReference.IsPool)
                {
                    IPresenterItemChannel pool = (IPresenterItemChannel)item;
                    List<IPresenterItemTaggingTemplate> templates = pool.TaggingTemplateList as List<IPresenterItemTaggingTemplate>;
                    if (templates != null && templates.Count > 0)
                    {
                        foreach (IPresenterItemTaggingTemplate template in templates)
                            if (template.Id == contentReference.TaggingTemplateId)
                                return template;
                    }
                }
                else if (child != null && child.ContentReference != null && child.ContentReference.IsEqualOrParentOf(contentReference))
                {
                    return FindPresenterItem(contentReference, child);
                }
            }

            // Nothing found in this tree
            return null;
        }
        #endregion

        #region Implementation

       

        /// <summary>
        /// Changes the content reference to the synchronized id for a match if it exists in a synchronized collection
        /// </summary>
        /// <param name="contentReference">the pool's childs' content reference</param>
        /// <param name="item">the presenter item</param>
        /// <returns>The corresponding synchronized content reference</returns>
        private DCPReference UpdateContentReferenceForSynchronizedMatch(DCPReference contentReference, IPresenterItem item)
        {

            DCPReference searchReference = contentReference;

            // if the presenter item is a match and it's not in a collection
            PIMatch match = item as PIMatch;
            if (match != null && match.ParentCollection == null && match.GetMatch())
            {

                // The new search reference id the match id from the synchronized tree
                searchReference = match.Match.GetDCPReference();
            }

            return searchReference;
        }
        #endregion
    }
}
