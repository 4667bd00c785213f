/*
 * Reconciles the local library with the remote server by fetching two remote snapshots
 * (collections with type 1, documents with type 0) through event-based web service calls wrapped
 * in TaskCompletionSource objects. It then computes the local discrepancies for each snapshot and
 * submits ownership, collection and document jobs to the job scheduler inside a session bracketed
 * by StartReconciliationSubmission and EndReconciliationSubmission. The run waits for the
 * scheduler's completion or cancel event, and only an error-free completion marks the
 * synchronization timestamps. IsReconciliating keeps runs from overlapping, and the lock-guarded
 * ShouldCancel flag carries a cancel request into the submission step. SetAvailableOffLine submits
 * a single media download or delete job and waits on its own session id.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Library.Synchronization;
using Renmevik.LibraryCore;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using Renmevik.Component.ReporterLib;
using Renmevik.Common.Statistics;

namespace Renmevik.Library.Synchronization
{
    class SynchronizationManager : BindableObject, ISynchronizationManager, INotifyPropertyChanged
    {
        /// <summary>
        /// The context and scheduler arguments pass through Guard.ArgumentNull, but the logger is
        /// stored unchecked. LastSynchronization starts at DateTime.MinValue until a run gets past
        /// both diffs.
        /// </summary>
        public SynchronizationManager(IPresenterContext localPresenterContext, ISessionContext remoteSessionContext, IComponentLogger logger, ISynchronizationJobScheduler synchronizationJobScheduler)
        {
            m_localPresenterContext = Guard.ArgumentNull("Local presenter context", localPresenterContext);
            m_remoteSessionContext = Guard.ArgumentNull("Remote session context", remoteSessionContext);
            m_logger = logger;
            m_synchronizationJobScheduler = Guard.ArgumentNull("Synchronization job scheduler", synchronizationJobScheduler);
            LastSynchronization = DateTime.MinValue;
        }

        #region Properties

        /// <summary>
        /// True from the start of InternalReconciliateAsync until it reports a result or an
        /// exception. The setter only notifies on a real change, so setting the same value twice
        /// raises one PropertyChanged.
        /// </summary>
        public bool IsReconciliating
        {
            get { return m_isReconciliating; }

            private set
            {
                if (value == m_isReconciliating) return;

                m_isReconciliating = value;
                RaisePropertyChanged("IsReconciliating");
            }
        }

        /// <summary>
        /// Only sets a flag. SubmitReconciliationJobsAsync reads it once, after all jobs are
        /// queued, so snapshot fetches and diffs still run to the end. The next
        /// InternalReconciliateAsync that actually starts resets it to false.
        /// </summary>
        public void CancelReconciliation()
        {
            ShouldCancel = true;
        }

        /// <summary>
        /// Set to local DateTime.Now once both diffs finish and before jobs are submitted, so it
        /// also moves on runs that end cancelled or with errors.
        /// </summary>
        public DateTime LastSynchronization { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// A second pass runs only when the first returns true, meaning its jobs completed without
        /// errors. A false result from being already busy, a cancel, errors or an exception ends
        /// the call after one pass.
        /// </summary>
        public async void Reconciliate()
        {
            if (await InternalReconciliateAsync())
            {
                await InternalReconciliateAsync();
            }
        }

        #endregion

        #region Events
        public event ReconciliationCompletedHandler ReconciliationCompleted;
        public event ReconciliationFailedHandler ReconciliationFailed;
        #endregion

        #region Private Fields
        /// <summary>
        /// Guards only m_shouldCancel.
        /// </summary>
        readonly object mutex = new object();
        IPresenterContext m_localPresenterContext;
        ISessionContext m_remoteSessionContext;
        IComponentLogger m_logger;
        ISynchronizationJobScheduler m_synchronizationJobScheduler;
        bool m_isReconciliating;
        bool m_shouldCancel;

        #endregion

        /// <summary>
        /// Returns true only when the scheduler reports this session completed without errors. It
        /// returns false when a run is already in progress, on cancel or job errors, and when any
        /// step throws.
        /// </summary>
        public async Task<bool> InternalReconciliateAsync()
        {
            LogHelper.LogInfo(m_logger, string.Format("SynchronizationManager: Reconciliate for channel {0}", TxManager.Instance.PersonalChannelId), 0);
            if (IsReconciliating) return false;
            ShouldCancel = false;

            IsReconciliating = true;
            TxManager.Instance.StartSession();
            try
            {
                // The snapshots are fetched one after the other, and each remote timestamp is
                // stored on the library session at once, before any diff, even if a later step
                // fails.
                SynchSnapshot collectionSnapshot = await GetCollectionSnapshotAsync();
                m_localPresenterContext.LibrarySession.CollectionSnapshotTimestamp = collectionSnapshot.SynchUTCTSRemote;

                SynchSnapshot documentSnapshot = await GetDocumentSnapshotAsync();
                m_localPresenterContext.LibrarySession.DocumentSnapshotTimestamp = documentSnapshot.SynchUTCTSRemote;

                var collectionDiscrepancies = await EvalDiffAsync(collectionSnapshot);
                var documentDiscrepancies = await EvalDiffAsync(documentSnapshot);

                LastSynchronization = DateTime.Now;

                // The task result is true only when the scheduler's completion event reports no
                // errors for this session id. It is false on a scheduler cancel.
                var submitJobsTask = SubmitReconciliationJobsAsync(collectionDiscrepancies, documentDiscrepancies, documentSnapshot);
                await submitJobsTask;

                if (submitJobsTask.Result)             // No error
                {
                    // If no error, then synchronization timestamp can be updated
                    LogHelper.LogInfo(m_logger, 
                        string.Format("SynchronizationManager: Marking document synchronization TC: {0}", 
                                    documentSnapshot.SynchUTCTSRemote), 
                        0);
                    // The document snapshot is marked before the collection snapshot, both under
                    // the same AccountId, and only on this error-free branch.
                    m_localPresenterContext.LibrarySession.MarkSynchronizationTimestamp(
                        TxManager.Instance.AccountId, documentSnapshot);

                    LogHelper.LogInfo(m_logger,
                        string.Format("SynchronizationManager: Marking collection synchronization TC: {0}",
                                    collectionSnapshot.SynchUTCTSRemote),
                        0);
                    m_localPresenterContext.LibrarySession.MarkSynchronizationTimestamp(
                        TxManager.Instance.AccountId, collectionSnapshot);
                    StatisticsTrackingEventCategory.SiteSync.ToString();
                    StatisticsTrackingEventAction.LoadedSuccesfully.ToString();
                    StatisticsTrackingEventLabel.LoadedSuccessfully.ToString();
                }
                else    // Cancel or errors: synchronization timestamp is not updated
                {
                    LogHelper.LogWarning(m_logger,
                        string.Format("SynchronizationManager: NOT Marking document synchronization TC {0} because of cancel or errors",
                                    documentSnapshot.SynchUTCTSRemote),
                        0);
                    StatisticsTrackingEventCategory.SiteSync.ToString();
                    StatisticsTrackingEventAction.LoadedSuccesfully.ToString();
                    StatisticsTrackingEventLabel.NotLoadedSuccessfully.ToString();
                }

                // Cleared before the event is raised, so a ReconciliationCompleted handler can
                // start a new run.
                IsReconciliating = false;
                // The document snapshot's remote time, converted with ToLocalTime, is what
                // handlers receive. Here wasCancelled is true for job errors as well as for a
                // cancel.
                DateTime lastSynchro = documentSnapshot.SynchUTCTSRemote.DateTime.ToLocalTime();
                var wasCancelled = !submitJobsTask.Result;
                // Each event is raised only when it has subscribers. Handlers run on whatever
                // thread resumes this continuation.
                if (ReconciliationCompleted != null)
                {
                    ReconciliationCompleted(wasCancelled, lastSynchro);
                }
                return !wasCancelled;
            }
            catch (Exception ex)
            {
                // Reached by a fault or a TaskCanceledException from either snapshot request, a
                // failing diff, or an ArgumentOutOfRangeException thrown while jobs are being
                // submitted. The flag is reset so a later call is not refused, and no timestamp is
                // marked.
                IsReconciliating = false;
                LogHelper.LogException(m_logger, "!!!!!! SynchronizationManager: Exception in Reconciliate !!!!!!", ex);
                if (ReconciliationFailed != null)
                {
                    ReconciliationFailed(ex);
                }
                return false;
            }

            return false;
        }
        /// <summary>
        /// Fire-and-forget wrapper, so the bool result of SetAvailableOffLineAsync is discarded.
        /// </summary>
        public async void SetAvailableOffLine(IPresenterItemMatch matchModified, bool available)
        {
            await SetAvailableOffLineAsync(matchModified, available);
        }

        #region Private Methods

        /// <summary>
        /// Lock-guarded because CancelReconciliation may run on a different thread from the
        /// reconciliation that reads the flag.
        /// </summary>
        bool ShouldCancel
        {
            get
            {
                lock(mutex)
                {
                    return m_shouldCancel;
                }
            }

            set
            {
                lock(mutex)
                {
                    m_shouldCancel = value;
                }
            }
        }

        /// <summary>
        /// A new client is created per call, so the Completed handler belongs to this request
        /// alone. The handler is attached before the request starts so a fast completion is not
        /// missed. Error is checked before Cancelled, and each outcome maps to a faulted, canceled
        /// or completed task.
        /// </summary>
        private Task<SynchSnapshot> GetCollectionSnapshotAsync()
        {
            LogHelper.LogInfo(m_logger, "SynchronizationManager: Task GetCollectionSnapshotAsync", 0);
            WebServiceClient client = WebServiceClient.Create();
            long channelId = TxManager.Instance.PersonalChannelId;
            int type = 1;
            string token = m_remoteSessionContext.SessionManager.SecurityToken;

            var tcs = new TaskCompletionSource<SynchSnapshot>();

            client.GetLibraryItemSynchInfoCompleted += (sender, e) =>
                {
                    if (e.Error != null)
                    {
                        LogHelper.LogException(m_logger, "Exception in GetCollectionSnapshotAsync", e.Error);
                        tcs.TrySetException(e.Error);
                    }
                    else if (e.Cancelled)
                    {
                        LogHelper.LogInfo(m_logger, "SynchronizationManager: GetCollectionSnapshotAsync cancelled", 0);
                        tcs.TrySetCanceled();
                    }
                    else
                    {
                        LogHelper.LogInfo(m_logger, "SynchronizationManager: GetCollectionSnapshotAsync succeeded", 0);
                        tcs.TrySetResult(e.Result);
                    }
                };

            // The request starts here, and the still-pending task is returned at once.
            client.GetLibraryItemSynchInfoAsync(channelId, type, token);
            return tcs.Task;
        }

        /// <summary>
        /// Same pattern as GetCollectionSnapshotAsync, except that type 0 selects the document
        /// snapshot.
        /// </summary>
        private Task<SynchSnapshot> GetDocumentSnapshotAsync()
        {
            LogHelper.LogInfo(m_logger, "SynchronizationManager: Task GetDocumentSnapshotAsync", 0);
            WebServiceClient client = WebServiceClient.Create();
            long channelId = TxManager.Instance.PersonalChannelId;
            int type = 0;
            string token = m_remoteSessionContext.SessionManager.SecurityToken;

            var tcs = new TaskCompletionSource<SynchSnapshot>();

            client.GetLibraryItemSynchInfoCompleted += (sender, e) =>
            {
                if (e.Error != null)
                {
                    LogHelper.LogException(m_logger, "Exception in GetDocumentSnapshotAsync", e.Error);
                    tcs.TrySetException(e.Error);
                }
                else if (e.Cancelled)
                {
                    LogHelper.LogInfo(m_logger, "SynchronizationManager: GetDocumentSnapshotAsync cancelled", 0);
                    tcs.TrySetCanceled();
                }
                else
                {
                    LogHelper.LogInfo(m_logger, "SynchronizationManager: GetDocumentSnapshotAsync succeeded", 0);
                    tcs.TrySetResult(e.Result);
                }
            };

            client.GetLibraryItemSynchInfoAsync(channelId, type, token);
            return tcs.Task;
        }

        /// <summary>
        /// Wraps the synchronous EvalLocalFullSynchStatus in a task started with
        /// Task.Factory.StartNew so the caller awaits it. The list it returns holds the items whose
        /// local and remote states differ for the given snapshot.
        /// </summary>
        private Task<System.Collections.Generic.List<ItemLocalSynchInfo>> EvalDiffAsync(SynchSnapshot snapShot)
        {
            LogHelper.LogInfo(m_logger, "SynchronizationManager: Task EvalDiffAsync ", 0);
            return Task<System.Collections.Generic.List<ItemLocalSynchInfo>>.Factory.StartNew(() => m_localPresenterContext.LibrarySession.EvalLocalFullSynchStatus(TxManager.Instance.AccountId, snapShot));
        }

        /// <summary>
        /// A fresh Guid identifies this submission session. Both handlers are declared as null
        /// first so that each lambda can unsubscribe itself and the other one.
        /// </summary>
        private Task<bool> SubmitReconciliationJobsAsync(System.Collections.Generic.List<ItemLocalSynchInfo> collectionDiscrepancies, 
                                                   System.Collections.Generic.List<ItemLocalSynchInfo> documentDiscrepancies,
                                                   SynchSnapshot remoteSnapshot)
        {
            LogHelper.LogInfo(m_logger, "SynchronizationManager: Task SubmitReconciliationJobsAsync", 0);
            var tcs = new TaskCompletionSource<bool>();
            Guid currentSessionId = Guid.NewGuid();
            Action<Guid, bool> onCompleted = null;
            Action onCancelled = null;
            onCompleted = (completedSessionId, withErrors) =>
                {
                    // The completion event may report other sessions, such as a
                    // SetAvailableOffLine job, so only this session's id ends the wait. The result
                    // is the inverse of withErrors.
                    if (completedSessionId == currentSessionId)
                    {
                        LogHelper.LogInfo(m_logger, "SynchronizationManager: Reconciliation session completed", 0);
                        m_synchronizationJobScheduler.SynchronizationSessionCompleted -= onCompleted.Invoke;
                        // onCancelled is already assigned when this runs, because the assignment
                        // happens before StartReconciliationSubmission is called.
                        m_synchronizationJobScheduler.SynchronizationCancelled -= onCancelled.Invoke;
                        tcs.TrySetResult(!withErrors);
                    }
                };
            // Subscribing with onCompleted.Invoke creates a new delegate, and the later -= with
            // onCompleted.Invoke removes it because both wrap the same target instance and method,
            // so they compare equal.
            m_synchronizationJobScheduler.SynchronizationSessionCompleted += onCompleted.Invoke;

            // The cancel event carries no session id, so any scheduler cancel ends this wait with
            // false. TrySetResult ignores whichever signal arrives second.
            onCancelled = () =>
            {
                LogHelper.LogInfo(m_logger, "SynchronizationManager: Synchronization cancelled and reset", 0);
                m_synchronizationJobScheduler.SynchronizationSessionCompleted -= onCompleted.Invoke;
                m_synchronizationJobScheduler.SynchronizationCancelled -= onCancelled.Invoke;
                tcs.TrySetResult(false);
            };
            m_synchronizationJobScheduler.SynchronizationCancelled += onCancelled.Invoke;

            // Order within the session: the ownership job first, then the collection jobs, then
            // the document jobs, an optional scheduler cancel, and finally
            // EndReconciliationSubmission. A CancelReconciliation call made after the check below
            // has no effect on this run.
            m_synchronizationJobScheduler.StartReconciliationSubmission(currentSessionId);
            SubmitOwnershipReconciliationJob(remoteSnapshot);
            SubmitCollectionReconciliationJobs(collectionDiscrepancies);
            SubmitDocumentReconciliationJobs(documentDiscrepancies);
            if (ShouldCancel)
            {
                m_synchronizationJobScheduler.Cancel();
            }
            m_synchronizationJobScheduler.EndReconciliationSubmission(currentSessionId);

            return tcs.Task;
        }

        // The synchronization session willl be completed ~~asynchronously: when all prepared synchronization tasks insert their synchronization operations into
        // the transfer transaction, and when the transfer transaction ends.
        private void SubmitDocumentReconciliationJobs(System.Collections.Generic.List<ItemLocalSynchInfo> discrepancies)
        {
            foreach (var discrepancy in discrepancies)
            {
                // The remote collection id comes from the first collection link, or is -1 when
                // there are no links. For example, LocalDBId 0, RemoteDBId 57 and no links give a
                // local reference of (-1,-1,-1) and a remote reference of (-1,-1,57).
                long collectionRemoteId = (discrepancy.CollectionLinks != null && discrepancy.CollectionLinks.Count > 0) ? discrepancy.CollectionLinks[0].RemoteCollectionId : -1;
                // An id of 0 means the item has no local row and is sent as -1. A remote id of 0
                // falls back to PIMatch.DefaultRemoteDBId.
                var localDCPReference = new DCPReference(-1, -1, discrepancy.LocalDBId != 0 ? discrepancy.LocalDBId : -1);
                var remoteDCPReference = new DCPReference(-1, collectionRemoteId, discrepancy.RemoteDBId != 0 ? discrepancy.RemoteDBId : PIMatch.DefaultRemoteDBId);

                m_synchronizationJobScheduler.SubmitDocumentReconciliationJob(SyncStatusToReconciliationType(discrepancy.SynchStatus),
                    localDCPReference, remoteDCPReference);
            }
        }

        // The synchronization session willl be completed ~~asynchronously: when all prepared synchronization tasks insert their synchronization operations into
        // the transfer transaction, and when the transfer transaction ends.
        private void SubmitCollectionReconciliationJobs(System.Collections.Generic.List<ItemLocalSynchInfo> discrepancies)
        {
            foreach (var discrepancy in discrepancies)
            {
                // Collections use the two-argument DCPReference. A local id of 0 becomes -1, and a
                // remote id of 0 becomes PICollection.DefaultRemoteDBId.
                var localDCPReference = new DCPReference(-1, discrepancy.LocalDBId != 0 ? discrepancy.LocalDBId : -1);
                var remoteDCPReference = new DCPReference(-1, discrepancy.RemoteDBId != 0 ? discrepancy.RemoteDBId : PICollection.DefaultRemoteDBId);

                m_synchronizationJobScheduler.SubmitCollectionReconciliationJob(SyncStatusToReconciliationType(discrepancy.SynchStatus),
                    localDCPReference, remoteDCPReference);
            }
        }

        private void SubmitOwnershipReconciliationJob(SynchSnapshot remoteSnapshot)
        {
            m_synchronizationJobScheduler.SubmitOwnershipReconciliationJob(remoteSnapshot);
        }

        /// <summary>
        /// Maps each discrepancy status to a scheduler job type. A conflict where both sides were
        /// edited is logged and treated as LocalToUpdate, so the remote version is applied locally.
        /// Any other value throws, and InternalReconciliateAsync catches that as a failed run.
        /// </summary>
        private ReconciliationType SyncStatusToReconciliationType(ItemLocalSynchInfo.SynchStatusEnum syncStatus)
        {
            switch (syncStatus)
            {
                case ItemLocalSynchInfo.SynchStatusEnum.NotLocal:
                    return ReconciliationType.LocalToCreate;
                case ItemLocalSynchInfo.SynchStatusEnum.NotRemote:
                    return ReconciliationType.RemoteToCreate;
                case ItemLocalSynchInfo.SynchStatusEnum.LocalMustBeDeleted:
                    return ReconciliationType.LocalToDelete;
                case ItemLocalSynchInfo.SynchStatusEnum.LocalMustBeUpdated:
                    return ReconciliationType.LocalToUpdate;
                case ItemLocalSynchInfo.SynchStatusEnum.RemoteMustBeDeleted:
                    return ReconciliationType.RemoteToDelete;
                case ItemLocalSynchInfo.SynchStatusEnum.RemoteMustBeUpdated:
                    return ReconciliationType.RemoteToUpdate;
                case ItemLocalSynchInfo.SynchStatusEnum.LocalAndRemoteBothEdited:
                    LogHelper.LogWarning(m_logger, "SynchronizationManager: LocalAndRemoteBothEdited transformed in LocalMustBeUpdated", 0);
                    return ReconciliationType.LocalToUpdate;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Unsupported SynchStatusEnum value: {0}", syncStatus));
            }
        }

        /// <summary>
        /// Follows the same session-id pattern as reconciliation but listens only for the
        /// completion event. The task result is true when the job finished without errors.
        /// </summary>
        private Task<bool> SetAvailableOffLineAsync(IPresenterItemMatch matchModified, bool available)
        {
            var tcs = new TaskCompletionSource<bool>();
            Guid setAvailableOffLineSessionId = Guid.NewGuid();
            Action<Guid, bool> onCompleted = null;
            onCompleted = (completedSessionId, withErrors) =>
            {
                if (completedSessionId == setAvailableOffLineSessionId)
                {
                    LogHelper.LogInfo(m_logger, "SynchronizationManager: Synchronization scheduler SetAvailableOffLine completed", 0);
                    m_synchronizationJobScheduler.SynchronizationSessionCompleted -= onCompleted.Invoke;
                    tcs.TrySetResult(!withErrors);
                }
            };
            m_synchronizationJobScheduler.SynchronizationSessionCompleted += onCompleted.Invoke;
            // true requests the media download and false requests its deletion. The target
            // reference is (-1,-1,-1).
            SynchronizationJobType synchronizationJobType = available ?
                SynchronizationJobType.MediaToDownload :
                SynchronizationJobType.MediaToDelete;
            m_synchronizationJobScheduler.SubmitLocalActionJob(synchronizationJobType, setAvailableOffLineSessionId, matchModified.ContentReference, new DCPReference(-1, -1, -1));
            //statistics
            StatisticsTrackingEventCategory.Document.ToString();
            if (available == false)
            {
                StatisticsTrackingEventAction.OffLineFromCollection.ToString();
            }
            else
            {
                StatisticsTrackingEventAction.OnLineFromCollection.ToString();
            }
            // Kilobytes rounded down, using float division. For example, 2560 bytes gives 2.5,
            // which floors to 2.
            double DocumentSize = System.Math.Floor(matchModified.OverallMediaSizeInBytes / 1024f);
            return tcs.Task;
        }
        #endregion
    }
}
