/*
 * Gives local sessions a filter-list retriever that fits the interface but does no retrieval and
 * fails any request at once.
 */
using System;
using System.Collections.Generic;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Model.LocalSession
{
    class FilterListDataRetriever : IFilterListDataRetriever
    {
        public void RetrieveFilterList(ISessionManager sessionManager, LocationContext locationContext,
                                       NavigationPath navigationPath, bool documentIsTarget)
        {
            // Arguments are neither checked nor used, so the call fails synchronously with
            // NotSupportedException whatever is passed.
            throw new NotSupportedException("RetrieveFilterList not supported for Local session");
        }

        public event FilterListRetrievedHandler FilterListRetrieved;
        public event DataAccessorErrorHandler FilterListRetrieveError;
    }
}
