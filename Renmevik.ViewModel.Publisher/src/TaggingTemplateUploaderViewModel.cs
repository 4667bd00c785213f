/*
 * Drives the upload of a tagging template to a chosen channel. The constructor creates a
 * TaggingTemplateUploader job, wraps it in a PublishingJobViewModel for progress and control, and
 * creates an UploadDestinationViewModel whose channel list is paged. InitPresenterContext supplies
 * the session: it tracks the session's security token, creates a login view model if none was
 * given, and passes the session to the destination view model. Running PublishDocumentCommand with
 * a PITaggingTemplate assigns the token and channel id to the job, loads the template into it, and
 * starts the job when it is Ready and the channel accepts uploads. Deactivation cancels a busy
 * job.
 */
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library;
using Renmevik.Library.Publishing;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.ViewModel.Session;
using System.ComponentModel;
using System.Windows.Input;

namespace Renmevik.ViewModel.Publisher
{
    public class TaggingTemplateUploaderViewModel : DisposableViewModelBase, ITaggingTemplatePublisherViewModel
    {
        #region Private Members

        /// <summary>
        /// True only when InitPresenterContext created the login view model itself; a login view
        /// model set from outside is never disposed here.
        /// </summary>
        private bool m_disposeLoginViewModel = false;

        /// <summary>
        /// Page size handed to the channel lister's PagingViewModel; int.MaxValue is the largest
        /// value an int can hold.
        /// </summary>
        private const int itemPerPage = int.MaxValue;

        private Renmevik.ViewModel.Session.ILoginViewModel m_loginViewModel = null;
        private IPublishingJobViewModel m_publishingJobViewModel = null;
        private ITaggingTemplateUploader m_taggingTemplateUploaderJob = null;

        private IUploadDestinationViewModel m_uploadDestinationViewModel = null;

        private ISessionContext m_sessionContext = null;

        private PITaggingTemplate m_taggingTemplate = null;
        private ILoginSettings m_loginSettings = null;

        private bool m_isActive;

        #endregion

        #region Construction

        public TaggingTemplateUploaderViewModel()
        {
            m_isActive = false;

            m_taggingTemplateUploaderJob = new TaggingTemplateUploader();
            m_taggingTemplateUploaderJob.Logger = SystemUIHandler;

            m_uploadDestinationViewModel = new UploadDestinationViewModel(ContentPoolInfoServiceKind.TaggingTemplate);
            m_uploadDestinationViewModel.ChannelListerViewModel.PagingViewModel = new PagingViewModel(m_uploadDestinationViewModel.ChannelListerViewModel, itemPerPage);

            m_uploadDestinationViewModel.PropertyChanged += OnUploadDestinationPropertyChanged;

            m_publishingJobViewModel = new PublishingJobViewModel();
            m_publishingJobViewModel.PropertyChanged += OnPublishingViewModelPropertyChanged;
            // The job view model's handler is attached before the job is assigned, so the State
            // notification raised by the PublishingJob setter already reaches
            // OnPublishingViewModelPropertyChanged.
            m_publishingJobViewModel.PublishingJob = m_taggingTemplateUploaderJob;

            InitCommandBindings();
        }

        #endregion

        #region Public Properties

        public ICommand PublishDocumentCommand
        {
            get
            {
                return PublisherCommands.PublishDocumentCommand;
            }
        }
         

        public IPresenterItemTaggingTemplate SourceTaggingTemplate
        {
            set
            {
                // The handler comes off the previous template first, so only the current template
                // can trigger AssignTaggingPanelToJob.
                if (m_taggingTemplate != null)
                {
                    m_taggingTemplate.PropertyChanged -= m_taggingTemplate_PropertyChanged;
                }

                // Values that are not PITaggingTemplate become null, which clears the job's
                // template.
                m_taggingTemplate = value as PITaggingTemplate;

                if (m_taggingTemplate != null)
                {
                    m_taggingTemplate.PropertyChanged += m_taggingTemplate_PropertyChanged;
                }

                AssignTaggingPanelToJob();
            }
        }

        public ILoginViewModel LoginViewModel
        {
            get
            {
                return m_loginViewModel;
            }
            set
            {
                m_loginViewModel = value;
            }
        }

        public IPublishingJobViewModel PublishingJobViewModel
        {
            get
            {
                return m_publishingJobViewModel;
            }
        }

        public IUploadDestinationViewModel UploadDestinationViewModel
        {
            get
            {
                return m_uploadDestinationViewModel;
            }
        }

        #endregion

        #region Public Methods

        public void InitPresenterContext(ISessionContext sessionContext)
        {
            // The session manager subscription moves from the old context to the new one, so token
            // changes come only from the current session.
            if (m_sessionContext != null)
            {
                m_sessionContext.SessionManager.PropertyChanged -= OnSessionManagerPropertyChanged;
            }

            m_sessionContext = sessionContext;

            if (m_sessionContext != null)
            {
                m_sessionContext.SessionManager.PropertyChanged += OnSessionManagerPropertyChanged;
            }

            // A login view model is created only when none exists. LoginSettings set before this
            // call is applied to it, while settings set afterwards are only stored and not
            // forwarded.
            if (m_loginViewModel == null)
            {
                m_loginViewModel = new LoginViewModel(sessionContext);
                if (m_loginSettings != null)
                    m_loginViewModel.LoginSettings = m_loginSettings;
                m_disposeLoginViewModel = true;
            }

            if (m_sessionContext != null)
            {
                // The job starts with the session's current token; later changes arrive through
                // OnSessionManagerPropertyChanged.
                m_taggingTemplateUploaderJob.SecurityToken = m_sessionContext.SessionManager.SecurityToken;
            }

            m_uploadDestinationViewModel.InitSessionContext(sessionContext);
        }

        public ILoginSettings LoginSettings
        {
            set
            {
                m_loginSettings = value;
            }
            get
            {
                return m_loginSettings;
            }
        }

        public bool IsActive
        {
            get
            {
                return m_isActive;
            }
        }

        public void Activate(bool activate)
        {
            if (activate == true)
            {
                // Activating an already active instance does nothing; only the inactive-to-active
                // transition reaches the channel lister.
                if (!m_isActive)
                {
                    m_isActive = true;
                    UploadDestinationViewModel.ChannelListerViewModel.Activate(activate);
                }
            }
            else
            {
                // Deactivating cancels a job that is still Busy, then marks the instance inactive
                // and deactivates the channel lister even if it was already inactive.
                if (m_publishingJobViewModel != null && m_publishingJobViewModel.State == BackgroundWorkerState.Busy)
                {
                    m_publishingJobViewModel.Cancel();
                }

                m_isActive = false;
                UploadDestinationViewModel.ChannelListerViewModel.Activate(activate);
            }
        }

        #endregion

        #region DisposableViewModelBase Overrides

        protected override void DisposeDerived()
        {
            // Each owned object is unhooked before it is released, so no event source keeps
            // calling into this disposed instance.
            if (m_publishingJobViewModel != null)
            {
                m_publishingJobViewModel.PropertyChanged -= OnPublishingViewModelPropertyChanged;
                m_publishingJobViewModel.Dispose();
                m_publishingJobViewModel = null;
            }

            if (m_disposeLoginViewModel && m_loginViewModel != null)
            {
                m_loginViewModel.Dispose();
                m_loginViewModel = null;
            }

            if (m_uploadDestinationViewModel != null)
            {
                m_uploadDestinationViewModel.PropertyChanged -= OnUploadDestinationPropertyChanged;
                // The destination view model is handed a null session context instead of being
                // disposed.
                m_uploadDestinationViewModel.InitSessionContext(null);
                m_uploadDestinationViewModel = null;
            }

            if (m_sessionContext != null)
            {
                m_sessionContext.SessionManager.PropertyChanged -= OnSessionManagerPropertyChanged;
                m_sessionContext = null;
            }

            if (m_taggingTemplate != null)
            {
                m_taggingTemplate.PropertyChanged -= m_taggingTemplate_PropertyChanged;
                m_taggingTemplate = null;
            }

            if (m_taggingTemplateUploaderJob != null)
            {
                // The uploader job is dropped here but is neither disposed nor cancelled.
                m_taggingTemplateUploaderJob = null;
            }
        }

        #endregion

        #region Private Methods

        private void PublishDocument_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is PITaggingTemplate)
            {
                // Settings are synced before the template is assigned. The job then has the
                // current token and channel id, even if the destination handler skipped an update
                // while a previous run was busy.
                SyncJobSettings();
                SourceTaggingTemplate = e.Parameter as PITaggingTemplate;
                // The job starts only when it is Ready, a destination channel is chosen and that
                // channel reports CanUploadTo. Otherwise the command is still marked handled but
                // nothing runs, and a template loaded later through IsRetrieved is assigned
                // without starting the job.
                if (m_taggingTemplateUploaderJob.State == BackgroundWorkerState.Ready && UploadDestinationViewModel.DestinationChannel != null && UploadDestinationViewModel.DestinationChannel.CanUploadTo)
                    m_publishingJobViewModel.Resume();
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void PublishDocument_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Enabled for any PITaggingTemplate parameter; the destination and the job state are
            // checked only when the command runs.
            if (e.Parameter is PITaggingTemplate)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void InitCommandBindings()
        {
            AddLocalCommandBinding(PublishDocumentCommand, PublishDocument_Execute, PublishDocument_CanExecute);
        }

        private void AssignTaggingPanelToJob()
        {
            // A retrieved template is handed to the job as the result of Clone(), together with
            // the presenter context's media manager.
            if (m_taggingTemplate != null && m_taggingTemplate.IsRetrieved == true)
            {
                ITaggingTemplate clone = m_taggingTemplate.TaggingTemplate.Clone();
                m_taggingTemplateUploaderJob.TaggingTemplate = clone;
                m_taggingTemplateUploaderJob.MediaManager = m_taggingTemplate.PresenterContext.MediaManager;
            }
            else
            {
                // Without a retrieved template the job's template and media manager are cleared,
                // so it never keeps an earlier template while a load is pending.
                m_taggingTemplateUploaderJob.TaggingTemplate = null;
                m_taggingTemplateUploaderJob.MediaManager = null;

                if (m_taggingTemplate != null)
                {
                    // Asks the global cache to load the template; when the template's IsRetrieved
                    // changes, m_taggingTemplate_PropertyChanged calls this method again.
                    m_taggingTemplate.PresenterContext.GlobalCacheManager.LoadTaggingTemplate(m_taggingTemplate.ContentReference, null);
                }
            }
        }

        private void m_taggingTemplate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "IsRetrieved"))
            {
                AssignTaggingPanelToJob();
            }
        }

        private void OnSessionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, @"SecurityToken"))
            {
                // A running upload keeps the token it started with; SyncJobSettings picks up the
                // newest token before the next publish.
                if (m_taggingTemplateUploaderJob.State != BackgroundWorkerState.Busy)
                {
                    m_taggingTemplateUploaderJob.SecurityToken = (sender as ISessionManager).SecurityToken;
                }
            }
        }

        private void OnPublishingViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, @"State"))
            {
                switch ((sender as IPublishingJobViewModel).State)
                {
                    case BackgroundWorkerState.Completed:
                        break;
                    case BackgroundWorkerState.Cancelled:
                        break;
                }
            }
        }

        private void SyncJobSettings()
        {
            if (m_sessionContext != null)
            {
                m_taggingTemplateUploaderJob.SecurityToken = m_sessionContext.SessionManager.SecurityToken;
            }

            if (m_uploadDestinationViewModel != null && m_uploadDestinationViewModel.DestinationChannel != null)
            {
                m_taggingTemplateUploaderJob.TargetChannelId = m_uploadDestinationViewModel.DestinationChannel.Id;
            }
            else
            {
                // -1 is stored when no destination channel is chosen.
                m_taggingTemplateUploaderJob.TargetChannelId = -1;
            }
        }

        private void OnUploadDestinationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (m_taggingTemplateUploaderJob.State == BackgroundWorkerState.Busy)
            {
                // The target channel can't be changed during a publishing job
                return;
            }

            // Any property change of the destination view model lands here, not only a change of
            // DestinationChannel, and the id is simply re-read.
            if (UploadDestinationViewModel.DestinationChannel != null)
            {
                m_taggingTemplateUploaderJob.TargetChannelId = UploadDestinationViewModel.DestinationChannel.Id;
            }
            else
            {
                m_taggingTemplateUploaderJob.TargetChannelId = -1;
            }
        }

        #endregion
    }
}
