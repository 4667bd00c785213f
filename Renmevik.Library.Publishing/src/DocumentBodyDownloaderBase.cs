/*
 * Runs one background job that fetches a document body from the web service, by collection id and
 * match id, and hands the text to a subclass. DoWorkInternal opens the client if needed, resets
 * the async-response latch, starts the request and blocks until the completion handler
 * acknowledges. The handler stores either the body or an Error before acknowledging, and the
 * stored body is then passed to ProcessSerializedDocument. Clear detaches the handler and drops
 * the client.
 */
using System;
using System.ComponentModel;

using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing.Resources;
using Renmevik.Library.Web;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;

namespace Renmevik.Library.Publishing
{
	public abstract class DocumentBodyDownloaderBase : PublishingJobImp
	{
		private ISessionManager m_sessionManager;
		private DCPReference m_srcReference;
		private WebServiceClient m_cbsService;
		private string m_serializedDocumentBody;

		public DocumentBodyDownloaderBase(DCPReference srcReference, ISessionManager sessionManager)
		{
			m_srcReference = srcReference;
			m_sessionManager = sessionManager;
			State = Common.BackgroundWorkerState.Ready;
			Name = LibraryPublishingStrings.IDS_JOBNAME_BODYDOWNLOAD;
			this.Description = Name;
		}
		/// <summary>
		/// Progress is coarse: 0 while the job is still Ready and 1 in any other state, so a
		/// download that is still running already reports 1.
		/// </summary>
		public override double Progress
		{
			get
			{
				if (State == Common.BackgroundWorkerState.Ready)
				{
					return 0;
				}
				else
				{
					return 1;
				}
			}
		}

		public override void Clear(bool nuke)
		{
			base.Clear(nuke);
			CloseService();
		}

		protected override void DoWorkInternal()
		{
			OpenService();

			ResetAsyncCallResponse();
			m_cbsService.GetDocumentFromCollectionAsync(m_srcReference.CollectionId, m_srcReference.MatchId, m_sessionManager.SecurityToken);
			WaitAsyncCallResponse(true);

			ProcessSerializedDocument(m_serializedDocumentBody);
		}
		abstract protected void ProcessSerializedDocument(string serializedDocument);
		public string SourceUrl
		{
			get
			{
				// Setting Path to null drops the path of the server base URL and keeps its scheme,
				// host and port, and the presenter link is built from that root.
				Uri url = new UriBuilder(WebServiceClient.ServerBaseUrl) { Path = null }.Uri;
				WebLinkBuilder webLinkBuilder = new WebLinkBuilder(url.OriginalString);
				return webLinkBuilder.BuildPresenterUrl(m_srcReference);
			}
		}

		private void OnGetDocumentFromCollectionCompleted(object sender, Renmevik.Model.WebSession.AsyncCompletedEventArgs<string> e)
		{
			Exception exception = ErrorHelper.GetWCFClientResultException(e as AsyncCompletedEventArgs);
			// There are three outcomes, and each one ends in AcknowledgeAsyncCallResponse so the
			// waiting worker is released. A non-empty body is stored. A service error becomes
			// Error. An empty or null body with no error becomes a new Error.
			if (exception == null && !string.IsNullOrEmpty(e.Result))
			{
				m_serializedDocumentBody = e.Result;
				AcknowledgeAsyncCallResponse();
			}
			else
			{
				if (exception != null)
				{
					LogHelper.LogException(Logger, "DocumentBodyDownloader job has failed.", exception);
					Error = exception;
					AcknowledgeAsyncCallResponse();
				}
				else
				{
					if (string.IsNullOrEmpty(e.Result))
					{
						Exception downloadException = new Exception("DocumentBodyDownloader job has failed. Returned serialized document is empty or null");
						LogHelper.LogException(Logger, "DocumentBodyUploader job has failed.", downloadException);
						Error = downloadException;
						AcknowledgeAsyncCallResponse();
					}
				}
			}
		}
		/// <summary>
		/// The client is created once and subscribed once; later calls reuse it until CloseService
		/// drops it.
		/// </summary>
		private void OpenService()
		{
			if (m_cbsService == null)
			{
				m_cbsService = WebServiceClient.Create();
				m_cbsService.GetDocumentFromCollectionCompleted += OnGetDocumentFromCollectionCompleted;
			}
		}
		private void CloseService()
		{
			if (m_cbsService != null)
			{
				m_cbsService.GetDocumentFromCollectionCompleted -= OnGetDocumentFromCollectionCompleted;
				m_cbsService = null;
			}
		}
	}
}
