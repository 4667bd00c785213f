/*
 * Builds a list of collection-ownership changes for PIMatch items from link-synchronization data.
 * For each distinct PIMatch visited, entries under its Id in LocalToCreate give Add actions and
 * entries in LocalToDelete give Remove actions. Each entry is resolved to a PICollection through
 * the match's global presenter cache. Actions collect in Result in visit order, with a match's
 * Adds before its Removes, and none are applied here.
 */
using System;
using System.Collections.Generic;

using Renmevik.Common;
using Renmevik.DCPSecurity;
using Renmevik.Library;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;

namespace Renmevik.Model.LocalPresenter
{
    public class PIMatchUpdateOwnerVisitor : IPresenterItemVisitor
    {
        private CollDocLinkSynchInfoSet m_linkSynchronizationData;
        /// <summary>
        /// Matches already processed, checked with List.Contains, so a match reached twice in one
        /// traversal yields its actions only once.
        /// </summary>
        private List<PIMatch> m_alreadyVisited;
        private List<PIMatchUpdateOwnerAction> m_result;

        public PIMatchUpdateOwnerVisitor(CollDocLinkSynchInfoSet linkSynchronizationData)
        {
            m_linkSynchronizationData = linkSynchronizationData;
            m_alreadyVisited = new List<PIMatch>();
            m_result = new List<PIMatchUpdateOwnerAction>();
        }

        public List<PIMatchUpdateOwnerAction> Result
        {
            get { return m_result; }
        }

        public void Visit(IPresenterItem presenterItem)
        {
            PIMatch presenterMatch = presenterItem as PIMatch;
            if (presenterMatch != null)
            {
                if (m_alreadyVisited.Contains(presenterMatch) == true)
                {
                    return;
                }

                // Both tables are keyed by the match Id cast to int. A match found in neither
                // table is still marked visited but adds no action.
                if (m_linkSynchronizationData.LocalToCreate.ContainsKey((int)presenterMatch.Id) == true)
                {
                    // Only the Values of the map built by GetRemoteCollIdsToLocalMap are used;
                    // each is treated as a collection id for the cache lookup.
                    foreach (int remoteCollId in PICollection.GetRemoteCollIdsToLocalMap(m_linkSynchronizationData.LocalToCreate[(int)presenterMatch.Id]).Values)
                    {
                        PICollection collection = presenterMatch.PresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindPresenterItem(new Library.Base.DCPReference(-1L, remoteCollId)) as PICollection;
                        // Ids that are not found, or that resolve to something other than a
                        // PICollection, are skipped without error, so Result can hold fewer
                        // actions than listed ids.
                        if (collection != null)
                        {
                            m_result.Add(new PIMatchUpdateOwnerAction()
                            {
                                PIMatch = presenterMatch,
                                OwnerAction = OwnerAction.Add,
                                PICollection = collection
                            });
                        }
                    }
                }

                if (m_linkSynchronizationData.LocalToDelete.ContainsKey((int)presenterMatch.Id) == true)
                {
                    // Unlike the create branch, delete ids are used directly as collection ids,
                    // with no remote mapping step.
                    foreach (int ownerId in m_linkSynchronizationData.LocalToDelete[(int)presenterMatch.Id])
                    {
                        long collId = ownerId;                        
                        PICollection collection = presenterMatch.PresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindPresenterItem(new Library.Base.DCPReference(-1L, collId)) as PICollection;
                        if (collection != null)
                        {
                            m_result.Add(new PIMatchUpdateOwnerAction()
                            {
                                PIMatch = presenterMatch,
                                OwnerAction = OwnerAction.Remove,
                                PICollection = collection
                            });
                        }
                    }
                }

                m_alreadyVisited.Add(presenterMatch);
            }
        }
    }
}
