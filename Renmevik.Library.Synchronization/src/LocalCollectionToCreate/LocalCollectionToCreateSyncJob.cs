/*
 * Creates a local collection from a remote one. DoWorkInternal opens a web service client, fetches
 * the remote collection's full sync data with retries, builds a new PICollection from it and adds
 * it to the local presenter cache, then drops the client, with CheckUserRequest called between
 * steps. The fetch turns the service's event-based async call into a blocking one:
 * ResetAsyncCallResponse, the call, then WaitAsyncCallResponse, with the completion handler
 * acknowledging.
 */
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.WebSession;
using Renmevik.LibraryCore.WebServices;
using System;
using Renmevik.Model.Session;

namespace Renmevik.Library.Synchronization.LocalCollectionToCreate
{
    public class LocalCollectionToCreateSyncJob : PublishingJobImp, ISynchronizationJob
    {
        private DCPReference m_remoteReference = null;
        private IPresenterContext m_localPresenterContext = null;
        private ISessionContext m_remoteSessionContext = null;

        /// <summary>
        /// Set by ProcessSerializedCollection to the collection it just created and added to the
        /// cache.
        /// </summary>
        private PICollection m_collection = null;

        /// <summary>
        /// Shared by OpenService, CloseService and GetRemoteCollectionInfo; null means no client is
        /// held.
        /// </summary>
        private WebServiceClient m_cbsService = null;

        public LocalCollectionToCreateSyncJob(DCPReference remoteReference, 
            IPresenterContext localPresenterContext, ISessionContext remoteSessionContext)
        {
            m_remoteReference = remoteReference;
            m_localPresenterContext = localPresenterContext;
            m_remoteSessionContext = remoteSessionContext;
            State = BackgroundWorkerState.Resumed;
        }

        #region ISynchronizationJob implmentation
        public SynchronizationJobType JobType => SynchronizationJobType.LocalCollectionToCreate;

        // return local collection ILI: -1 in this case
        public virtual long LocalId => -1;
        // return remote collection ILI
        public virtual long RemoteId => m_remoteReference.CollectionId;

        // return a local reference
        public DCPReference LocalReference => new DCPReference();
        // return a remote reference
        public DCPReference RemoteReference => m_remoteReference;
        #endregion

        protected override void DoWorkInternal()
        {
            LogHelper.LogInfo(Logger, $"Executing LocalCollectionToCreateSyncJob - RemoteCollectionId is {m_remoteReference.CollectionId}");
            OpenService();
            CheckUserRequest();
            // Only the fetch is wrapped in the retry helper; a failure while creating the local
            // collection is not retried.
            var remoteCollectionData = RetryOnExceptionType(GetRemoteCollectionInfo, IsNetworkException, IsNetworkException);
            CheckUserRequest();
            ProcessSerializedCollection(remoteCollectionData);
            CheckUserRequest();
            CloseService();
            CheckUserRequest();
        }

        /// <summary>
        /// Also drops any client still held, for example when the job stops before DoWorkInternal
        /// reaches CloseService.
        /// </summary>
        public override void Clear(bool nuke)
        {
            base.Clear(nuke);
            CloseService();
        }

        protected void OpenService()
        {
            // A client is created only when none is held, so repeated calls reuse the same one.
            if (m_cbsService == null)
            {
                m_cbsService = WebServiceClient.Create();
            }
        }

        protected void CloseService()
        {
            // Only the reference is released; no close or dispose call is made on the client.
            if (m_cbsService != null)
            {
                m_cbsService = null;
            }
        }

        protected CollectionFullSynchData GetRemoteCollectionInfo()
        {
            // Both locals are written inside the completion handler and read after
            // WaitAsyncCallResponse returns.
            Exception asyncException = null;
            CollectionFullSynchData[] synchData = null;
            // use a fresh client per attempt so handlers from earlier attempts are not invoked again
            CloseService();
            OpenService();
            m_cbsService.GetCollectionForSynchronizationCompleted +=
                (sender, e) =>
                {
                    // Three outcomes: a result without an error is stored, an error is wrapped
                    // with a message, and no error with no result becomes a new exception;
                    // AcknowledgeAsyncCallResponse runs in each case, so the wait always gets its
                    // response.
                    if ((e.Error == null) && e.Result != null)
                    {
                        synchData = e.Result;
                    }
                    else if (e.Error != null)
                    {
                        asyncException = WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);
                        LogHelper.LogException(Logger, "LocalCollectionToCreate job has failed.", asyncException);
                    }
                    else if (e.Result == null)
                    {
                        var loginException = new Exception("The service has returned a null synchronization data result");
                        LogHelper.LogException(Logger, "LocalCollectionToCreate job has failed.", loginException);
                        asyncException = loginException;
                    }
                    AcknowledgeAsyncCallResponse();
                };

            // Checked after the handler is attached but before the call, so an id of 0 or below
            // fails without sending a request.
            if (m_remoteReference.CollectionId <= 0)
            {
                var gciException = new Exception($"LocalCollectionToCreateSyncJob job: the remote collection ID is invalid ({m_remoteReference.CollectionId})");
                LogError(gciException);
                throw gciException;
            }

            // The service takes an array of ids; one is sent here and only the first returned item
            // is used.
            Int64[] collectionIds = new Int64[1] { m_remoteReference.CollectionId };
            // The reset comes before the call, so it cannot clear an acknowledgement that the
            // handler has already given.
            ResetAsyncCallResponse();
            m_cbsService.GetCollectionForSynchronizationAsync(collectionIds, m_remoteSessionContext.SessionManager.SecurityToken);
            WaitAsyncCallResponse(true);

            // An error captured by the handler is thrown here, on the job's own path, where the
            // retry helper can catch it; an empty array without an error is also treated as a
            // failure.
            if (asyncException != null)
            {
                throw asyncException;
            }
            else if (synchData == null || synchData.Length == 0)
            {
                throw new Exception("LocalCollectionToCreateSyncJob job has failed retrieving remote collection. Returned collection data is empty or null");
            }

            return synchData[0];
        }


        protected void ProcessSerializedCollection(CollectionFullSynchData collectionSynchData)
        {
            try
            {
                // Thrown inside the try, so a null argument reaches the caller wrapped in the same
                // exception as any other failure here.
                if (collectionSynchData == null)
                {
                    throw new InvalidOperationException("LocalCollectionToCreateSyncJob: collection sync. data is null");
                }

                // create a new collection
                var factory = m_localPresenterContext.GlobalCacheManager.PresenterItemFactory as Model.PresenterCommon.ICommonPresenterItemFactory;
                m_collection = factory.CreateCollection(true) as PICollection;
                m_collection.CollectionFullSynchData = collectionSynchData;

                // insert it to the local db session
                m_localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(m_collection, false);
            }
            catch (Exception e)
            {
                // The caught exception is kept as the inner exception.
                throw new Exception("Unable to deserialize remote collection into collection", e);
            }
        }
    }
}
