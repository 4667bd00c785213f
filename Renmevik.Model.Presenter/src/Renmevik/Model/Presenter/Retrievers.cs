using System;
using System.Collections.Generic;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Model.Presenter
{
    public delegate void PresenterItemMatchListRetrievedHandler(IEnumerable<IPresenterItemMatch> matchList, QueryToken queryToken);
    public delegate void PresenterItemMatchTotalCountRetrievedHandler(long totalCount, QueryToken queryToken);
    public delegate void PresenterItemMatchRetrievedHandler(IPresenterItemMatch match, QueryToken queryToken);
    public delegate void PresenterItemSegmentListRetrievedHandler(IEnumerable<IPresenterItemSegment> segmentList, QueryToken queryToken);
    public delegate void PresenterItemSegmentTotalCountRetrievedHandler(long totalCount, QueryToken queryToken);
    public delegate void SegmentsKeywordListRetrievedHandler(object sender, IDictionary<long, KeywordList> segmentKeywords);
    public delegate void SegmentsKeywordListRetrieverErrorHandler(object sender, Exception exception);
    public delegate void PresenterItemCollectionListRetrievedHandler(IEnumerable<IPresenterItemCollection> collectionList, QueryToken queryToken);
    public delegate void PresenterItemTaggingTemplateListRetrievedHandler(IEnumerable<IPresenterItemTaggingTemplate> templateList, QueryToken queryToken);
    public delegate void PresenterItemTaggingTemplateTotalCountRetrievedHandler(long totalCount, QueryToken queryToken);
    public delegate void MatchDataRetrieverFinishedHandler(IPresenterItemMatch match, object userState);
    public delegate void MatchDataRetrieverErrorHandler(IPresenterItemMatch match, object userState, Exception exception);
    public delegate void PresenterItemMatchListKeywordUpdatedHandler(long updatedCount, QueryToken queryToken);
    public delegate void PresenterItemMatchListDeletedHandler(IEnumerable<IPresenterItemMatch> deletedList, IEnumerable<IPresenterItemMatch> notDeletedList, QueryToken queryToken);
    public delegate void PresenterItemMatchListRemovedHandler(IEnumerable<IPresenterItemMatch> removedList, IEnumerable<IPresenterItemMatch> notRemovedList, QueryToken queryToken);
    public delegate void PresenterItemMatchListMovedHandler(IEnumerable<IPresenterItemMatch> movedList, bool moveDontCopy, QueryToken queryToken);
    public delegate void PresenterItemMatchListPromotedHandler(IEnumerable<IPresenterItemMatch> promotedList, bool promote, QueryToken queryToken);

    /// <summary>
    /// Creates the objects that list the library's items.
    /// </summary>
    public interface IPresenterItemRetrieverFactory
    {
        IPresenterItemMatchListDataRetriever CreatePresenterItemMatchListDataRetriever();
        IPresenterItemSegmentListDataRetriever CreatePresenterItemSegmentListDataRetriever();
        IPresenterItemCollectionListDataRetriever CreatePresenterItemCollectionListDataRetriever();
        IPresenterItemTaggingTemplateListDataRetriever CreatePresenterItemTaggingTemplateListDataRetriever();
        IPresenterItemMatchListDataRetriever CreateFavoritePresenterItemMatchDataRetriever();
    }

    public interface IDataUpdaterFactory
    {
        IPresenterItemMatchListDataUpdater CreatePresenterItemMatchListDataUpdater();
    }

    /// <summary>
    /// Lists matches (asynchronously: the answer comes with the events).
    /// </summary>
    public interface IPresenterItemMatchListDataRetriever
    {
        void RetrievePresenterItemMatchList(ISessionManager sessionManager, ILocationManager locationManager, SearchContext searchContext, long startIndex, long endIndex, QueryToken queryToken, Document.KindEnum? documentKind);
        void RetrievePresenterItemMatchTotalCount(ISessionManager sessionManager, ILocationManager locationManager, SearchContext searchContext, QueryToken queryToken);
        void RetrievePresenterItemMatchTotalCountAndList(ISessionManager sessionManager, ILocationManager locationManager, SearchContext searchContext, long startIndex, long endIndex, QueryToken queryToken, Document.KindEnum? documentKind);
        void RetrieveMostRecentPresenterItemMatch(ISessionManager sessionManager, ILocationManager locationManager, QueryToken queryToken);
        event PresenterItemMatchListRetrievedHandler PresenterItemMatchListRetrieved;
        event PresenterItemMatchTotalCountRetrievedHandler PresenterItemMatchTotalCountRetrieved;
        event PresenterItemMatchRetrievedHandler PresenterItemMatchRetrieved;
        event DataAccessorErrorHandler PresenterItemMatchListDataRetrieverError;
    }

    public interface IPresenterItemSegmentListDataRetriever
    {
        void RetrievePresenterItemSegmentList(ISessionManager sessionManager, ILocationManager locationManager, SearchContext searchContext, long startIndex, long endIndex, QueryToken queryToken);
        void RetrievePresenterItemSegmentTotalCount(ISessionManager sessionManager, ILocationManager locationManager, SearchContext searchContext, QueryToken queryToken);
        void RetrievePresenterItemSegmentTotalCountAndList(ISessionManager sessionManager, ILocationManager locationManager, SearchContext searchContext, long startIndex, long endIndex, QueryToken queryToken);
        void RetrieveSegmentsKeywordList(ISessionManager sessionManager, long[] segmentIdList);
        event PresenterItemSegmentListRetrievedHandler PresenterItemSegmentListRetrieved;
        event PresenterItemSegmentTotalCountRetrievedHandler PresenterItemSegmentTotalCountRetrieved;
        event DataAccessorErrorHandler PresenterItemSegmentListDataRetrieverError;
        event SegmentsKeywordListRetrievedHandler SegmentsKeywordListRetrieved;
        event SegmentsKeywordListRetrieverErrorHandler SegmentsKeywordListRetrieverError;
    }

    public interface IPresenterItemCollectionListDataRetriever
    {
        void RetrieveManageablePresenterItemCollectionList(ISessionManager sessionManager, ILocationManager locationManager, QueryToken queryToken);
        event PresenterItemCollectionListRetrievedHandler ManageablePresenterItemCollectionListRetrieved;
        event DataAccessorErrorHandler PresenterItemCollectionListDataRetrieverError;
    }

    public interface IPresenterItemTaggingTemplateListDataRetriever
    {
        void RetrievePresenterItemTaggingTemplateTotalCountAndList(ISessionManager sessionManager, long channelId, SearchContext searchContext, int startIndex, int endIndex, TaggingTemplateKindEnum taggingTemplateKind, QueryToken queryToken);
        event PresenterItemTaggingTemplateListRetrievedHandler PresenterItemTaggingTemplateListRetrieved;
        event PresenterItemTaggingTemplateTotalCountRetrievedHandler PresenterItemTaggingTemplateTotalCountRetrieved;
        event DataAccessorErrorHandler PresenterItemTaggingTemplateListDataRetrieverError;
    }

    /// <summary>
    /// Loads one match; Finished or Error tells the end.
    /// </summary>
    public interface IPresenterItemMatchDataRetriever
    {
        void RetrieveData();
        event MatchDataRetrieverFinishedHandler Finished;
        event MatchDataRetrieverErrorHandler Error;
    }

    public interface IPresenterItemMatchListDataUpdater
    {
        void AddKeywordForMatches(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, Keyword newKeyword, QueryToken queryToken);
        void UnassignKeywordForMatches(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, Keyword keywordToDelete, QueryToken queryToken);
        void DeleteMatchesFromPool(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, QueryToken queryToken);
        void RemoveMatchesFromCollection(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, QueryToken queryToken);
        void MoveMatchesToCollection(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, long targetCollectionId, bool moveDontCopy, QueryToken queryToken);
        void PromoteMatchesInCollection(EditionContext editionContext, IEnumerable<IPresenterItemMatch> matchList, bool promote, QueryToken queryToken);
        event PresenterItemMatchListKeywordUpdatedHandler PresenterItemMatchListKeywordAdded;
        event PresenterItemMatchListKeywordUpdatedHandler PresenterItemMatchListKeywordUnassigned;
        event PresenterItemMatchListDeletedHandler PresenterItemMatchListDeletedFromPool;
        event PresenterItemMatchListRemovedHandler PresenterItemMatchListRemovedFromCollection;
        event PresenterItemMatchListMovedHandler PresenterItemMatchListMovedToCollection;
        event PresenterItemMatchListPromotedHandler PresenterItemMatchListPromotedInCollection;
        event DataAccessorErrorHandler PresenterItemMatchListDataUpdaterError;
    }
}
