/*
 * Answers every segment request at once and synchronously with empty results. The list event gets
 * null, the total count is 0 and the keyword event gets null. The combined count-and-list call
 * instead raises its error event with a NotSupportedException. The constructor's cache is not
 * kept, and SegmentsKeywordListRetrieverError is not raised anywhere here.
 */
using System;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;

namespace Renmevik.Model.LocalPresenter
{
    class SegmentListDataRetriever : IPresenterItemSegmentListDataRetriever
	{

		internal SegmentListDataRetriever(ICommonPresenterDataGlobalCache presenterDataGlobalCache)
		{

		}

		#region RetrievePresenterItemSegmentList



		public void RetrievePresenterItemSegmentList(Renmevik.Model.Session.ISessionManager sessionManager, Renmevik.Model.Presenter.ILocationManager locationManager, Renmevik.Library.Base.SearchContext searchContext, Int64 startIndex, Int64 endIndex, QueryToken queryToken)
		{
		    // The list argument is null rather than an empty list, so handlers must check for
		    // null.
		    this.PresenterItemSegmentListRetrieved?.Invoke(null, queryToken);
		}

		public event PresenterItemSegmentListRetrievedHandler PresenterItemSegmentListRetrieved;

		#endregion RetrievePresenterItemSegmentList

		#region RetrievePresenterItemSegmentTotalCount



		public void RetrievePresenterItemSegmentTotalCount(Renmevik.Model.Session.ISessionManager sessionManager, Renmevik.Model.Presenter.ILocationManager locationManager, Renmevik.Library.Base.SearchContext searchContext, QueryToken queryToken)
		{
		    // Reports a total of 0 whatever the search context holds.
		    this.PresenterItemSegmentTotalCountRetrieved?.Invoke(0, queryToken);
		}

		public event PresenterItemSegmentTotalCountRetrievedHandler PresenterItemSegmentTotalCountRetrieved;

		#endregion RetrievePresenterItemSegmentTotalCount

		#region RetrievePresenterItemSegmentTotalCountAndList



		public void RetrievePresenterItemSegmentTotalCountAndList(Renmevik.Model.Session.ISessionManager sessionManager, Renmevik.Model.Presenter.ILocationManager locationManager, Renmevik.Library.Base.SearchContext searchContext, Int64 startIndex, Int64 endIndex, QueryToken queryToken)
		{
		    // This is the only call here that reports an error; a caller using it receives neither
		    // a list event nor a count event.
		    this.PresenterItemSegmentListDataRetrieverError?.Invoke(new NotSupportedException("Segment lists are not supported by the local library"));
		}

        public event DataAccessorErrorHandler PresenterItemSegmentListDataRetrieverError;

		#endregion RetrievePresenterItemSegmentTotalCountAndList

		#region RetrieveSegmentsKeywordList

		public void RetrieveSegmentsKeywordList(Renmevik.Model.Session.ISessionManager sessionManager, Int64[] segmentIdList)
		{
		    // The sender is this retriever and the keyword list is null, whatever segmentIdList
		    // holds.
		    this.SegmentsKeywordListRetrieved?.Invoke(this, null);
		}

		public event SegmentsKeywordListRetrievedHandler SegmentsKeywordListRetrieved;

        /// <summary>
        /// Event fire when an error occurs during the retrieval 
        /// of the list of segments
        /// </summary>
        public event SegmentsKeywordListRetrieverErrorHandler SegmentsKeywordListRetrieverError;

        #endregion RetrieveSegmentsKeywordList
    }
}
