/*
 * Searches tagging templates in the local library on a BackgroundWorker and publishes them through
 * the shared presenter cache. One method does all the work. It starts a session, runs the paged
 * search and, for a page, an unpaged search to get the total. On completion it sets every
 * template's ContentPoolId to -1, merges the templates into the cache and raises the list event
 * followed by the count event. If the worker throws, only
 * PresenterItemTaggingTemplateListDataRetrieverError is raised. The channel id and session manager
 * are not used by the search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Renmevik.Common;
using BackgroundWorker = System.ComponentModel.BackgroundWorker;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;

namespace Renmevik.Model.LocalPresenter
{
    class TaggingTemplateListDataRetriever : IPresenterItemTaggingTemplateListDataRetriever
	{

		internal TaggingTemplateListDataRetriever(ICommonPresenterDataGlobalCache presenterDataGlobalCache)
		{
			// Guard rejects a null cache; every result is merged into it.
			m_presenterDataGlobalCache = Guard.ArgumentNull("presenterDataGlobalCache", presenterDataGlobalCache);
		}

		#region RetrievePresenterTaggingTemplateListData

		public event PresenterItemTaggingTemplateTotalCountRetrievedHandler PresenterItemTaggingTemplateTotalCountRetrieved;

		public event PresenterItemTaggingTemplateListRetrievedHandler PresenterItemTaggingTemplateListRetrieved;

		public void RetrievePresenterItemTaggingTemplateTotalCountAndList(Renmevik.Model.Session.ISessionManager sessionManager, long channelId, Renmevik.Library.Base.SearchContext searchContext, Int32 startIndex, Int32 endIndex, Renmevik.Library.Base.TaggingTemplateKindEnum taggingTemplateKind, QueryToken queryToken)
		{
		    // The session is started on the calling thread before the worker is created.
		    TxManager.Instance.StartSession();

		    // Captured by both lambdas: DoWork fills them on the worker thread and
		    // RunWorkerCompleted reads them afterwards.
		    TaggingTemplateBasic[] templates = null;
		    long totalCount = 0;

            // operate the query
            var backgroundWorker = new BackgroundWorker();

            backgroundWorker.DoWork += (sender, e) =>
			{
			    // A null result from SearchTaggingTemplates makes the Length read throw inside
			    // DoWork, which then arrives as e.Error.
			    templates = TxManager.Instance.SearchTaggingTemplates(searchContext, startIndex, endIndex,
			                                                   taggingTemplateKind);
			    // A request for the whole list (0, -1) is its own total; a page asks for it again without paging.
			    totalCount = startIndex <= 0 && endIndex < 0 ? templates.Length
			        : TxManager.Instance.SearchTaggingTemplates(searchContext, 0, -1, taggingTemplateKind).Length;
			};

			backgroundWorker.RunWorkerCompleted += (sender, e) =>
			{
                if (e.Error == null)
                {
                    List<IPresenterItemTaggingTemplate> result = null;

                    if (templates != null)
                    {
                        // Each returned template is changed in place so the cache sees pool id -1,
                        // whatever the search returned.
                        foreach (var template in templates)
                        {
                            template.ContentPoolId = -1;
                        }

                        result = new List<IPresenterItemTaggingTemplate>(m_presenterDataGlobalCache.UpdateOrCreatePresenterItemTaggingTemplateList(templates));
                    }
                    else
                    {
                        // A null array still produces an empty list event, followed by the count
                        // event.
                        result = new List<IPresenterItemTaggingTemplate>();
                    }

                    // Return result
                    if (this.PresenterItemTaggingTemplateListRetrieved != null)
                    {
                        // The list is raised before the total, so handlers of the count event can
                        // treat it as the end of the results.
                        PresenterItemTaggingTemplateListRetrieved(result, queryToken);
                    }

                    // Acknowledge end of list with total template count
                    if (this.PresenterItemTaggingTemplateTotalCountRetrieved != null)
                    {
                        PresenterItemTaggingTemplateTotalCountRetrieved(totalCount, queryToken);
                    }

                }
                else
                {
                    // On a worker failure neither the list event nor the count event is raised.
                    if (this.PresenterItemTaggingTemplateListDataRetrieverError != null)
                        this.PresenterItemTaggingTemplateListDataRetrieverError(e.Error);
                }
			};

            backgroundWorker.RunWorkerAsync();
		}

        public event DataAccessorErrorHandler PresenterItemTaggingTemplateListDataRetrieverError;

		#endregion RetrievePresenterTaggingTemplateListData

        /// <summary>
        /// Shared presenter cache, set once in the constructor and read in the completion handler.
        /// </summary>
        private ICommonPresenterDataGlobalCache m_presenterDataGlobalCache;
	}
}
