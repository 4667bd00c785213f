/*
 * Tracks the subscription state of the signed-in user's personal channel and publishes it through
 * property change notifications. While the session manager has UserInfo, account and channel ids
 * come from it and the channel status is fetched from the web service; without UserInfo, the same
 * properties fall back to values saved in the settings object. A successful fetch is stored in
 * m_channelStatus and its derived flags are written back to settings for offline use. After
 * sign-in a silent refresh chain re-fetches the status every m_statusRefreshRate milliseconds
 * until a UserInfo change cancels it through m_updateCancellationTokenSource.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

using Renmevik.Library.Base;

using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Component.ReporterLib;

using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using Renmevik.Model.LocalPresenter;

namespace Renmevik.Library.Synchronization
{
    public class myRenmevikSubscription : BindableObject, ImyRenmevikSubscription
    {
        public myRenmevikSubscription(ISessionManager sessionManager)
        {
            m_sessionManager = Guard.ArgumentNull("SessionManager", sessionManager);
            // The handler is attached before the first inference so later UserInfo changes are
            // also handled.
            m_sessionManager.PropertyChanged += OnSessionManagerPropertyChanged;
            // A user already known at construction raises no change event, so the subscription is
            // inferred here; Settings is not assigned yet, so HasSubscription is not saved to
            // settings on this path.
            if (m_sessionManager.UserInfo != null)
                InferSubscriptionFromUserInfo();
        }

        #region ImyRenmevikSubscription members

        public IComponentLogger Logger { get; set; }

        public ImyRenmevikSubscriptionSettings Settings
        {
            get { return (m_settings); }
            // Notifications are raised only while no channel status is cached, because only then
            // do these properties read from settings.
            set
            {
                m_settings = value;
                if (m_channelStatus == null)
                {
                    // No subscription information available. Will use that from settings.
                    RaisePropertyChanged("ChannelId");
                    RaisePropertyChanged("IsValid");
                    RaisePropertyChanged("CanCreateCollection");
                    RaisePropertyChanged("HasExpired");
                    RaisePropertyChanged("IsQuotaExceeded");
                    RaisePropertyChanged("ExpirationDate");
                }
            }
        }

        /// <summary>
        /// The getter prefers UserInfo; m_accountId is read only when there is no UserInfo.
        /// </summary>
        public int AccountId
        {
            get
            {
                // Seek account != from registry for online clients. Used only in non-connected NoDB monitor pro app.
                if (m_sessionManager.UserInfo != null)
                {
                    return m_sessionManager.UserInfo.AccountId;
                }
                return m_accountId;
            }
            // With UserInfo present, only its own account id may be assigned; any other value
            // throws. Example: InferSubscriptionFromUserInfo assigns UserInfo.AccountId, so the
            // guard passes and m_accountId moves from -1 to that id.
            set
            {
                // Set account-id only for non-connected NoDB monitor pro app.
                if (m_sessionManager.UserInfo != null && m_sessionManager.UserInfo.AccountId != value)
                    throw new InvalidOperationException("myRenmevikSubscription: can not set an account Id different than the one retrieved in UserInfo");

                // An unchanged value returns before TxManager, settings or listeners are touched.
                if (m_accountId == value)
                    return;
                m_accountId = value;
                TxManager.Instance.AccountId = value;
                if (m_settings != null)
                {
                    m_settings.AccountId = m_accountId;
                    // Without UserInfo the dependent properties come from settings, so listeners
                    // are told to re-read them after the account changes.
                    if (m_sessionManager.UserInfo == null)
                    {
                        RaisePropertyChanged("HasSubscription");
                        RaisePropertyChanged("ChannelId");
                        RaisePropertyChanged("IsValid");
                        RaisePropertyChanged("CanCreateCollection");
                        RaisePropertyChanged("HasExpired");
                        RaisePropertyChanged("IsQuotaExceeded");
                        RaisePropertyChanged("ExpirationDate");
                    }
                }
                RaisePropertyChanged("AccountId");
            }
        }

        /// <summary>
        /// Reads UserInfo's channel first, then settings, and gives -1 when neither is available.
        /// </summary>
        public long ChannelId
        {
            get
            {
                // get actual channel id
                if (m_sessionManager.UserInfo != null)
                {
                    return m_sessionManager.UserInfo.PersonalChannelId;
                }

                // channel id not available in UserInfo. Use the one from settings if available.
                if (m_settings == null)
                    return -1;
                return m_settings.ChannelId;
            }
            // No equality check here, so every assignment updates TxManager and settings and
            // raises ChannelId; with UserInfo present the value must match its channel or this
            // throws.
            protected set
            {
                // We only get the channel id from UseInfo, so no API to set it.
                if (m_sessionManager.UserInfo != null && m_sessionManager.UserInfo.PersonalChannelId != value)
                    throw new InvalidOperationException("myRenmevikSubscription: can not set a channel Id different than the one retrieved in UserInfo");
                TxManager.Instance.PersonalChannelId = value;
                if (m_settings != null)
                {
                    m_settings.ChannelId = value;
                }

                RaisePropertyChanged("ChannelId");
            }
        }

        /// <summary>
        /// False without UserInfo; true when signed in without a subscription, since there is no
        /// status to fetch; otherwise true only once a channel status has been received.
        /// </summary>
        public bool IsConnectedTo
        {
            get
            {
                if (m_sessionManager.UserInfo == null)
                    return (false);
                if (HasSubscription == false)
                {
                    return (true);
                }
                return (m_channelStatus != null);
            }
        }

        /// <summary>
        /// Online, a subscription means a PersonalChannelId other than -1; offline, it is the flag
        /// saved into settings by InferSubscriptionFromUserInfo.
        /// </summary>
        public bool HasSubscription
        {
            get
            {
                if (m_sessionManager.UserInfo == null)
                {
                    if (m_settings == null)
                        return (false);
                    return (m_settings.HasSubscription);
                }
                return (m_sessionManager.UserInfo.PersonalChannelId != -1);
            }
        }

        public ChannelStatus ChannelStatus
        {
            get { return (m_channelStatus); }
        }

        /// <summary>
        /// Resolved in three tiers: no subscription gives false, no cached status gives the
        /// settings value, otherwise the cached status decides.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!HasSubscription)
                    return (false);
                if (m_channelStatus == null)
                {
                    if (m_settings == null)
                        return (false);
                    return (m_settings.IsValid);
                }
                // A status that allows synchronizing still counts as invalid once its state is
                // Expired.
                return (m_channelStatus.CanSynchronize && !HasExpired);
            }
        }

        /// <summary>
        /// Set only by a failed one-shot fetch and cleared when UserInfo changes; silent updates
        /// leave it alone.
        /// </summary>
        public Exception ChannelStatusError
        {
            get { return (m_channelStatusError); }
            private set
            {
                if (m_channelStatusError != value)
                {
                    m_channelStatusError = value;
                    RaisePropertyChanged("ChannelStatusError");
                }
            }
        }

        /// <summary>
        /// Same three-tier fallback as IsValid: subscription, then cached status, then settings.
        /// </summary>
        public bool HasExpired
        {
            get
            {
                if (HasSubscription == false)
                    return (false);
                if (m_channelStatus == null)
                {
                    if (m_settings == null)
                        return (false);
                    return (m_settings.HasExpired);
                }
                return (m_channelStatus.State == ChannelStatusStateEnum.Expired);
            }
        }

        /// <summary>
        /// DateTime.MinValue stands for no date when there is no subscription or no source to read
        /// from.
        /// </summary>
        public DateTime ExpirationDate
        {
            get
            {
                if (HasSubscription == false)
                    return (DateTime.MinValue);
                if (m_channelStatus == null)
                {
                    if (m_settings == null)
                        return (DateTime.MinValue);
                    return (m_settings.ExpirationDate);
                }
                return (m_channelStatus.ExpirationDate);
            }
        }

        /// <summary>
        /// Quota counts as exceeded when the cached status is in the Overflow state.
        /// </summary>
        public bool IsQuotaExceeded
        {
            get
            {
                if (HasSubscription == false)
                    return (false);
                if (m_channelStatus == null)
                {
                    if (m_settings == null)
                        return (false);
                    return (m_settings.IsQuotaExceeded);
                }
                return (m_channelStatus.State == ChannelStatusStateEnum.Overflow);
            }
        }

        /// <summary>
        /// Same fallback order as the other subscription flags, plus the state checks below.
        /// </summary>
        public bool CanCreateCollection
        {
            get
            {
                if (HasSubscription == false)
                    return (false);
                if (m_channelStatus == null)
                {
                    if (m_settings == null)
                        return (false);
                    return (m_settings.CanCreateCollection);
                }
                // Expired and Overflow override the status's own flag: a status in Overflow with
                // CanCreateCollection true still gives false.
                if (m_channelStatus.State == ChannelStatusStateEnum.Expired)
                    return false;
                if (m_channelStatus.State == ChannelStatusStateEnum.Overflow)
                    return false;
                return (m_channelStatus.CanCreateCollection);
            }
        }

        /// <summary>
        /// Performs one fetch only; it neither starts nor resets the silent update cycle.
        /// </summary>
        public void RefreshSubscriptionStatus()
        {
            GetSubscriptionStatus();
        }

        #endregion

        /// <summary>
        /// Reacts only to UserInfo changes: a new UserInfo restarts inference and the update cycle,
        /// and a missing one stops the cycle.
        /// </summary>
        private void OnSessionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsProperty(sender, e, "UserInfo"))
            {
                // Cleared first so an error from the previous user does not carry over.
                ChannelStatusError = null;
                if (m_sessionManager.UserInfo != null)
                {
                    InferSubscriptionFromUserInfo();
                }
                else
                {
                    // UserInfo can be null while still logged in; then cached status and ids are
                    // kept and only the refresh cycle stops.
                    if (!m_sessionManager.IsUserLoggedIn)
                    {
                        // Signed out from myRenmevik
                        ChannelId = -1;
                        AccountId = -1;
                        // Dropping the cached status makes the dependent properties fall back to
                        // settings, hence the notifications that follow.
                        m_channelStatus = null;
                        RaisePropertyChanged("IsValid");
                        RaisePropertyChanged("CanCreateCollection");
                        RaisePropertyChanged("HasExpired");
                        RaisePropertyChanged("IsQuotaExceeded");
                        RaisePropertyChanged("ExpirationDate");
                        RaisePropertyChanged("ChannelStatus");
                    }
                    CancelSilentUpdateCycle();
                }
                RaisePropertyChanged("IsConnectedTo");
                RaisePropertyChanged("HasSubscription");
            }
        }

        /// <summary>
        /// The order matters: ids go through the setters so TxManager and settings receive them,
        /// HasSubscription is then computed from UserInfo, and only after that are the fetch and
        /// the refresh cycle started.
        /// </summary>
        private void InferSubscriptionFromUserInfo()
        {
            if (m_sessionManager.UserInfo == null)
                return;

            AccountId = m_sessionManager.UserInfo.AccountId;
            // The ChannelId setter's guard passes because the same UserInfo value is assigned.
            ChannelId = m_sessionManager.UserInfo.PersonalChannelId;

            // save HasSubscription flag for offline usage
            if (m_settings != null)
            {
                // Saved so HasSubscription can still be answered from settings once UserInfo is
                // gone.
                m_settings.HasSubscription = HasSubscription;
            }

            // get channel status (asynchronously)
            GetSubscriptionStatus();

            // start silent subscription status update cycle
            LaunchSilentUpdateCycle();
        }

        /// <summary>
        /// Runs one fetch and updates the cached status from the reply; each call creates its own
        /// client and handler.
        /// </summary>
        private void GetSubscriptionStatus()
        {
            if (HasSubscription == false)
                return;

            var wsc = WebServiceClient.Create();
            // HasSubscription can be true from settings with no UserInfo; then the channel
            // resolves to -1 and the method returns below without a request.
            var channelId = m_sessionManager.UserInfo?.PersonalChannelId ?? -1;
            var securityToken = m_sessionManager.SecurityToken;
            if (channelId == -1)
                return;

            wsc.GetChannelStatusCompleted += (object sender, AsyncCompletedEventArgs<ChannelStatus> e) =>
            {
                if (e.Error != null)
                {
                    // On failure or cancellation the cached status is dropped, so the properties
                    // fall back to the values last saved in settings.
                    m_channelStatus = null;
                    ChannelStatusError = e.Error;
                    LogHelper.LogException(Logger, "myRenmevikSubscription: error while retrieving subscription status", e.Error);
                }
                else if (e.Cancelled)
                {
                    m_channelStatus = null;
                    LogHelper.LogWarning(Logger, "myRenmevikSubscription: retrieval of subscription status has been cancelled");
                }
                else
                {
                    LogHelper.LogInfo(Logger, "myRenmevikSubscription: retrieval of subscription status successfully completed");
                    m_channelStatus = e.Result;
                    LogDump();

                    // Save results in settings for later offline usage
                    if (m_settings != null)
                    {
                        // These properties are read after m_channelStatus is assigned, so settings
                        // receive values computed from the new status.
                        m_settings.CanCreateCollection = CanCreateCollection;
                        m_settings.ExpirationDate = ExpirationDate;
                        m_settings.HasExpired = HasExpired;
                        m_settings.IsQuotaExceeded = IsQuotaExceeded;
                        m_settings.IsValid = IsValid;
                    }
                }
                // Raised after every outcome, since each branch may have changed m_channelStatus.
                RaisePropertyChanged("IsValid");
                RaisePropertyChanged("IsConnectedTo");
                RaisePropertyChanged("CanCreateCollection");
                RaisePropertyChanged("HasExpired");
                RaisePropertyChanged("IsQuotaExceeded");
                RaisePropertyChanged("ExpirationDate");
                RaisePropertyChanged("ChannelStatus");
            };

            // The completion handler is attached before the request is started, so the reply
            // cannot be missed.
            wsc.GetChannelStatusAsync(channelId, securityToken);
        }

        /// <summary>
        /// Cancels any running chain first so only one silent cycle exists; the first silent update
        /// runs after m_statusRefreshRate.
        /// </summary>
        private void LaunchSilentUpdateCycle()
        {
            CancelSilentUpdateCycle();

            m_updateCancellationTokenSource = new CancellationTokenSource();
            var updateToken = m_updateCancellationTokenSource.Token;
            // ContinueWith runs even when the delay was cancelled, so IsCanceled is checked; the
            // captured token keeps an old chain cancelled after a new source replaces the field.
            Task.Delay(m_statusRefreshRate, updateToken).ContinueWith((delayTask) =>
            {
                if (delayTask.IsCanceled == false)
                {
                    SilentStatusUpdate(updateToken);
                }
            });
        }

        /// <summary>
        /// Unlike GetSubscriptionStatus, it keeps the previous status on error, empty result or
        /// cancellation. The next run is scheduled only from the completion handler, so each early
        /// return, and any exception caught below, ends the cycle.
        /// </summary>
        private void SilentStatusUpdate(CancellationToken cancellationToken)
        {
            try
            {
                if (HasSubscription == false)
                    return;

                if (cancellationToken.IsCancellationRequested)
                    return;

                WebServiceClient wsc = WebServiceClient.Create();

                var channelId = m_sessionManager.UserInfo.PersonalChannelId;
                var securityToken = m_sessionManager.SecurityToken;
                if (channelId == -1)
                    return;

                wsc.GetChannelStatusCompleted += (object sender, AsyncCompletedEventArgs<ChannelStatus> e) =>
                {
                    // Checks run in order: error, null result, cancelled, token cancelled. The
                    // first three keep the previous status and still schedule the next run.
                    if (e.Error != null)
                    {
                        LogHelper.LogException(Logger, "myRenmevikSubscription Silent Update: error while retrieving subscription status", e.Error);
                        // Let's not change the flags in this case.
                    }
                    else if (e.Result == null)
                    {
                        // Service can return success with empty result in specific error cases (i.e. timeout, overflow, etc.).
                        LogHelper.LogWarning(Logger, "myRenmevikSubscription Silent Update: retrieval of subscription status has returned en empty result field");
                    }
                    else if (e.Cancelled)
                    {
                        LogHelper.LogWarning(Logger, "myRenmevikSubscription Silent Update: retrieval of subscription status has been cancelled");
                        // Same as above, let's keep the previous status in this case
                    }
                    else if (cancellationToken.IsCancellationRequested)
                    {
                        // A cancelled token returns before storing the result and before
                        // rescheduling, which ends this chain.
                        return;
                    }
                    else
                    {
                        // Captured before the status is replaced, so IsValid is announced only
                        // when its value actually changes.
                        var wasValid = IsValid;
                        m_channelStatus = e.Result;

                        // Save results in settings for later offline usage
                        if (m_settings != null)
                        {
                            m_settings.CanCreateCollection = CanCreateCollection;
                            m_settings.ExpirationDate = ExpirationDate;
                            m_settings.HasExpired = HasExpired;
                            m_settings.IsQuotaExceeded = IsQuotaExceeded;
                            m_settings.IsValid = IsValid;
                        }

                        if (IsValid != wasValid)
                            RaisePropertyChanged("IsValid");
                        RaisePropertyChanged("CanCreateCollection");
                        RaisePropertyChanged("HasExpired");
                        RaisePropertyChanged("IsQuotaExceeded");
                        RaisePropertyChanged("ExpirationDate");
                        RaisePropertyChanged("ChannelStatus");
                    }

                    // setup next silent update task with delay
                    Task.Delay(m_statusRefreshRate, cancellationToken).ContinueWith((delayTask) =>
                    {
                        if (delayTask.IsCanceled == false)
                        {
                            SilentStatusUpdate(cancellationToken);
                        }
                    });
                };

                // Checked again because the cycle may have been cancelled after the checks above.
                if (cancellationToken.IsCancellationRequested == false)
                {
                    // Start actual update task
                    wsc.GetChannelStatusAsync(channelId, securityToken);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(Logger, "myRenmevikSubscription Silent Update: an error occured:", ex);
            }
        }

        /// <summary>
        /// Cancelling completes any pending delay as cancelled, so its continuation skips the next
        /// update; the field is nulled so LaunchSilentUpdateCycle can create a new source.
        /// </summary>
        private void CancelSilentUpdateCycle()
        {
            if (m_updateCancellationTokenSource != null)
            {
                m_updateCancellationTokenSource.Cancel();
                m_updateCancellationTokenSource.Dispose();
                m_updateCancellationTokenSource = null;
            }
        }

        private void LogDump()
        {
            // The account logged is the stored m_accountId, not the AccountId property that
            // prefers UserInfo.
            LogHelper.LogInfo(Logger, String.Format("==== myRenmevik Subscription status for Channel {0} / Account {1} ====", m_sessionManager?.UserInfo?.PersonalChannelId ?? -1, m_accountId));
            LogHelper.LogInfo(Logger, $"IsValid = {IsValid}");
            LogHelper.LogInfo(Logger, $"CanCreateCollection = {CanCreateCollection}");
            LogHelper.LogInfo(Logger, $"HasExpired = {HasExpired}");
            LogHelper.LogInfo(Logger, $"IsQuotaExceeded = {IsQuotaExceeded}");
            LogHelper.LogInfo(Logger, $"ExpirationDate = { ExpirationDate}");
        }

        private ISessionManager m_sessionManager;
        /// <summary>
        /// -1 means no account has been assigned.
        /// </summary>
        private int m_accountId = -1; // Used only if m_sessionManager.UserInfo == null
        private ImyRenmevikSubscriptionSettings m_settings;
        /// <summary>
        /// 120 × 1000 = 120000 ms, the delay before each silent status update.
        /// </summary>
        private int m_statusRefreshRate = 120 * 1000; // 120 seconds
        /// <summary>
        /// Null means no status has been received, which makes the subscription properties read
        /// from settings.
        /// </summary>
        private ChannelStatus m_channelStatus;
        private Exception m_channelStatusError;
        /// <summary>
        /// Null whenever no silent update cycle is running.
        /// </summary>
        private CancellationTokenSource m_updateCancellationTokenSource;
    }
}
