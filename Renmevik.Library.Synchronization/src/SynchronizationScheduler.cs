/*
 * Coordinates cloud-library synchronization as a process-wide singleton that decides when a
 * reconciliation may run and starts it, or remembers it as pending. Initialize must be called
 * first: it builds the job factory, the job scheduler and the synchronization manager, and
 * subscribes to session, network, application life-cycle and subscription events. Each of those
 * events recomputes CanSynchronize, pauses or resumes the job scheduler through
 * AppAndNetworkStateToTransportState, and calls HandleScheduledActions to run a pending
 * synchronization or cloud-change check once its preconditions hold. Separately, local library
 * edits and an optional timed web-service check set the outdated flags, and a successful
 * reconciliation clears them.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;

namespace Renmevik.Library.Synchronization
{
    /// <summary>
    ///   Implementation of <see cref="Renmevik.Library.Synchronization.ISynchronizationScheduler" /> interface.
    /// </summary>
    public class SynchronizationScheduler : BindableObject, ISynchronizationScheduler, ICloudLibraryAction
    {
#region constructor/destructor

        /// <summary>
        /// Private so that the only instance is the one created by the nested holder class and
        /// exposed through Instance.
        /// </summary>
        private SynchronizationScheduler() {}

#endregion

#region instance

        /// <summary>
        ///   The sole instance of <see cref="Renmevik.Library.Synchronization.ISynchronizationScheduler" />.
        /// </summary>
        public static SynchronizationScheduler Instance
        {
            // The holder class's static field is created the first time this getter is used, not
            // when SynchronizationScheduler itself is loaded.
            get { return Nested.s_instance; }
        }

#endregion

#region ISynchronizationScheduler Members

        /// <summary>
        ///   Initializes instance.
        /// </summary>
        /// <param name="localPresenterContext">
        ///   Instance representing local presented model place holder(s) path(s).
        /// </param>
        /// <param name="remoteSessionContext">
        ///   Instance representing location and user information for session model operations.
        /// </param>
        /// <param name="myRenmevikSubscription">The subscription target of synchronization operations</param>
        /// <param name="applicationLifeCycle">
        ///   <see cref="Renmevik.Common.IApplicationLifeCycle" /> instance to monitor application's life cycle
        /// </param>
        /// <param name="jobExtensionFactory">
        ///   object used to extend jobs created by job factory with additional functionality
        /// </param>
        /// <param name="logger">Component logger</param>
        public void Initialize(IPresenterContext localPresenterContext, ISessionContext remoteSessionContext, ImyRenmevikSubscription myRenmevikSubscription,
                               IApplicationLifeCycle applicationLifeCycle, ISynchronizationJobExtensionFactory jobExtensionFactory, Component.ReporterLib.IComponentLogger logger)
        {
            // The logger is stored without a null check, unlike the two contexts below, which
            // Guard.ArgumentNull validates before anything is built from them.
            m_logger = logger;

            m_localPresenterContext = Guard.ArgumentNull("Local presenter context", localPresenterContext);
            m_remoteSessionContext = Guard.ArgumentNull("Remote session context", remoteSessionContext);
            // Construction order matters: the job scheduler needs the factory, and the manager
            // needs the job scheduler, so each is created before the component that consumes it.
            m_synchronizationJobFactory = new SynchronizationJobFactory(m_localPresenterContext, m_remoteSessionContext, jobExtensionFactory);
            m_synchronizationJobScheduler = new SynchronizationJobScheduler(m_synchronizationJobFactory, logger);
            m_synchronizationManager = new SynchronizationManager(m_localPresenterContext, m_remoteSessionContext, logger, m_synchronizationJobScheduler);

            // Manager events are hooked only after the manager exists; until Initialize runs, the
            // properties that read it return false or report Initialized as missing.
            m_synchronizationManager.PropertyChanged += OnSynchronizationManagerPropertyChanged;
            m_synchronizationManager.ReconciliationCompleted += OnSynchronizationManagerReconciliationCompleted;
            m_synchronizationManager.ReconciliationFailed += OnSynchronizationManagerReconciliationFailed;

            m_remoteSessionContext.SessionManager.LoggedIn += OnSignedIn;
            m_remoteSessionContext.SessionManager.LoggedOut += OnSignedOut;

            m_remoteSessionContext.SessionManager.PropertyChanged += OnSessionManagerStateChanged;

            NetworkInformation.Instance.PropertyChanged += OnNetworkStateChanged;
            m_applicationLifeCycle = applicationLifeCycle;
            m_applicationLifeCycle.PropertyChanged += OnApplicationLifeCycleChanged;

            m_myRenmevikSubscription = myRenmevikSubscription;
            m_myRenmevikSubscription.PropertyChanged += OnmyRenmevikSubscriptionPropertyChanged;

            // m_autoCloudChangeDetection starts false, so this runs only if
            // AutoCloudChangeDetection was switched on before Initialize; in that case the earlier
            // call could not pass CanSynchronize and only set the scheduled flag.
            if (m_autoCloudChangeDetection) ScheduleCloudChangeDetection();

            // Consumers bound to these properties saw null before Initialize, so they are notified
            // now that the objects exist.
            RaisePropertyChanged("SynchronizationJobScheduler");
            RaisePropertyChanged("SynchronizationManager");
            RaisePropertyChanged("myRenmevikSubscription");
        }

        /// <summary>
        /// A failed reconciliation always releases the sleep prevention set in Synchronize; the
        /// sync time and the outdated flags are left as they were.
        /// </summary>
        private void OnSynchronizationManagerReconciliationFailed(Exception exception)
        {
            const int paymentRequiredErrorCode = 31;
            m_applicationLifeCycle.PreventDeviceSleep = false;

            if (exception is FaultException)
            {
                Int32 errNumber = -1;
                // The fault message is read as an integer code; if parsing fails, TryParse writes
                // 0, so no refresh happens for non-numeric messages.
                Int32.TryParse((exception as FaultException).Message, out errNumber);
                // Only the code held in paymentRequiredErrorCode triggers a subscription status
                // refresh; the resulting subscription property changes reach
                // OnmyRenmevikSubscriptionPropertyChanged.
                if (errNumber == paymentRequiredErrorCode)
                {
                    m_myRenmevikSubscription.RefreshSubscriptionStatus();
                }
            }
        }

        public ISynchronizationManager SynchronizationManager
        {
            get { return m_synchronizationManager; }
        }

        public ISynchronizationJobScheduler SynchronizationJobScheduler
        {
            get { return m_synchronizationJobScheduler; }
        }

        public ImyRenmevikSubscription myRenmevikSubscription
        {
            get { return m_myRenmevikSubscription; }
        }

        /// <summary>
        ///   Synchronization is allowed to use cellular data if true, WiFi only if false.
        /// </summary>
        public bool AllowOnCellularData
        {
            get { return m_allowOnCellularData; }
            set
            {
                // return already if state will not be changed
                if (m_allowOnCellularData == value)
                {
                    return;
                }

                m_allowOnCellularData = value;

                // The transport is updated before the notifications, so listeners that react to
                // CanSynchronize see a job scheduler already paused or resumed for the new
                // cellular rule.
                AppAndNetworkStateToTransportState();

                RaisePropertyChanged("AllowOnCellularData");
                RaisePropertyChanged("MissingPrecondition");
                RaisePropertyChanged("CanSynchronize");

                // Turning cellular on can satisfy CanUseNetwork over cellular alone, letting a
                // pending synchronization or cloud check run at once.
                HandleScheduledActions();
            }
        }

        /// <summary>
        ///   Synchronization capability is allowed if true, otherwise false.
        /// </summary>
        public bool Enabled
        {
            get { return m_enabled; }
            set
            {
                // return already if state will not be changed
                if (m_enabled == value)
                {
                    return;
                }

                m_enabled = value;
                // Enabled only gates CanSynchronize; disabling does not cancel a reconciliation
                // that is already running.
                RaisePropertyChanged("Enabled");
                RaisePropertyChanged("CanSynchronize");

                // Re-enabling runs anything that was scheduled while disabled, provided the other
                // preconditions also hold.
                HandleScheduledActions();
            }
        }

        /// <summary>
        ///     Synchronization would be triggered (if requested and possible) after signin, as well as on network and
        /// subscription changes
        /// </summary>
        public bool SynchronizeOnStartup
        {
            get { return m_synchronizeOnStartup; }
            set
            {
                if (value == m_synchronizeOnStartup)
                {
                    return;
                }

                m_synchronizeOnStartup = value;
                // Only raises the change notification; the flag is read when a sign-in or a
                // subscription change occurs.
                RaisePropertyChanged("SynchronizeOnStartup");
            }
        }

        /// <summary>
        ///   A synchronization is already running.
        /// </summary>
        public bool IsSynchronizing
        {
            get
            {
                if (m_synchronizationManager == null) return false;

                // Before Initialize the manager is null, so this reports false rather than
                // throwing.
                return m_synchronizationManager.IsReconciliating;
            }
        }

        /// <summary>
        ///   Indicates whether this instance can synchronize with cloud library service.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can synchronize with cloud library service; otherwise, <c>false</c>.
        /// </value>
        public bool CanSynchronize
        {
            get
            {
                // The null checks below cover use before Initialize; each returns false instead of
                // throwing.
                if (!Enabled)
                {
                    return false;
                }

                if (m_synchronizationManager == null) return false;
                if (m_remoteSessionContext == null) return false;
                if (m_myRenmevikSubscription == null) return false;

                // Every condition must hold: manager idle, user logged in, usable network,
                // subscription connected and valid, and quota not exceeded. MissingPrecondition
                // reports which of these fail.
                return !m_synchronizationManager.IsReconciliating
                       && m_remoteSessionContext.SessionManager.IsUserLoggedIn
                       && CanUseNetwork
                       && m_myRenmevikSubscription.IsConnectedTo
                       && m_myRenmevikSubscription.IsValid
                       && !m_myRenmevikSubscription.IsQuotaExceeded;
            }
        }

        /// <summary>
        ///   Synchronizes with cloud library service.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        ///   When synchronization can not be started at this moment.
        /// </exception>
        public void Synchronize()
        {
            if (!CanSynchronize)
            {
                throw new InvalidOperationException("Can not start synchronization at this moment");
            }

            // Sleep is prevented for the length of the reconciliation; the completed and failed
            // handlers, or the catch below, turn it off again.
            m_applicationLifeCycle.PreventDeviceSleep = true;
            // The pending flag is cleared before the attempt, so a reconciliation that throws is
            // not retried automatically by HandleScheduledActions.
            m_synchronizationScheduled = false;

            // Needed to activates Synchronizing and CanSynchronize
            try
            {
                // The manager raises its IsReconciliating change from here, which reaches
                // OnSynchronizationManagerPropertyChanged and updates IsSynchronizing and
                // CanSynchronize.
                m_synchronizationManager.Reconciliate();
            }
            catch (Exception ex)
            {
                // Exception => unsuccessful synchro => we need to reactivate the sleep prevention
                m_applicationLifeCycle.PreventDeviceSleep = false;
                throw ex;
            }
        }

        /// <summary>
        ///   Synchronizes with cloud library service if allowed and possible, or register it as pending
        /// </summary>
        public void ScheduleSynchronization()
        {
            // synchronizes immediatly if possible, or register it as pending
            if (CanSynchronize)
            {
                // Synchronize re-checks CanSynchronize, so the check above and this call agree
                // unless a precondition changes in between.
                Synchronize();
            }
            else
            {
                // Kept until a precondition change makes HandleScheduledActions start the
                // synchronization; repeated requests collapse into this single flag.
                m_synchronizationScheduled = true;
            }
        }

        /// <summary>
        ///   Indicates if a synchronization is scheduled
        /// </summary>
        public bool IsSynchronizationScheduled
        {
            get { return m_synchronizationScheduled; }
        }

        /// <summary>
        ///   Indicates which precondition(s) prevent(s) synchronization from happening
        /// </summary>
        public Precondition MissingPrecondition
        {
            get
            {
                // Builds a flag set in which each failing check adds one bit. Example: user logged
                // out, no WiFi and cellular disallowed gives UserLoggedIn | WiFiOrDataEnabled.
                Precondition precondition = 0;
                if (m_synchronizationManager == null || m_myRenmevikSubscription == null)
                {
                    // Without a manager or subscription none of the other checks can be made, so
                    // Initialized is returned alone.
                    precondition |= Precondition.Initialized;
                    return precondition;
                }

                if (m_synchronizationManager.IsReconciliating)
                {
                    precondition |= Precondition.Idle;
                }

                if (m_remoteSessionContext == null || !m_remoteSessionContext.SessionManager.IsUserLoggedIn)
                {
                    precondition |= Precondition.UserLoggedIn;
                }

                if (!m_myRenmevikSubscription.IsConnectedTo)
                {
                    precondition |= Precondition.ConnectedToSubscription;
                }

                if (!NetworkInformation.Instance.IsNetworkAvailable)
                {
                    precondition |= Precondition.Network;
                }

                // Mirrors the second test in CanUseNetwork; Network and WiFiOrDataEnabled can both
                // be set when no network is available and cellular is disallowed.
                if (!NetworkInformation.Instance.IsWifiNetworkAvailable && !AllowOnCellularData)
                {
                    precondition |= Precondition.WiFiOrDataEnabled;
                }

                // UserSubscription comes from HasSubscription, a property CanSynchronize itself
                // does not read.
                if (!m_myRenmevikSubscription.HasSubscription)
                {
                    precondition |= Precondition.UserSubscription;
                }

                // An invalid subscription and an exceeded quota share one flag, so callers cannot
                // tell them apart from this value.
                if (!m_myRenmevikSubscription.IsValid || m_myRenmevikSubscription.IsQuotaExceeded)
                {
                    precondition |= Precondition.UserValidSubscription;
                }

                return precondition;
            }
        }

        /// <summary>
        ///   Indicates if a cloud change was detected, or a change has been made locally
        /// </summary>
        public bool IsOutdated
        {
            // m_cloudIsOutdated is set by MarkOutdated after local edits, and m_localIsOutdated is
            // set from the web-service check; either one makes this true.
            get { return m_cloudIsOutdated || m_localIsOutdated; }
        }

        /// <summary>
        ///   Tell scheduler that a change to library is being made localy
        /// </summary>
        public void MarkOutdated()
        {
            // A repeated call while the flag is already set raises no notification, so a series of
            // document edits raises only one event.
            if (m_cloudIsOutdated)
            {
                return;
            }

            // Sets the same flag no matter which kind of library change the ICloudLibraryAction
            // methods reported.
            m_cloudIsOutdated = true;
            RaisePropertyChanged("IsOutdated");
        }

        /// <summary>
        ///   Last time a reconciliation occured successfully
        /// </summary>
        public DateTime LastReconciliationTime
        {
            get { return m_lastReconciliationTime; }
            protected set
            {
                // The equality check skips notifications when the same time is assigned again.
                if (m_lastReconciliationTime == value) return;

                m_lastReconciliationTime = value;
                RaisePropertyChanged("LastReconciliationTime");
            }
        }

        /// <summary>
        ///   Allows to automatically detect if the library have changed since the last synchronization
        /// </summary>
        public bool AutoCloudChangeDetection
        {
            get { return m_autoCloudChangeDetection; }
            set
            {
                if (value == m_autoCloudChangeDetection)
                {
                    // already have this value
                    return;
                }

                m_autoCloudChangeDetection = value;

                // Switching on runs a check at once when possible, or marks it pending; the timer
                // loop starts after that check completes in DetectCloudChange.
                if (m_autoCloudChangeDetection)
                {
                    ScheduleCloudChangeDetection();
                }
                else
                {
                    // Switching off stops the timer but leaves m_cloudChangeDetectionScheduled as
                    // it was, so a check that is already pending can still run from
                    // HandleScheduledActions.
                    CancelAutoScheduleCloudChangeDetection();
                }
            }
        }

        /// <summary>
        ///   Allows to configure how often (in seconds) to check for a change the library (if <see cref="AutoCloudChangeDetection" /> is true).
        /// </summary>
        /// <exception cref="System.ArgumentException">if requested value is negative or too small</exception>
        public int AutoCloudChangeDetectionInterval
        {
            // Stored in milliseconds and returned in seconds; integer division drops any
            // remainder, although the setter only stores whole seconds.
            get { return m_autoCloudChangeDetectionInterval/1000; }
            set
            {
                // The lower bound is 10 seconds. Example: 30 is stored as 30000 ms and read back
                // as 30; 5 throws.
                if (value < 10)
                    throw new ArgumentException(string.Format("Requested AutoCloudChangeDetectionInterval is negative or too small ({0})", value));

                // conver in ms, store as int
                m_autoCloudChangeDetectionInterval = value*1000;
            }
        }

        /// <summary>
        ///   Checks if the library on the cloud has changed since last synchronization, or schedules the check if it can not be done now.
        /// </summary>
        public void ScheduleCloudChangeDetection()
        {
            // Gated by the same rules as synchronization, so a check does not start while a
            // reconciliation runs or while offline.
            if (CanDetectCloudChange)
            {
                DetectCloudChange();
            }
            else
            {
                // The pending check runs later from HandleScheduledActions when any of the hooked
                // events makes CanDetectCloudChange true.
                m_cloudChangeDetectionScheduled = true;
            }
        }

        protected bool CanDetectCloudChange
        {
            get { return CanSynchronize; }
        }

        protected void DetectCloudChange()
        {
            // A new web-service client is created for each check, and the completion handler below
            // is attached only to this client.
            var client = WebServiceClient.Create();

            var userId = TxManager.Instance.PersonalChannelId;
            var securityToken = m_remoteSessionContext.SessionManager.SecurityToken;
            // The last successful reconciliation time, in UTC, is sent so the service can compare
            // it with the cloud library's change time.
            var syncTicksUTC = m_lastReconciliationTime.ToUniversalTime();

            client.IsSynchroRequiredCompleted += (sender, e) =>
                                                 {
                                                     // On error or cancellation m_localIsOutdated keeps
                                                     // its previous value; only a successful call
                                                     // overwrites it with the service result.
                                                     if (e.Error != null)
                                                     {
                                                         LogHelper.LogException(m_logger, "SynchronizationScheduler: Exception in IsSynchroRequired", e.Error);
                                                     } else if (e.Cancelled)
                                                     {
                                                         LogHelper.LogInfo(m_logger, "SynchronizationScheduler: IsSynchroRequiredCompleted cancelled");
                                                     }
                                                     else
                                                     {
                                                         LogHelper.LogInfo(m_logger, "SynchronizationScheduler: IsSynchroRequired succeeded");
                                                         m_localIsOutdated = e.Result;
                                                         RaisePropertyChanged("IsOutdated");
                                                     }

                                                     // The pending flag is cleared and the timer re-armed
                                                     // in every case, success or not, so automatic
                                                     // detection keeps running after a failed call.
                                                     m_cloudChangeDetectionScheduled = false;
                                                     if (AutoCloudChangeDetection)
                                                     {
                                                         AutoScheduleCloudChangeDetection();
                                                     }
                                                 };
            LogHelper.LogInfo(m_logger, "SynchronizationScheduler: Calling IsSynchroRequired");
            client.IsSynchroRequiredAsync(userId, syncTicksUTC, securityToken);
        }

        protected void AutoScheduleCloudChangeDetection()
        {
            // Any earlier timer is cancelled first, so at most one delay is pending at a time.
            CancelAutoScheduleCloudChangeDetection();
            // The lock guards m_cancellationTokenSource against a concurrent cancel from the
            // AutoCloudChangeDetection setter or from a timer continuation on another thread.
            lock (m_cs)
            {
                m_cancellationTokenSource = new CancellationTokenSource();
                // The continuation runs after the delay, whether it completes or is cancelled;
                // Task.Delay ends as Canceled when the token fires.
                Task.Delay(m_autoCloudChangeDetectionInterval, m_cancellationTokenSource.Token).ContinueWith(delayTask =>
                                                                                                      {
                                                                                                          // Only a delay that ran to completion starts a new
                                                                                                          // check; cancelled and faulted delays end the loop.
                                                                                                          if (delayTask.Status == TaskStatus.RanToCompletion)
                                                                                                          {
                                                                                                              ScheduleCloudChangeDetection();
                                                                                                          }
                                                                                                      });
            }
        }

        protected void CancelAutoScheduleCloudChangeDetection()
        {
            lock (m_cs)
            {
                if (m_cancellationTokenSource != null)
                {
                    // Cancel is called before Dispose, so the pending delay ends as Canceled and
                    // its continuation starts no new check.
                    if (m_cancellationTokenSource.Token.CanBeCanceled)
                    {
                        m_cancellationTokenSource.Cancel();
                    }
                    m_cancellationTokenSource.Dispose();
                    // Reset to null so a later call, or one right after this, finds nothing to
                    // cancel.
                    m_cancellationTokenSource = null;    
                }
            }
        }

        #region ICloudLibraryAction implementation

        public void DocumentCreated(IPresenterItemMatch matchCreated)
        {
            // Any document or collection change reported through ICloudLibraryAction only marks
            // the library outdated; none of them starts a synchronization directly.
            MarkOutdated();
        }

        public void DocumentModified(IPresenterItemMatch matchModified)
        {
            MarkOutdated();
        }

        public void DocumentMoved(IPresenterItemMatch matchMoved)
        {
            MarkOutdated();
        }

        public void DocumentDeleted(IPresenterItemMatch matchDeleted)
        {
            MarkOutdated();
        }

        public void CollectionCreated(IPresenterItemCollection collectionCreated)
        {
            MarkOutdated();
        }

        public void CollectionModified(IPresenterItemCollection collectionModified)
        {
            MarkOutdated();
        }

        public void CollectionDeleted(IPresenterItemCollection collectionDeleted)
        {
            MarkOutdated();
        }

        #endregion

#endregion

#region auxiliary methods

        /// <summary>
        ///   Lets know if we can use the network or not (waiting for higher granularity)
        /// </summary>
        protected bool CanUseNetwork
        {
            get
            {
                // Example: WiFi down, cellular up, AllowOnCellularData false gives false; the same
                // network with AllowOnCellularData true gives true.
                if (!NetworkInformation.Instance.IsNetworkAvailable)
                {
                    return false;
                }

                if (!NetworkInformation.Instance.IsWifiNetworkAvailable && !AllowOnCellularData)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        ///   Puts transport in sync with application and network state.
        /// </summary>
        protected void AppAndNetworkStateToTransportState()
        {
            // Resumes a paused or pausing job scheduler only when the network is usable and the
            // app is in the foreground.
            if (CanUseNetwork && !m_applicationLifeCycle.IsInBackground)
            {
                if (m_synchronizationJobScheduler.State == SchedulerState.Paused ||
                    m_synchronizationJobScheduler.State == SchedulerState.Pausing)
                {
                    m_synchronizationJobScheduler.Run();
                }
            }

            // The two tests are mutually exclusive: this one pauses when the network is unusable
            // in any state, or when the app is in the background while jobs are running, idle or
            // resuming.
            if (!CanUseNetwork ||
                (m_applicationLifeCycle.IsInBackground &&
                 (m_synchronizationJobScheduler.State == SchedulerState.Running ||
                  m_synchronizationJobScheduler.State == SchedulerState.Idle ||
                  m_synchronizationJobScheduler.State == SchedulerState.Resuming)))
            {
                m_synchronizationJobScheduler.Pause();
            }
        }

        /// <summary>
        ///   Performs scheduled action (probably because a precondition changed)
        /// </summary>
        protected void HandleScheduledActions()
        {
            // Synchronize clears m_synchronizationScheduled, so a pending synchronization starts
            // only once.
            if (m_synchronizationScheduled && CanSynchronize)
            {
                Synchronize();
            }

            // Evaluated after any synchronization started above, so the detection runs only if
            // CanDetectCloudChange still holds at that point.
            if (m_cloudChangeDetectionScheduled && CanDetectCloudChange)
            {
                DetectCloudChange();
            }
        }

        protected void OnApplicationLifeCycleChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the background/foreground switch matters here; other life-cycle properties are
            // ignored.
            if (IsProperty(sender, e, "IsInBackground"))
            {
                // starts it asynchronously
                var task = new Task(() => AppAndNetworkStateToTransportState());
                task.Start();
                RaisePropertyChanged("CanSynchronize");
                RaisePropertyChanged("MissingPrecondition");

                HandleScheduledActions();
            }
        }

        protected void OnSignedOut(object sender)
        {
            // On sign-out both the reconciliation and the queued jobs are cancelled, because the
            // session they used is gone.
            LogHelper.LogWarning(m_logger, "SynchronizationScheduler: user has signed out - Cancel synchronization");

            m_synchronizationManager.CancelReconciliation();
            m_synchronizationJobScheduler.Cancel();
            RaisePropertyChanged("CanSynchronize");
            RaisePropertyChanged("MissingPrecondition");

            // With the user logged out CanSynchronize is false, so pending work stays pending
            // until the next sign-in.
            HandleScheduledActions();
        }

        protected void OnSignedIn(object sender, CreateSecurityTokenResult loginResponse)
        {
            //  Automaticaly starts a reconciliation after Signin.
            if (SynchronizeOnStartup && CanSynchronize)
            {
                Synchronize();
            }

            RaisePropertyChanged("CanSynchronize");
            RaisePropertyChanged("MissingPrecondition");

            HandleScheduledActions();
        }

        /// <summary>
        /// Subscribed in Initialize but does nothing; sign-in and sign-out are handled through the
        /// LoggedIn and LoggedOut events instead.
        /// </summary>
        protected void OnSessionManagerStateChanged(object sender, PropertyChangedEventArgs e)
        {
            //  No need to care about that property change
        }

        protected void OnNetworkStateChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the two availability properties affect CanUseNetwork, so other network property
            // changes are ignored.
            if (IsProperty(sender, e, "IsWifiNetworkAvailable") || IsProperty(sender, e, "IsNetworkAvailable"))
            {
                AppAndNetworkStateToTransportState();
                RaisePropertyChanged("CanSynchronize");
                RaisePropertyChanged("MissingPrecondition");

                HandleScheduledActions();
            }
        }

        protected void OnmyRenmevikSubscriptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change in connection or validity triggers the startup sync; notifications and
            // scheduled actions below run for every subscription property change.
            if (IsProperty(sender, e, "IsConnectedTo") || IsProperty(sender, e, "IsValid"))
            {
                if (SynchronizeOnStartup && CanSynchronize)
                {
                    Synchronize();
                }
            }

            RaisePropertyChanged("CanSynchronize");
            RaisePropertyChanged("MissingPrecondition");

            HandleScheduledActions();
        }

        protected void OnSynchronizationManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The end of a reconciliation, reported here, is what lets a synchronization or cloud
            // check that was scheduled during it run.
            if (IsProperty(sender, e, "IsReconciliating"))
            {
                RaisePropertyChanged("IsSynchronizing");
                RaisePropertyChanged("CanSynchronize");
                RaisePropertyChanged("MissingPrecondition");

                HandleScheduledActions();
            }
        }

        private void OnSynchronizationManagerReconciliationCompleted(bool withErrors, DateTime reconciliationTime)
        {
            // A reconciliation with errors releases sleep prevention but keeps the previous sync
            // time and the outdated flags, so IsOutdated remains true.
            if (withErrors)
            {
                m_applicationLifeCycle.PreventDeviceSleep = false;
                return;
            }
            // Stored one second later than reported. Example: a reconciliation at time T records T
            // plus one second, and that value is sent to the next IsSynchroRequired check.
            LastReconciliationTime = reconciliationTime.AddSeconds(1);

            if (IsOutdated)
            {
                // Both flags are cleared together, since a successful reconciliation covers local
                // edits and cloud changes alike.
                m_localIsOutdated = m_cloudIsOutdated = false;
                RaisePropertyChanged("IsOutdated");
            }

            // Sleep prevention ends only after the time and flags are updated.
            m_applicationLifeCycle.PreventDeviceSleep = false;
        }

#endregion

#region Nested

        /// <summary>
        /// Holder class for the lazily created singleton; its explicit static constructor means the
        /// instance is built on first access to s_instance.
        /// </summary>
        private class Nested
        {
#region static

            static Nested() {}

            internal static readonly SynchronizationScheduler s_instance = new SynchronizationScheduler();

#endregion
        }

#endregion

#region attributes

        private IPresenterContext m_localPresenterContext;
        /// <summary>
        /// MinValue means no successful reconciliation yet; DetectCloudChange sends it, converted
        /// to UTC, in that state.
        /// </summary>
        private DateTime m_lastReconciliationTime = DateTime.MinValue;
        private ISessionContext m_remoteSessionContext;
        private ISynchronizationJobFactory m_synchronizationJobFactory;
        private ISynchronizationJobScheduler m_synchronizationJobScheduler;
        private ISynchronizationManager m_synchronizationManager;
        private ImyRenmevikSubscription m_myRenmevikSubscription;
        private IApplicationLifeCycle m_applicationLifeCycle;
        /// <summary>
        /// Both default to true, so synchronization is allowed on cellular data and enabled unless
        /// a caller changes them.
        /// </summary>
        private bool m_allowOnCellularData = true;
        private bool m_enabled = true;
        protected bool m_synchronizeOnStartup = true;

        private Component.ReporterLib.IComponentLogger m_logger;
        /// <summary>
        /// Set by ScheduleSynchronization when sync cannot start; cleared by Synchronize before
        /// every attempt.
        /// </summary>
        private bool m_synchronizationScheduled;
        private bool m_cloudChangeDetectionScheduled; // a cloudchange detection has been scheduled
        private bool m_cloudIsOutdated; // the library on device has been modified since last synchronisation
        private bool m_localIsOutdated; // the library on the cloud has been modified since last synchronisation
        private bool m_autoCloudChangeDetection;
        /// <summary>
        /// Default interval of 120 seconds, held in milliseconds as Task.Delay expects.
        /// </summary>
        private int m_autoCloudChangeDetectionInterval = 120*1000;
        /// <summary>
        /// Created and disposed only under the m_cs lock; null when no automatic check is pending.
        /// </summary>
        private CancellationTokenSource m_cancellationTokenSource;
        private object m_cs = new object();

#endregion
    }
}
