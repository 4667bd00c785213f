/*
 * Deletes the local match of one document as a synchronization job that has no remote side. The
 * constructor loads the match from the global presenter cache at once, but a load failure is only
 * stored; DoWorkInternal raises it when the job runs. DoWorkInternal refuses a match that is
 * already locked, takes the lock itself and deletes the match. The lock stays held until Clear
 * calls ReleaseMatch.
 */
using System;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Common;
using Renmevik.Library.Synchronization;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.LocalPresenter;

namespace Renmevik.Library.Synchronization.LocalDocumentToDelete
{
	public class LocalDocumentToDeleteSyncJob : PublishingJobImp, ISynchronizationJob
	{
        private Model.Presenter.IPresenterContext m_localPresenterContext;

		DCPReference m_localReference;

		private PIMatch m_match=null;
		/// <summary>
		/// True only after this job has taken the lock itself, so ReleaseMatch never releases a
		/// lock that some other holder acquired.
		/// </summary>
		private bool m_ismyLock=false;
		/// <summary>
		/// Keeps the cause of a failed load in the constructor so that DoWorkInternal can attach it
		/// as the inner exception of the error it throws.
		/// </summary>
		private Exception m_loadException=null;


        public LocalDocumentToDeleteSyncJob(DCPReference localReference, Model.Presenter.IPresenterContext localPresenterContext)
		{
			m_localReference = localReference;
            m_localPresenterContext = localPresenterContext;

			LoadMatch();

			State = BackgroundWorkerState.Pending;
		}

		#region ISynchronizationJob Members

		public SynchronizationJobType JobType
		{
			get{return SynchronizationJobType.LocalDocumentToDelete;}
		}

		public virtual long LocalId
		{
			get{return this.m_localReference.MatchId;}
		}

		
		public virtual long RemoteId
		{
			// No remote document takes part in a deletion, so the remote id is fixed at -1 and the
			// remote reference is a default instance.
			get{return -1;}
		}

		public virtual DCPReference LocalReference
		{
			get{return this.m_localReference;}
		}

		public virtual DCPReference RemoteReference
		{
			get{return new DCPReference();}
		}

		#endregion

					#region PublishingJobImp Members

		protected override void DoWorkInternal()
		{
			if (m_match == null)
				throw new Exception("LocalDocumentToDeleteSyncJob: unable to load match", m_loadException);

			this.LogInfo(string.Format("Executing LocalDocumentToDeleteSyncJob -  Document  localId: {0}, remoteId: {1}", this.m_match.Id, this.m_match.RemoteDBId));

			if (m_match.IsLocked)
				throw new SynchronizationException(SynchronizationExceptionCode.LocalDocumentIsLocked);

			m_match.AquireLock();
			m_ismyLock = true;
            m_match.DeleteMatch();
		}

		public override void Clear(bool nuke)
		{
			ReleaseMatch();

			base.Clear(nuke);
		}
		#endregion

			#region Nested PI Match Retrieval Code

		///<summary>
		///Loads the local PIMatch.
		///</summary>
		private  bool LoadMatch()
		{
			try
			{
				LogHelper.LogInfo(Logger, "LocalDocumentToDeleteSyncJob: loading match");

				if (m_match == null)
				{
					//Use Find because we want to retrieve a match that supposedly exists. Create if not found
					PIMatch localPiMatch = m_localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.
						FindOrCreatePresenterItem(m_localReference) as PIMatch;
					m_match =   localPiMatch;
				}
			}
			catch (Exception ex)
			{
				Exception newEx = new Exception("LocalDocumentToDeleteSyncJob: unable to load match", ex);
				LogHelper.LogException(Logger, newEx);
				m_loadException = ex;
			}

			// Returns true even after a failure; a failed load shows only as m_match staying null,
			// with the cause kept in m_loadException.
			return true;
		}
		
		
		private void ReleaseMatch()
		{	
			if (m_match == null)
				return;

			if (m_ismyLock)
				m_match.ReleaseLock();

			//Reset job status so it doesn't get saved in match
			m_match.JobStatus = null;
			// Setting m_match to null makes a later Clear return early instead of releasing the
			// lock a second time.
			m_match = null;
		}

		#endregion
	}
}
