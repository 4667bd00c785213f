/*
 * Searches matches in the local library on a BackgroundWorker and publishes them through the
 * shared presenter cache. The list and total-count requests both go through
 * RetrievePresenterItemMatchTotalCountAndList. It builds the collection filter from the location
 * context, runs the search, plus a second unpaged search for a page's total, and on completion
 * normalizes ids, merges the matches into the cache and raises the list event, then the count
 * event. RetrieveMostRecentPresenterItemMatch runs a single search sorted by add time and
 * publishes the first hit. Worker failures go to PresenterItemMatchListDataRetrieverError instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Renmevik.Common;
using BackgroundWorker = System.ComponentModel.BackgroundWorker;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;

namespace Renmevik.Model.LocalPresenter
{
    class MatchListDataRetriever : IPresenterItemMatchListDataRetriever
	{
		/// <summary>
		/// Every list result is merged into this cache, so callers get the cached item instances.
		/// </summary>
		internal MatchListDataRetriever(ICommonPresenterDataGlobalCache presenterDataGlobalCache)
		{
			m_presenterDataGlobalCache = Guard.ArgumentNull("presenterDataGlobalCache", presenterDataGlobalCache);
		}

		#region RetrievePresenterItemMatchList

		public void RetrievePresenterItemMatchList(ISessionManager sessionManager, Renmevik.Model.Presenter.ILocationManager locationManager,
			Renmevik.Library.Base.SearchContext searchContext, Int64 startIndex, Int64 endIndex,
			QueryToken queryToken, Library.Base.Document.KindEnum? documentKind)
		{
			// The list request also raises PresenterItemMatchTotalCountRetrieved, because the
			// combined method raises both events.
			RetrievePresenterItemMatchTotalCountAndList(sessionManager, locationManager, searchContext, startIndex, endIndex, queryToken, documentKind);
		}

		public event PresenterItemMatchListRetrievedHandler PresenterItemMatchListRetrieved;

		#endregion RetrievePresenterItemMatchList

		#region RetrievePresenterItemMatchTotalCount

        public void RetrievePresenterItemMatchTotalCount(ISessionManager sessionManager, Renmevik.Model.Presenter.ILocationManager locationManager,
			Renmevik.Library.Base.SearchContext searchContext,
			QueryToken queryToken)
		{
            // The range (0, -1) asks for the whole list, so the total is the length of that single
            // search with no second query. The list event still fires with every match and no kind
            // filter.
            this.RetrievePresenterItemMatchTotalCountAndList(sessionManager, locationManager, searchContext, 0, -1, queryToken, null);
		}

		public event PresenterItemMatchTotalCountRetrievedHandler PresenterItemMatchTotalCountRetrieved;

		#endregion RetrievePresenterItemMatchTotalCount

		#region RetrievePresenterItemMatchTotalCountAndList

		public void RetrievePresenterItemMatchTotalCountAndList(Renmevik.Model.Session.ISessionManager sessionManager,
			Renmevik.Model.Presenter.ILocationManager locationManager, Renmevik.Library.Base.SearchContext searchContext, Int64 startIndex, Int64 endIndex,
			QueryToken queryToken, Library.Base.Document.KindEnum? documentKind)
		{
			// The session is started on the calling thread, before the worker is created.
			TxManager.Instance.StartSession();

			// These locals are captured by both lambdas: DoWork writes them on the worker thread
			// and RunWorkerCompleted reads them afterwards.
			MatchBasic[] matches = null;
			long totalCount = 0;
			long? collectionId = null;

			// With no context, or collection id 0, there is no collection filter and local items
			// are included. Any other id filters on that collection, and local items are included
			// only for -1. For example, id 5 gives collectionId 5 and includeLocal false; id -1
			// gives collectionId -1 and includeLocal true.
			bool includeLocal = true;
			if (locationManager != null && locationManager.LocationContext != null && locationManager.LocationContext.CollectionId != 0)
			{
				collectionId = locationManager.LocationContext.CollectionId;
				includeLocal = locationManager.LocationContext.CollectionId == -1;
			}

			var backgroundWorker = new BackgroundWorker();

			backgroundWorker.DoWork += (sender, e) =>
			{
			    // If SearchMatches returns null, reading Length throws inside DoWork and the
			    // completion handler reports it through the error event.
			    matches = TxManager.Instance.SearchMatches(sessionManager, searchContext, startIndex, endIndex, includeLocal,
			                                        collectionId);
			    // A request for the whole list (0, -1) is its own total; a page asks for it again without paging.
			    totalCount = startIndex <= 0 && endIndex < 0 ? matches.Length
			        : TxManager.Instance.SearchMatches(sessionManager, searchContext, 0, -1, includeLocal, collectionId).Length;
			};

			backgroundWorker.RunWorkerCompleted += (sender, e) =>
			{
                // e.Error is set when DoWork threw; in that case neither the list event nor the
                // count event is raised.
                if (e.Error == null)
                {
                    // Ids are normalized before the matches reach the cache, so cached items carry
                    // -1 where the search returned 0.
                    FixIdsForPoolAndCollection(ref matches);

                    List<IPresenterItemMatch> result = null;
                    // A null array still produces an empty list event, followed by the count
                    // event.
                    if (matches != null)
                    {
                        result = new
                            List<IPresenterItemMatch>(m_presenterDataGlobalCache.UpdateOrCreatePresenterItemMatchList(
                                                          matches));
                    }
                    else
                    {
                        result = new List<IPresenterItemMatch>();
                    }

                    // Update and Get matches from cache
                    if (this.PresenterItemMatchListRetrieved != null)
                    {
                        PresenterItemMatchListRetrieved(
                            result, queryToken);
                    }

                    // Acknowledge end of list with total match count
                    if (this.PresenterItemMatchTotalCountRetrieved != null)
                    {
                        PresenterItemMatchTotalCountRetrieved(totalCount, queryToken);
                    }
                }
                else
                {
                    if (this.PresenterItemMatchListDataRetrieverError != null)
                        this.PresenterItemMatchListDataRetrieverError(e.Error);
                }
			};

			backgroundWorker.RunWorkerAsync();

		}

		public event DataAccessorErrorHandler PresenterItemMatchListDataRetrieverError;

		#endregion

		#region RetrieveMostRecentPresenterItemMatch

		public event PresenterItemMatchRetrievedHandler PresenterItemMatchRetrieved;

		/// <summary>
		/// Sorted by add date, asking for range 0 to 0 with local items included and no collection
		/// filter; the first match returned is the one published.
		/// </summary>
		public void RetrieveMostRecentPresenterItemMatch(ISessionManager sessionManager, Renmevik.Model.Presenter.ILocationManager locationManager, QueryToken queryToken)
		{
			TxManager.Instance.StartSession();
            MatchBasic[] matches = null;

            var searchContext = new Library.Base.SearchContext(
                    new SortingContextFactory().CreateSortingContext(
                        SortingContext.SortOrderEnum.ByAddDateTime));

            var backgroundWorker = new BackgroundWorker();

            backgroundWorker.DoWork += (sender, e) =>
            {
                matches = TxManager.Instance.SearchMatches(sessionManager, searchContext, 0, 0, true,
                                                    null);
            };

            backgroundWorker.RunWorkerCompleted += (sender, e) =>
            {
                if (e.Error == null)
                {
                    FixIdsForPoolAndCollection(ref matches);

                    PIMatch result = null;
                    // When nothing is found the event is still raised, with a null match.
                    if ((matches != null) && (matches.Count() > 0))
                    {
                        // The "as" cast gives null if the cache returns an item that is not a
                        // PIMatch.
                        result = m_presenterDataGlobalCache.UpdateOrCreatePresenterItem(matches[0]) as PIMatch;
                    }

                    // Return result
                    if (this.PresenterItemMatchRetrieved != null)
                    {
                        PresenterItemMatchRetrieved(result, queryToken);
                    }
                }
                else
                {
                    if (this.PresenterItemMatchListDataRetrieverError != null)
                        this.PresenterItemMatchListDataRetrieverError(e.Error);
                }
            };

            backgroundWorker.RunWorkerAsync();

		}

		#endregion RetrieveMostRecentPresenterItemMatch

        // Hack: Change any Id 0 by -1
        static void FixIdsForPoolAndCollection(ref MatchBasic[] matches)
        {
            // A null or empty array is left untouched. Entries are changed in place, so the
            // reference itself is never reassigned; for example CollectionId 0 and ContentPoolId 7
            // become -1 and 7.
            if ((matches != null) && (matches.Count() > 0))
            {
                foreach (var match in matches)
                {
                    if (match.CollectionId == 0)
                    {
                        match.CollectionId = -1;
                    }

                    if (match.ContentPoolId == 0)
                    {
                        match.ContentPoolId = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Shared presenter cache, set once in the constructor and used by every completion
        /// handler.
        /// </summary>
        private ICommonPresenterDataGlobalCache m_presenterDataGlobalCache;
    }
}
