using System.Collections.Generic;
using System.Collections.ObjectModel;

using Renmevik.Common;
using Renmevik.Windows.Input;
using System.Windows.Input;
using Renmevik.Library.Base;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Publishing;
using Renmevik.ViewModel.Session;
using System.Windows.Controls;
using Renmevik.Model.Session;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Library;

namespace Renmevik.ViewModel.Publisher
{
    public class DocumentImporterViewModel : DisposableViewModelBase,  IDocumentImporterViewModel
    {
        /// <summary>
        /// Creates a DocumentImporterViewModel giving it a reference to a PresenterItemFactory
        /// </summary>
        /// <param name="presenterItemFactory"></param>
        public DocumentImporterViewModel(IPresenterItemFactory presenterItemFactory)
        {
            m_isActive = false;

            m_presenterItemFactory = Guard.ArgumentNull<IPresenterItemFactory>("PresenterItemFactory", presenterItemFactory);
            // Create Multi Document importer Job
            m_documentImporterJob = new MultiDocumentImporter(presenterItemFactory);
            m_documentImporterJob.Logger = SystemUIHandler;

            // Create a PublishingJobViewModel to encapsulate
            m_publishingJobViewModel = new PublishingJobViewModel();
            m_publishingJobViewModel.PropertyChanged += OnPublishingViewModelPropertyChanged;
            m_publishingJobViewModel.PublishingJob = m_documentImporterJob;

            // Init the Ui Commands Bindings
            InitCommandBindings();

        }

        #region DocumentImporterViewModel members and properties

        #region IDocumentImporterViewModel Members
        /// <summary>
        /// The command bindable to UI
        /// </summary>
        public ICommand ImportDocumentCommand
        {
            get { return PublisherCommands.ImportDocumentCommand; }
        }

        /// <summary>
        /// The reference source of the document to import
        /// </summary>
        public DCPReference Source
        {
            get { return m_documentImporterJob.Sources != null ? m_documentImporterJob.Sources[0] : null; }
            set { m_documentImporterJob.Sources = new DCPReference[] { value }; }
        }

        /// <summary>
        /// The references source of the document to import
        /// </summary>
        public DCPReference[] Sources
        {
            get { return m_documentImporterJob.Sources; }
            set { m_documentImporterJob.Sources = value; }
        }

        /// <summary>
        /// ICollection ID of the destination for the document.
        /// </summary>
        public long DestinationCollection
        {
            get { return m_documentImporterJob.DestinationCollection; }
            set { m_documentImporterJob.DestinationCollection = value; }
        }

        /// <summary>
        /// ViewModel interface to the Login state
        /// </summary>
        public ILoginViewModel LoginViewModel
        {
            get { return m_loginViewModel; }
        }

        /// <summary>
        /// ViewModel interface to the Job processing
        /// </summary>
        public IPublishingJobViewModel PublishingJobViewModel
        {
            get { return m_publishingJobViewModel; }
        }

        /// <summary>
        /// Flag indicating that the presentation should be downloaded also
        /// </summary>
        public bool DownloadMedia
        {
            get
            {
                // Always importing presentation media since media conversion is required
                return true;
            }
            set { }
        }

        /// <summary>
        /// Scopes the document importer to a specific Renmevik Session
        /// </summary>
        /// <param name="sessionContext"></param>
        public void InitSessionContext(ISessionContext sessionContext)
        {
            if (m_sessionContext != null)
            {
                m_sessionContext.SessionManager.PropertyChanged -= OnSessionManagerPropertyChanged;
            }

            m_sessionContext = sessionContext;

            if (m_sessionContext != null)
            {
                m_sessionContext.SessionManager.PropertyChanged += OnSessionManagerPropertyChanged;
            }

            if (m_loginViewModel != null)
            {
                m_loginViewModel.Dispose();
            }

            m_loginViewModel = new LoginViewModel(sessionContext);
            if (m_loginSettings != null)
            {
                m_loginViewModel.LoginSettings = m_loginSettings;

            }


            // Set the importer SessionManager 
            if (m_sessionContext != null)
                m_documentImporterJob.SessionManager = m_sessionContext.SessionManager;
        }

        /// <summary>
        /// Credentials to use for destination Channel / Collection
        /// </summary>
        public ILoginSettings LoginSettings
        {
            get { return m_loginSettings; }
            set { m_loginSettings = value; }
        }

        /// <summary>
        /// The existing destination match in the current Presenter if any. If non-existent, will be null.
        /// </summary>
        public IPresenterItemMatch DestinationMatch
        {
            get { return m_destinationMatch; }
        }

        /// <summary>
        /// Flag indicating the view model is active
        /// </summary>
        public bool IsActive
        {
            get { return m_isActive; }
        }

        /// <summary>
        /// Method to activate the import pane
        /// </summary>
        /// <param name="activate"> Flag indicating the view model should activate</param>
        public void Activate(bool activate)
        {
            if (activate)
            {
                // If we're already active, ignore vs. double-activating
                if (m_isActive == false)
                {
                    m_isActive = true;
                }
            }
            else
            {
                // Cancel any live download job as well
                if (PublishingJobViewModel != null &&
                    PublishingJobViewModel.PublishingJob.IsAlive)
                {
                    PublishingJobViewModel.Cancel();
                }

                m_isActive = false;
            }
        }
        #endregion

        #region Private Methods and Members

        /// <summary>
        /// publishing job viewmodel
        /// </summary>
        private IPublishingJobViewModel m_publishingJobViewModel;

        /// <summary>
        /// Document importerjob object instance.
        /// </summary>
        private MultiDocumentImporter m_documentImporterJob;

        /// <summary>
        /// Login viewmodel
        /// </summary>
        private ILoginViewModel m_loginViewModel;

        /// <summary>
        /// client login settings
        /// </summary>
        private ILoginSettings m_loginSettings;

        /// <summary>
        /// Current renmevik session context object instance
        /// </summary>
        private ISessionContext m_sessionContext;

        /// <summary>
        /// Flag indicating the view model is active
        /// </summary>
        private bool m_isActive;

        /// <summary>
        /// Destination match supplied by app
        /// </summary>
        private PIMatch m_destinationMatch;

        /// <summary>
        /// Presenter factory set to with match
        /// </summary>
        private IPresenterItemFactory m_presenterItemFactory;

        /// <summary>
        ///  Imports a shared document into the user's Video Library.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ImportDocument_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is DCPReference)
            {
                Source = e.Parameter as DCPReference;
                if (m_documentImporterJob.State == BackgroundWorkerState.Ready)
                    PublishingJobViewModel.Resume();
                e.Handled = true;
            }
            else
                e.Handled = false;

        }

        /// <summary>
        /// event handler for command execution
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportDocument_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is DCPReference)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        /// <summary>
        /// Initialize Commands and Bindings
        /// </summary>
        void InitCommandBindings()
        {
            // Bind the Import command
            this.AddLocalCommandBinding(ImportDocumentCommand,
                                        ImportDocument_Execute,
                                        ImportDocument_CanExecute);
        }

        #region PropertyChanged listeners

        /// <summary>
        /// Watches for changes to the destination match
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDestinationMatchPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            BindableObject.IsProperty(sender, e, "IsRetrieved");
        }

        /// <summary>
        /// Watches for changes in the Session manager
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSessionManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "SecurityToken") && !m_documentImporterJob.IsAlive)
                m_documentImporterJob.SessionManager = sender as ISessionManager;
        }

        /// <summary>
        /// Watches for changes in the publishing job viewmodel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPublishingViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "State") && PublishingJobViewModel.State == BackgroundWorkerState.Completed && m_documentImporterJob.Documents.Count != 0)
            {
                if (m_destinationMatch != null)
                    m_destinationMatch.PropertyChanged -= OnDestinationMatchPropertyChanged;
                m_destinationMatch = m_documentImporterJob.Documents[m_documentImporterJob.Documents.Count - 1] as PIMatch;
                m_destinationMatch.PropertyChanged += OnDestinationMatchPropertyChanged;
                RaisePropertyChanged("DestinationMatch");
            }
        }

        #endregion

        #endregion

        #region Dispose Method

        /// <summary>
        /// Dispose member well
        /// </summary>
        protected override void DisposeDerived()
        {

            if (PublishingJobViewModel != null)
            {
                PublishingJobViewModel.PropertyChanged -= OnPublishingViewModelPropertyChanged;
                m_publishingJobViewModel.Dispose();
                m_publishingJobViewModel = null;
            }




            if (m_loginViewModel != null)
            {
                m_loginViewModel.Dispose();
                m_loginViewModel = null;
            }

            if (m_sessionContext != null)
            {
                m_sessionContext.SessionManager.PropertyChanged -= OnSessionManagerPropertyChanged;
                m_sessionContext = null;
            }

            if (m_destinationMatch != null)
            {
                m_destinationMatch.PropertyChanged -= OnDestinationMatchPropertyChanged;
                m_destinationMatch = null;
            }

            if (m_documentImporterJob != null)
            {
                m_documentImporterJob.Sources = null;
                m_documentImporterJob = null;
            }
        }


        #endregion
        #endregion


    }
}
