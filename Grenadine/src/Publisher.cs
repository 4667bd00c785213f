/*
 * Publishes a converted presenter document to a remote channel and blocks until the background job
 * completes, fails or is aborted. When TargetCollectionName is set, Execute first logs in with the
 * automatic login id and looks the collection up among the channel's collections. If it is absent
 * and creation is allowed, Execute creates it; otherwise it throws. Execute then configures a
 * DocumentPublisher and starts it, waiting on waitHandle_, which the Completed and Failed handlers
 * signal. The Modified handler turns job progress into INotifyProgress calls. On success Execute
 * stores the remote URL in the document, sends a final progress report and saves the document to
 * PublishingDocPath.
 */
using System;
using System.Linq;
using System.Threading;

using Renmevik.Common;
using Renmevik.Model.Presenter;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.Session;
using Renmevik.Component.ReporterLib;
using Renmevik.ViewModel;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.WebSession;
using Renmevik.Library.Publishing;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Library.Base;
using Renmevik.Model.LocalPresenter;


namespace Grenadine
{
    public class Publisher : IWorker
    {
        /// <summary>
        /// Any collection created here is public unless the caller changes the access type, and a
        /// missing named collection is an error unless CreateTargetCollection is set.
        /// </summary>
        public Publisher()
        {
            TargetCollectionAccessType = CollectionAccessTypeEnum.Public;
            CreateTargetCollection = false;
        }
        public UploaderSettings UploaderSettings { get; set; }
        /// <summary>
        /// Only its SessionManager is read, and it is handed to the publisher job.
        /// </summary>
        public ISessionContext RemotePresenterContext { get; set; }
        public IPresenterContext PresenterContext { get; set; }
        public IMediaManager MediaManager { get; set; }
        public IPresenterItemMatch Document { get; set; }
        public long ChannelId { get; set; }
        /// <summary>
        /// Used as given when TargetCollectionName is empty; otherwise overwritten by the lookup or
        /// creation in Execute.
        /// </summary>
        public long TargetCollection { get; set; }
        public string TargetCollectionName { get; set; }
        public bool CreateTargetCollection { get; set; }
        public CollectionAccessTypeEnum TargetCollectionAccessType { get; set; }
        public string AutomaticLoginId { get; set; }
        public ClientAppInfo ClientAppInfo { get; set; }
        public string PublishingDocPath { get; set; }
        public INotifyProgress NotifyProgress { get; set; }
        /// <summary>
        /// Set by the Completed and Failed handlers and awaited in Execute; AutoReset keeps a
        /// signal raised before the wait pending until one wait consumes it.
        /// </summary>
        private EventWaitHandle waitHandle_ = new EventWaitHandle(false, EventResetMode.AutoReset);

        private IComponentLogger m_logger;

        /// <summary>
        /// Throws on missing inputs, an empty document, failed login, a missing or uncreatable
        /// collection, or a job error; an abort returns normally without saving the document.
        /// </summary>
        public void Execute(EventWaitHandle abort, IComponentLogger logger)
        {
            logger.LogInfo("\n\nExecuting publishing task\n\n");

            m_logger = logger;

            Guard.ArgumentNull("Document", Document);
            Guard.ArgumentNull("MediaManager", MediaManager);
            Guard.ArgumentNull("UploaderSettings", UploaderSettings);
            Guard.ArgumentNull("UploaderSettings.EncodingProfiles", UploaderSettings.EncodingProfiles);
            Guard.ArgumentNull("UploaderSettings.ThumbnailSettings", UploaderSettings.ThumbnailSettings);

            if (Document.SceneList.Count == 0)
            {
                logger.LogInfo("The document is empty !!!");
                throw ExceptionFactory.CreateException("Error: The document does not have any scene");
            }

            // Configure the retry strategy
            QueryRetryStrategy.Instance.DoRetryOnTimeout = true;
            // These settings are written to a shared singleton, so they also affect other code
            // that uses QueryRetryStrategy.Instance, not only this publish.
            QueryRetryStrategy.Instance.DoRetryOnNetworkError = true;
            QueryRetryStrategy.Instance.DoRetryOnInvalidToken = true;
            QueryRetryStrategy.Instance.AskUserBeforeRetry = true;
            QueryRetryStrategy.Instance.WantSynchronousNotifications = false;
            QueryRetryStrategy.Instance.ErrorReporter = ViewModelBase.SystemUIHandlerStatic;
            QueryRetryStrategy.Instance.ComponentLogger = ViewModelBase.SystemUIHandlerStatic;


            // Trying to create a new collection
            if (!string.IsNullOrEmpty(TargetCollectionName))
            {
                // Runs only when a collection name is given; it needs its own security token,
                // obtained from the automatic login below.
                WebServiceClientRenmevikSoftwareAdapter proxy = new WebServiceClientRenmevikSoftwareAdapter();
                AutomaticLoginInfo loginInfo = new AutomaticLoginInfo();
                loginInfo.AutomaticLoginId = AutomaticLoginId;
                loginInfo.ClientAppInfo = ClientAppInfo;

                // log in
                CreateSecurityTokenResult res = proxy.CreateAutomaticSecurityToken(loginInfo);
                // Any status other than Successful stops the publish before the job is created.
                if (res.OperationStatusFromInt != CreateSecurityTokenOperationStatusEnum.Successful)
                {
                    throw new Exception("Login failed");
                }
                string token = res.SecurityToken.ToString();


                // Check if the collection already exists
                long[] rootNodeIds = new long[] { ChannelId };
                // Only collections under ChannelId are searched.
                PoolCollectionInfo[] tab = proxy.GetPoolCollectionInfo(ContentPoolInfoServiceKind.All, rootNodeIds, 0, 1000, token);

                bool found = false;
                foreach (PoolCollectionInfo coll in tab)
                {
                    // Both names pass through RemoveDiacritics before the equality test, and the
                    // first collection that matches supplies the id.
                    if (DataFormatter.RemoveDiacritics(coll.CollectionName) == DataFormatter.RemoveDiacritics(TargetCollectionName))
                    {
                        TargetCollection = coll.CollectionId;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // the collection doesn't exist, check if we're allowed to create it
                    if (CreateTargetCollection)
                    {
                        // The new collection gets the channel, access type and name from the
                        // properties, plus a fixed description.
                        CreateCollectionRequest request = new CreateCollectionRequest();
                        request.ChannelId = ChannelId;
                        request.CollectionAccessType = TargetCollectionAccessType;
                        request.CollectionName = TargetCollectionName;
                        request.CollectionDescription = "Created by Renmevik OnAir";
                        CreateCollectionResult result = proxy.CreateCollection(request, token);
                        if (result.OperationStatus == CreateCollectionOperationStatusEnum.Successful)
                        {
                            TargetCollection = result.CollectionId;
                        }
                        else
                        {
                            // The message carries the returned status so the caller sees why
                            // creation failed.
                            throw new SystemException(string.Format("Failed to create the collection, reason {0}.", result.OperationStatus.ToString()));
                        }
                    }
                    else
                    {
                        // collection doesn't exist and we're not allowed to create one
                        throw new SystemException(string.Format("The collection {0} does not exist.", TargetCollectionName));
                    }
                }
            }

            // Create the publisher job
            DocumentPublisher documentPublisher = new DocumentPublisher();
            // Handlers are attached before Resume so events raised as the job starts are not
            // missed.
            documentPublisher.BackgroundWorkCompleted += new WorkCompletedHandler(documentPublisher_BackgroundWorkCompleted);
            documentPublisher.BackgroundWorkFailed += new WorkFailedHandler(documentPublisher_BackgroundWorkFailed);
            documentPublisher.BackgroundWorkModified += new WorkModifiedHandler(documentPublisher_BackgroundWorkModified);

            // The upload manager is only replaced when a bucket name is configured; the
            // concurrency value is written onto the shared S3 manager instance.
            if (!String.IsNullOrEmpty(UploaderSettings.AWSBucketName))
            {
                AmazonS3UploadManager bm = (AmazonS3UploadManager)AmazonS3UploadManager.Instance;
                documentPublisher.BackgroundUploadManager = bm;
                bm.NumConcurrentRequests = NumConcurrentRequests;
            }

            // The library session comes from the document's own presenter context, not from the
            // PresenterContext property.
            documentPublisher.LibrarySession = Document.PresenterContext.LibrarySession;

            // Values that are required for proper operation
            documentPublisher.MediaManager = Guard.ArgumentNull("MediaManager", MediaManager);
            // Each Guard helper returns the value it checks, so validation and assignment happen
            // in one step.
            documentPublisher.Logger = Guard.ArgumentNull("logger", logger);
            documentPublisher.ConvertThumbnails = false;
            documentPublisher.ConvertVideos = false;
            documentPublisher.IsEndOfChain = true;
            documentPublisher.ChannelId = Guard.ArgumentInvalid("ChannelId", ChannelId, -1);
            documentPublisher.TargetCollection = Guard.ArgumentInvalid("TargetCollection", TargetCollection, -1);

            documentPublisher.SessionManager = RemotePresenterContext.SessionManager;
            // Document must be a PIMatch whose Match is a Document, otherwise these casts throw
            // InvalidCastException.
            documentPublisher.Document = (Document)((PIMatch)Guard.ArgumentNull("Document", Document)).Match;

            documentPublisher.AutomaticLoginInfo = new AutomaticLoginInfo()
            {
                AutomaticLoginId = Guard.ArgumentNull("AutomaticLoginId", AutomaticLoginId),
                ClientAppInfo = Guard.ArgumentNull("ClientAppInfo", ClientAppInfo)
            };

            // Go
            documentPublisher.Resume();

            logger.LogInfo("Publish started");

            // Wait
            bool abortPublishing = false;
            if (abort != null)
            {
                int waitHandleUsedIndex = WaitHandle.WaitAny(
                    new WaitHandle[] { waitHandle_, abort }
                );

                // Index 1 is the abort handle; when both handles are signaled WaitAny returns 0,
                // so completion wins.
                if (waitHandleUsedIndex == 1)
                {
                    logger.LogInfo("Aborting...");
                    documentPublisher.Cancel();

                    // avoid timing issue, wait for the job to actually cancel
                    waitHandle_.WaitOne();
                    abortPublishing = true;
                    logger.LogInfo("Aborted.");
                }
                else if (waitHandleUsedIndex != 0)
                {
                    logger.LogInfo(String.Format("Invalid handle value {0}", waitHandleUsedIndex));
                }
            }
            else
            {
                // With no abort handle the wait can only end through the job's Completed or Failed
                // event.
                waitHandle_.WaitOne();
                logger.LogInfo("Conversion signaled completion...");
            }

            // Cleanup
            if (documentPublisher.Error != null)
            {
                // An error takes precedence over an abort: it is logged, Clear gets true and the
                // exception propagates to the caller.
                logger.LogError("Publish failed", documentPublisher.Error);
                documentPublisher.Clear(true);
                throw documentPublisher.Error;
            }
            else if (abortPublishing)
            {
                // An abort without error clears the job and skips the URL, the final progress
                // report and the save.
                logger.LogInfo("Publish aborted");
                documentPublisher.Clear(true);
            }
            else
            {
                // Save the URL
                Document.WebUrl = documentPublisher.RemoteDocumentURL;

                // Clear receives false only on this success path.
                documentPublisher.Clear(false);

                NotifyProgressArgs args = new NotifyProgressArgs();
                // Unlike the progress handler, this cast is direct, so DocumentPublisher must
                // implement IPublishingJobProgressAdvanced.
                JobProgress advProgress = ((IPublishingJobProgressAdvanced)documentPublisher).JobProgress;
                // With zero BytesTotal the report is 100 percent with Current and Total left at 0;
                // otherwise the job's own byte counts and Percent are sent.
                if( advProgress.BytesTotal != 0 )
                {
                    args.Total = advProgress.BytesTotal;
                    args.Current = advProgress.BytesTransferred;

                    args.Percent = advProgress.Percent;
                }
                else
                {
                    args.Percent = 100;
                }

                if (NotifyProgress != null)
                {
                    NotifyProgress.OnProgress(args);
                }
                // The document, now holding the new WebUrl, is saved to PublishingDocPath only on
                // this success path.
                logger.LogInfo(string.Format("Publish done, -> '{0}'", documentPublisher.RemoteDocumentURL));

                // Save document
                PresenterContext.GlobalCacheManager.PresenterItemFactory.SaveMatch(Document, PublishingDocPath);
            }

            logger.LogInfo("\n\nFinished publishing task\n\n");
        }

        /// <summary>
        /// Sends byte-based progress when the job exposes it, and logs State changes with the new
        /// state.
        /// </summary>
        private void documentPublisher_BackgroundWorkModified(IBackgroundWorker job, string propertyName)
        {
            if (propertyName == "Progress")
            {
                m_logger.LogInfo(String.Format("BackgroundWorkModified: '{0}': Progress {1}", job.Name, job.Progress));

                if (NotifyProgress != null)
                {
                    NotifyProgressArgs args = new NotifyProgressArgs();
                    // Jobs without the advanced progress interface fall back to a truncated
                    // percentage, e.g. a fractional Progress of 0.456 reports 45.
                    IPublishingJobProgressAdvanced advProgress = job as IPublishingJobProgressAdvanced;
                    if (advProgress != null)
                    {
                        JobProgress progress = advProgress.JobProgress;
                        args.Total = progress.BytesTotal;
                        args.Current = progress.BytesTransferred;

                        args.Percent = progress.Percent;
                    }
                    else
                    {
                        args.Percent = (int)(job.Progress * 100);
                    }

                    NotifyProgress.OnProgress(args);
                }
            }
            else if (propertyName == "State")
            {
                m_logger.LogInfo(String.Format("BackgroundWorkModified: '{0}': {1} -> {2}", job.Name, propertyName, job.State));
            }
            else
            {
                m_logger.LogInfo(String.Format("BackgroundWorkModified: '{0}': {1}", job.Name, propertyName));
            }
        }

        /// <summary>
        /// Only logs and releases the waiting thread; the failure itself is read afterwards from
        /// documentPublisher.Error.
        /// </summary>
        private void documentPublisher_BackgroundWorkFailed(IBackgroundWorker job)
        {
            m_logger.LogInfo(String.Format("BackgroundWorkFailed: {0}", job.Name));
            waitHandle_.Set();
        }

        private void documentPublisher_BackgroundWorkCompleted(IBackgroundWorker job)
        {
            m_logger.LogInfo(String.Format("BackgroundWorkCompleted: {0}", job.Name));
            waitHandle_.Set();
        }

        /// <summary>
        /// Defaults to 1 and is pushed to the S3 upload manager only when a bucket name is
        /// configured.
        /// </summary>
        private int m_numConcurrentRequests = 1;

        public int NumConcurrentRequests
        {
            get
            {
                return m_numConcurrentRequests;
            }
            set
            {
                m_numConcurrentRequests = value;
            }
        }
    }
}
