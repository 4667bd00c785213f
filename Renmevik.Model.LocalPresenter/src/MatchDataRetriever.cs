/*
 * Loads one match for a content reference. An item already in the presenter cache and in Retrieved
 * state is returned at once. Otherwise the match id is resolved on the calling thread and a
 * BackgroundWorker reads the match from the library. Its completion handler fills the cached item
 * and raises Finished, or raises Error. The user state given at construction goes back with every
 * event so callers can tell their requests apart.
 */
using System;
using System.ComponentModel;
using Renmevik.Common;
using BackgroundWorker = System.ComponentModel.BackgroundWorker;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;

namespace Renmevik.Model.LocalPresenter
{
    public class MatchDataRetriever : IPresenterItemMatchDataRetriever
    {
        /// <summary>
        /// presenterContext and contentReference go through Guard; userState may be anything, null
        /// included, and is only passed back.
        /// </summary>
        public MatchDataRetriever(IPresenterContext presenterContext, DCPReference contentReference, object userState)
        {
            m_presenterContext = Guard.ArgumentNull("presenterContext", presenterContext);
            m_contentReference = Guard.ArgumentNull("contentReference", contentReference);

            m_userState = userState;
        }

        public event MatchDataRetrieverFinishedHandler Finished;

        public event MatchDataRetrieverErrorHandler Error;

        public void RetrieveData()
        {
            // The session is started before the cache lookup and before any library read.
            TxManager.Instance.StartSession();

            var match =
                (PIMatch)m_presenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindPresenterItem(m_contentReference);
            // Only a fully retrieved item short-circuits; an item in any other state falls through
            // to the library read, and match keeps that item for the completion handler.
            if (match != null && match.State == PresenterItemStateEnum.Retrieved)
            {
                // Cache hit: Finished runs synchronously on the caller's thread and no worker is
                // started.
                Finished(match, m_userState);
            }
            else
            {
                // retrieve from db
                long matchId = -1;
                // If GetMatchId throws, Error is raised with a null match and matchId keeps -1, so
                // the check below skips the background load.
                try
                {
                    matchId = TxManager.Instance.GetMatchId(m_contentReference);
                }
                catch (Exception e)
                {
                    if (Error != null)
                    {
                        Error(null, m_userState, e);
                    }
                }

                // Any -1 id, whether left by a failed lookup or returned by GetMatchId, ends the
                // call; when no exception was thrown, neither Finished nor Error is raised.
                if (matchId != -1)
                {
                    var backgroundWorker = new BackgroundWorker();

                    backgroundWorker.DoWork += (sender, e) =>
                                                   {
                                                       // Runs on the worker thread; the document reaches
                                                       // RunWorkerCompleted through e.Result.
                                                       e.Result = TxManager.Instance.GetMatch(matchId);
                                                   };

                    backgroundWorker.RunWorkerCompleted += (sender, e) =>
                                                           {
                                                               // A null result counts as a failure, so Error can
                                                               // receive a null exception; match here is null on a
                                                               // cache miss.
                                                               if (e.Error != null || e.Result == null)
                                                               {
                                                                   // Trigger error events
                                                                   if (Error != null)
                                                                   {
                                                                       Error(match, m_userState, e.Error);
                                                                   }
                                                               }
                                                               else
                                                               {
                                                                   // Trigger states event            
                                                                   if (Finished != null)
                                                                   {
                                                                       // The item is only created and filled when Finished
                                                                       // has subscribers; any exception while doing so is
                                                                       // passed to Error with the same user state.
                                                                       try
                                                                       {
                                                                           if (match == null)
                                                                           {
                                                                               // On a cache miss the item is looked up again, and
                                                                               // created if needed, only after the document has
                                                                               // loaded, so a failed load never reaches
                                                                               // FindOrCreatePresenterItem.
                                                                               match =
                                                                                   (PIMatch)m_presenterContext.GlobalCacheManager.
                                                                                       PresenterDataGlobalCache.
                                                                                       FindOrCreatePresenterItem
                                                                                           (m_contentReference);
                                                                           }

                                                                           // An item that is already in Retrieved state is not
                                                                           // rebuilt from the document.
                                                                           if (match.State != PresenterItemStateEnum.Retrieved)
                                                                           {
                                                                               match.CreateFromLibraryDocument((Renmevik.Library.IDocument)e.Result);
                                                                           }

                                                                           Finished(match, m_userState);
                                                                       }
                                                                       catch (Exception exception)
                                                                       {
                                                                           Error(match, m_userState, exception);
                                                                       }
                                                                   }
                                                               }
                                                           };

                    backgroundWorker.RunWorkerAsync();
                }
            }
        }


        /// <summary>
        /// Set once in the constructor and read again by the completion handler when the worker
        /// finishes.
        /// </summary>
        IPresenterContext m_presenterContext;
        DCPReference m_contentReference;
        object m_userState;
    }
}
