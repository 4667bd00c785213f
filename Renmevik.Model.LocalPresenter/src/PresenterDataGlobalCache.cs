using System;
using System.Collections.Generic;
using Renmevik.Library.Base;
using Renmevik.Library;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.Model.PresenterCommon;

namespace Renmevik.Model.LocalPresenter
{
    public class PresenterDataGlobalCache : PresenterCommon.PresenterDataGlobalCache
    {
        public PresenterDataGlobalCache(ISessionManager sessionManager, IPresenterItemFactory presenterItemFactory) : base(sessionManager, presenterItemFactory) { }

        /// <summary>
        /// Manage and find child only tree structure
        /// Nodes are added to tree in AddPresenterItem
        /// </summary>
        /// <param name="presenterItem">The node to add</param>
        /// <param name="updateDB">Should we update the data base</param>
        public override void AddPresenterItem(IPresenterItem presenterItem, bool updateDB)
        {
            if (presenterItem == null)
            {
                throw new PresenterModelException("AddPresenterItem: presenterItem == null");
            }

            if (presenterItem is PIMatch)
            {
                if (presenterItem.ContentReference != null && presenterItem.ContentReference.MatchId > 0)
                {
                    base.AddPresenterItem(presenterItem, updateDB);
                }
                else
                {
                    PIMatch presenterItemMatch = presenterItem as PIMatch;
                    if (presenterItemMatch != null)
                    {
                        var collectionId = -1L;
                        if (presenterItemMatch.ContentReference != null)
                        {
                            collectionId = presenterItemMatch.ContentReference.CollectionId;
                        }

                        // find or create the parent of the presenterItem
                        IPresenterItem itemParent = FindOrCreatePresenterItem(new DCPReference(-1, collectionId));

                        if (itemParent == null)
                        {
                            throw new PresenterModelException("AddPresenterItem: no parent in tree");
                        }

                        // add now
                        itemParent.AddChild(presenterItemMatch);

                        // save in data base
                        if (updateDB)
                        {
                            try
                            {
                                TxManager.Instance.Commit(presenterItemMatch);
                            }
                            catch (Exception e)
                            {
                                throw new PresenterModelException("Match not saved", e);
                            }
                        }
                    }
                }
            }
            else if (presenterItem is PITaggingTemplate)
            {
                if (presenterItem.ContentReference != null && presenterItem.ContentReference.TaggingTemplateId > 0)
                {
                    base.AddPresenterItem(presenterItem, updateDB);
                }
                else
                {
                    PITaggingTemplate presenterTaggingItem = presenterItem as PITaggingTemplate;
                    if (presenterTaggingItem != null)
                    {
                        // find or create the parent of the presenterItem
                        IPresenterItem itemParent = FindOrCreatePresenterItem(new DCPReference(-1));

                        if (itemParent == null)
                        {
                            throw new PresenterModelException("AddPresenterItem: no parent in tree");
                        }

                        // add now
                        itemParent.AddChild(presenterTaggingItem);

                        // save in data base
                        if (updateDB)
                        {
                            try
                            {
                                TxManager.Instance.Commit(presenterTaggingItem);
                            }
                            catch (Exception e)
                            {
                                throw new PresenterModelException("Tagging template not saved", e);
                            }
                        }
                    }
                }
            }
            else if (presenterItem is PICollection)
            {
                PICollection presenterCollection = presenterItem as PICollection;
                if (presenterCollection != null)
                {

                    // if collection is synchronized, add it to the strucure first and check the collection id
                    var syncCollectionId = -1;
                    if (presenterCollection.CollectionFullSynchData != null)
                    {
                        try
                        {
                            var accountId = TxManager.Instance.AccountId;
                            syncCollectionId = TxManager.Instance.LibrarySession.AddNewSynchronizedCollection(accountId, presenterCollection.CollectionFullSynchData);
                        }
                        catch (Exception e)
                        {
                            throw new PresenterModelException("AddPresenterItem: Synchronized collection not added", e);
                        }
                    }

                    // Find the parent of the collection it's a nested collection otherwise it is in the pool
                    IPresenterItem itemParent = itemParent = null;
                    if (presenterItem.ContentReference != null)
                    {
                        itemParent = FindOrCreatePresenterItem(presenterItem.ContentReference.ParentOf());
                    }
                    else if (syncCollectionId != -1)
                    {
                        presenterItem.ContentReference = new DCPReference(-1, syncCollectionId);
                        itemParent = FindOrCreatePresenterItem(presenterItem.ContentReference.ParentOf());
                    }

                    if (itemParent == null)
                    {
                        throw new PresenterModelException("AddPresenterItem: no parent in tree");
                    }
                    // add to tree structure
                    itemParent.AddChild(presenterItem);
                }
            }
        }

        /// <summary>
        /// Update the existing collections given new collection info, or create the collection if it doesnt exist yet
        /// </summary>
        /// <param name="collectionInfoList">collection info</param>
        /// <returns>the collections which have been updated or created</returns>
        public IEnumerable<IPresenterItemCollection> UpdateOrCreatePresenterItemCollectionList(IEnumerable<CollectionInfo> collectionInfoList)
        {
            
            var presenterItemCollectionList = new List<IPresenterItemCollection>();
            if (collectionInfoList != null)
            {
                foreach (CollectionInfo collectionInfo in collectionInfoList)
                {
                    IPresenterItemCollection presenterItemCollection = FindOrCreatePresenterItem(new DCPReference(-1, collectionInfo.Id)) as IPresenterItemCollection;

                    if (presenterItemCollection != null)
                    {
                        // update collection properties
                        ((PICollection)presenterItemCollection).Invalidate(collectionInfo);
                        
                        // add to returned list
                        presenterItemCollectionList.Add(presenterItemCollection);
                    }
                }

            }
            return presenterItemCollectionList;
        }
        #region Implementation

        /// <summary>
        /// Find if in the tree otherwise creates the presenter item and either add to the global Tree or not
        /// </summary>
        /// <param name="contentReference">the content of the presenter item to find or to create</param>
        /// <param name="itemContext">modifiable item related context</param>
        /// <returns>The found or created item</returns>
        /// <exception cref="PresenterModelException"> Throw if exception occured</exception>
        public override IPresenterItem FindOrCreatePresenterItem(DCPReference contentReference, object itemContext)
        {
            IPresenterItem presenterItem = FindPresenterItem(contentReference);

            if (presenterItem == null)
            {
                var newContentReference = new DCPReference(contentReference);
                if (contentReference.MatchId > 0)
                {
                    // When searching for a match, the corresponding match might already exist in a collection
                    // If that happens, we ask for the corresponding match in the recurrence according to the match id
                    MatchBasic matchInfo = TxManager.Instance.GetMatchExtendedInfoFromId(contentReference.MatchId);
                    if (matchInfo != null)
                    {

                        // The new content reference points to the internal structure of the presenter item's tree
                        var newContentReferenceCollectionId = matchInfo.CollectionId != 0 ? matchInfo.CollectionId: -1; 
                        newContentReference = new DCPReference(-1, newContentReferenceCollectionId, contentReference.MatchId);
                        presenterItem = FindPresenterItem(newContentReference);
                    }
                }

                // Not found create it
                if (presenterItem == null)
                {
                    presenterItem = m_presenterItemFactory.CreatePresenterItem(newContentReference, true, itemContext);

                    // did not exist - so let's get it into the appropriate place
                    // we have to do that after the object has been constructed to ensure we can navigate
                    // its children and ancestors as expected...
                    AddPresenterItemPrivate(presenterItem);
                }
            }

            return presenterItem;
        }
        
        #endregion

    }
}
