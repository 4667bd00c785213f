/*
 * Background job that fetches uploader settings for one channel from a web service and exposes
 * them as UploaderSettings. The job turns Pending only when a channel id is set and the session
 * manager has a non-empty security token; each setter re-checks this and throws while the job is
 * running. The worker opens the client, starts the asynchronous request and blocks until the
 * completion handler acknowledges, then closes the client. The handler either stores the result or
 * sets Error.
 */
using Renmevik.Common;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using Renmevik.Library.Publishing.Resources;
using Renmevik.LibraryCore.WebServices;
using System;
using System.ComponentModel;

namespace Renmevik.Library.Publishing
{
	public class ConversionSettingsRetriever : PublishingJobImp, IConversionSettingsRetriever
	{
		#region Private members

		private ISessionManager m_sessionManager;
		/// <summary>
		/// -1 marks an unset channel, which keeps the job in the Initialized state.
		/// </summary>
		private long m_channelId = -1;
		private WebServiceClient m_cbsService;

		#endregion

		#region Construction

		public ConversionSettingsRetriever()
		{
			State = BackgroundWorkerState.Initialized;
			Name = LibraryPublishingStrings.IDS_JOBNAME_UPLOADSETTINGSRET;
			Description = Name;
		}

		public ConversionSettingsRetriever(long channelId, ISessionManager sessionManager) :
			this()
		{
			m_sessionManager = sessionManager;
			m_channelId = channelId;
			// Runs after this() has set Initialized, so supplying both values at once can move the
			// job straight to Pending.
			TrySwitchToPending();
		}
	
		#endregion

		#region Public interface

		public override double Progress
		{
			get
			{
				if (State == BackgroundWorkerState.Done)
				{
					return 1.0;
				}
				else
				{
					// no intermediate progress needed 
					return 0.0;
				}
			}
		}

		public long ChannelId
		{
			get { return m_channelId; } 
			set
			{
				m_channelId = value;
				TrySwitchToPending();
			}
		}

		public ISessionManager SessionManager
		{
			get { return m_sessionManager; }
			set
			{
				m_sessionManager = value;
				TrySwitchToPending();
			}
		}

		public UploaderSettings UploaderSettings { get; private set; }

		#endregion

		#region Protected Implementation

		/// <summary>
		/// Worker method containing the activity to be done within the background thread
		/// To be overridden by subclasses
		/// </summary>
		protected override void DoWorkInternal()
		{
			OpenService();
			CheckUserRequest();

			// The response flag is reset before the call starts, so an acknowledgement from a
			// quick completion is not cleared afterwards.
			ResetAsyncCallResponse();
			RetrieveConversionSettings();
			WaitAsyncCallResponse(true);

			CheckUserRequest();
			CloseService();
		}

		public override void Clear(bool nuke)
		{
			// Detaches the completion handler even when the worker ended before reaching
			// CloseService.
			base.Clear(nuke);
			// just in case worker thread was aborted, the service was not closed
			CloseService();
		}

		#endregion

		#region Private Implementation

		private void OpenService()
		{
			// The client is created and subscribed only once, so repeated calls do not attach the
			// handler twice.
			if (m_cbsService == null)
			{
				m_cbsService = WebServiceClient.Create();
				m_cbsService.GetUploaderSettingsCompleted += OnUploaderSettingsRetrieved;
			}
		}

		private void CloseService()
		{
			if (m_cbsService != null)
			{
				m_cbsService.GetUploaderSettingsCompleted -= OnUploaderSettingsRetrieved;
				m_cbsService = null;
			}
		}

		private void RetrieveConversionSettings()
		{
			m_cbsService.GetUploaderSettingsAsync(ChannelId, m_sessionManager.SecurityToken);
		}

		private void TrySwitchToPending()
		{
			if (IsAlive)
			{
				// can't define custom settings while job is running!
				throw new InvalidOperationException();
			}
			// Changing the channel or session manager discards the error from an earlier run.
			Error = null;

			if (m_channelId != -1 && m_sessionManager != null && !String.IsNullOrEmpty(m_sessionManager.SecurityToken))
			{ 
				State = BackgroundWorkerState.Pending;
			}
			else
			{
				State = BackgroundWorkerState.Initialized;
			}
		}

		private void OnUploaderSettingsRetrieved(object sender, AsyncCompletedEventArgs<UploaderSettings> e)
		{
			Exception e0 = ErrorHelper.GetWCFClientResultException(e);

			// Each branch ends in AcknowledgeAsyncCallResponse, so the waiting worker resumes
			// whether the call succeeded, the service reported an error, or it returned a null
			// result, which is turned into an Error.
			if (e0 == null && e.Result != null)
			{
				UploaderSettings = e.Result;
			}
			else if (e0 != null)
			{
				Error = e0;
				Renmevik.Component.ReporterLib.LogHelper.LogException(Logger, "ConversionSettingsRetriever job has failed. Service has returned an error", Error);

			}
			else if (e.Result == null)
			{
				Error = new Exception("Service has returned an empty/null result");
				Renmevik.Component.ReporterLib.LogHelper.LogException(Logger, "ConversionSettingsRetriever job has failed", Error);

			}
			AcknowledgeAsyncCallResponse();
		}

		#endregion
	}
}
