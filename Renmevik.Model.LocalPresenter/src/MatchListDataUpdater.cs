/*
 * Each operation raises its completion event at once and synchronously with fixed values: 0 for
 * counts, null for item lists, false for flags, plus the caller's query token. The edition
 * context, match list, keyword and target arguments are not read, and the cache passed to the
 * constructor is not kept. No method here raises PresenterItemMatchListDataUpdaterError. Each call
 * uses ?.Invoke, so it does nothing when there are no subscribers.
 */
using System;
using System.Collections.Generic;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;

namespace Renmevik.Model.LocalPresenter
{
    class MatchListDataUpdater : IPresenterItemMatchListDataUpdater
	{
		internal MatchListDataUpdater(ICommonPresenterDataGlobalCache presenterDataGlobalCache)
		{
		}

        public void AddKeywordForMatches(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, Keyword newKeyword, QueryToken queryToken)
		{
		    // Reports an updated count of 0 whatever matchList holds.
		    this.PresenterItemMatchListKeywordAdded?.Invoke(0, queryToken);
		}

        public event PresenterItemMatchListKeywordUpdatedHandler PresenterItemMatchListKeywordAdded;

		public void UnassignKeywordForMatches(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, Keyword keywordToDelete, QueryToken queryToken)
		{
		    this.PresenterItemMatchListKeywordUnassigned?.Invoke(0, queryToken);
		}

        public event PresenterItemMatchListKeywordUpdatedHandler PresenterItemMatchListKeywordUnassigned;

		public void DeleteMatchesFromPool(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, QueryToken queryToken)
		{
		    // Both list arguments of the event are null, so handlers must accept null.
		    this.PresenterItemMatchListDeletedFromPool?.Invoke(null, null, queryToken);
		}

        public event PresenterItemMatchListDeletedHandler PresenterItemMatchListDeletedFromPool;

		public void RemoveMatchesFromCollection(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, QueryToken queryToken)
		{
		    this.PresenterItemMatchListRemovedFromCollection?.Invoke(null, null, queryToken);
		}

        public event PresenterItemMatchListRemovedHandler PresenterItemMatchListRemovedFromCollection;

		public void MoveMatchesToCollection(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, Int64 targetCollectionId, Boolean moveDontCopy, QueryToken queryToken)
		{
		    // Reports null and false whatever targetCollectionId and moveDontCopy say.
		    this.PresenterItemMatchListMovedToCollection?.Invoke(null, false, queryToken);
		}

        public event PresenterItemMatchListMovedHandler PresenterItemMatchListMovedToCollection;

        public void PromoteMatchesInCollection(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, Boolean promote, QueryToken queryToken)
        {
            // Reports null and false whatever the promote flag says.
            this.PresenterItemMatchListPromotedInCollection?.Invoke(null, false, queryToken);
        }

        public event PresenterItemMatchListPromotedHandler PresenterItemMatchListPromotedInCollection;

		public event DataAccessorErrorHandler PresenterItemMatchListDataUpdaterError;
    }
}
