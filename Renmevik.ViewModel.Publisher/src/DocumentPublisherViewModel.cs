using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Renmevik.Library.Base;
using Renmevik.Library;
using Renmevik.Windows.Input;
using Renmevik.Library.Publishing;
using System.Windows.Input;
using Renmevik.ViewModel.Session;
using Renmevik.Common;
using Renmevik.Model.Session;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Presenter;
using PIMatch = Renmevik.Model.LocalPresenter.PIMatch;

namespace Renmevik.ViewModel.Publisher
{
    public class DocumentPublisherViewModel : DisposableViewModelBase,  IDocumentPublisherViewModel
    {
        public DocumentPublisherViewModel()
        {
            m_isActive = false;

            // Hook to the publisher scheduler
            DocumentPublisherScheduler.Instance.Logger = SystemUIHandler;
            DocumentPublisherScheduler.Instance.PublishingJobCompleted += OnPublishingJobCompleted;
            DocumentPublisherScheduler.Instance.PropertyChanged += OnPublisherSchedulerPropertyChanged;



            // Init the upload destination
            m_uploadDestinationViewModel = new UploadDestinationViewModel();
            m_uploadDestinationViewModel.ChannelListerViewModel.PagingViewModel = new PagingViewModel(m_uploadDestinationViewModel.ChannelListerViewModel, itemPerPage);
            m_uploadDestinationViewModel.PropertyChanged += OnUploadDestinationPropertyChanged;


            m_channelTemplatedKeywordsViewModel = new ChannelTemplatedKeywordListEditViewModel();
            m_channelTemplatedKeywordsViewModel.PropertyChanged += OnChannelTemplatedKeywordsViewModelPropertyChanged;
            m_channelTemplatedKeywordsViewModel.MatchKeywordEditViewModel.PropertyChanged += OnMatchKeywordEditViewModelPropertyChanged;

            InitCommandBindings();


        }

        #region DocumentPublisherViewModel members and properties

        #region IDocumentPublisherViewModel Members

        public ICommand PublishDocumentCommand
        {
            get { return PublisherCommands.PublishDocumentCommand; }
        }

        public IPresenterItemMatch SourceDocument
        {
            set
            {                
                m_sourceMatches = new Renmevik.Model.LocalPresenter.PIMatch[] { value as Renmevik.Model.LocalPresenter.PIMatch };
                RaisePropertyChanged("CanPublish");
            }
        }

        public IPresenterItemMatch[] SourceDocuments
        { 
            set 
            {
                // extract pimatch from interface
                m_sourceMatches = new Renmevik.Model.LocalPresenter.PIMatch[value.Length];
                int index = 0;
                foreach (IPresenterItemMatch match in value)
                {
                    m_sourceMatches[index] = value[index++] as Renmevik.Model.LocalPresenter.PIMatch;
                  
                }
                RaisePropertyChanged("CanPublish");
                
            }
        }
       
        /// <summary>
        /// Singleton used for publishing a document
        /// </summary>
        public IDocumentPublisherScheduler PublisherScheduler
        {
            get { return DocumentPublisherScheduler.Instance; }
        }

        /// <summary>
        /// ViewModel for Login State
        /// </summary>
        public ILoginViewModel LoginViewModel
        {
            get { return m_loginViewModel; }
            set { m_loginViewModel = value; }
        }

        /// <summary>
        /// Metadata for the upload destination list
        /// </summary>
        public IUploadDestinationViewModel UploadDestinationViewModel
        {
            get { return m_uploadDestinationViewModel; }
        }

        /// <summary>
        /// Keyword template metadata for the selected upload destination
        /// </summary>
        public ITemplatedKeywordListEditViewModel TemplatedKeywordsViewModel
        {
            get { return m_channelTemplatedKeywordsViewModel.MatchKeywordEditViewModel; }
        }


        public IReadOnlyList<PublishingJobItem> PublishingJobs
        {
            get { return DocumentPublisherScheduler.Instance.PublishingJobs; }
        }

        public SchedulerState State
        {
            get { return DocumentPublisherScheduler.Instance.State; }
        }

        /// <summary>
        /// Readiness to publish
        /// </summary>
        public bool CanPublish
        {
            get
            {
                // check for SourceObject
                if (m_sourceMatches == null ||
                    m_sourceMatches.Length == 0)
                {
                    return false;
                }

                // Cannot publish if upload destination vm is null
                if (UploadDestinationViewModel == null)
                    return false;

                // Cannot publish if templated keywords  vm is null
                if (TemplatedKeywordsViewModel == null)
                    return false;

                // Can upload if an actual upload site has been picked, and has a collection to upload to
                bool hasDestination = UploadDestinationViewModel.CanUploadTo &&
                            UploadDestinationViewModel.DestinationCollection != null; 

                bool isValidKeywords = TemplatedKeywordsViewModel.IsValid;

                return hasDestination  && isValidKeywords;
            }
        }

        /// <summary>
        /// Method used to kickstart the actual publishing.
        /// </summary>
        public void Publish()
        {
            SchedulePublishingJob();
        }

        /// <summary>
        /// Cancels all jobs, in progress or queued, that this instance has scheduled on the
        /// Publisher Scheduler
        /// </summary>
        public void Cancel()
        {
            DocumentPublisherScheduler.Instance.Cancel();
        }
        /// <summary>
        /// Scope the exporter to a specific Renmevik Presenter via the SessionContext
        /// </summary>
        /// <param name="sessionContext"></param>
        public void InitPresenterContext(ISessionContext sessionContext)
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

            // We only create a login if one has not already been provided, in which case we creat one referring to the SessionManager
            // as source of login information
            if (m_loginViewModel == null)
            {
                m_loginViewModel = new LoginViewModel(sessionContext);
                if (m_loginSettings != null)
                {
                    m_loginViewModel.LoginSettings = m_loginSettings;
                    
                }
                m_disposeLoginViewModel = true;
            }

            // Update all the context-aware children
            m_uploadDestinationViewModel.InitSessionContext(sessionContext);
            m_channelTemplatedKeywordsViewModel.InitSessionContext(sessionContext);
        }

        /// <summary>
        /// Credentials for source collection and object for all future uploads sent through DocumentPublisher
        /// </summary>
        public ILoginSettings LoginSettings
        {
            get { return m_loginSettings; }
            set { m_loginSettings = value; }
        }

        /// <summary>
        /// Indicates that the selected publishing destination has templated keywords to fill out
        /// </summary>
        public bool HasKeywordTemplates
        {
            get { return m_channelTemplatedKeywordsViewModel.IsReady &&
                    m_channelTemplatedKeywordsViewModel.MatchKeywordEditViewModel.HasTemplates; }
        }

        /// <summary>
        /// Flag indicating the vm is active
        /// </summary>
        public bool IsActive
        {
            get { return m_isActive; }
        }

        /// <summary>
        /// Method to activate the controls pane so that interaction 
        /// controls can be loaded and active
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
                    m_uploadDestinationViewModel.ChannelListerViewModel.Activate(true);
                   
                }

               
            }
            else
            {
                // Cancel any live upload job as well
                if (DocumentPublisherScheduler.Instance.State != SchedulerState.NotRunning)
                {
                    DocumentPublisherScheduler.Instance.Cancel();
                }

                m_isActive = false;
                m_uploadDestinationViewModel.ChannelListerViewModel.Activate(false);
            }
        }
        #endregion

        #region Private Methods and Members

        // No. of items per page
        const Int32 itemPerPage = Int32.MaxValue;

        /// <summary>
        /// Flag if we create the login viewmodel.
        /// </summary>
        private bool m_disposeLoginViewModel;

        /// <summary>
        /// Login viewmodel that will activate the Webview for login
        /// </summary>
        private ILoginViewModel m_loginViewModel;

        /// <summary>
        /// Metadata for the upload destination list
        /// </summary>
        private IUploadDestinationViewModel m_uploadDestinationViewModel;

        /// <summary>
        /// Templates for selected channel
        /// </summary>
        private ChannelTemplatedKeywordListEditViewModel m_channelTemplatedKeywordsViewModel;

        /// <summary>
        /// CMS Login information
        /// </summary>
        private ILoginSettings m_loginSettings;

        /// <summary>
        /// Current renmevik session context object instance
        /// </summary>
        private ISessionContext m_sessionContext;
        
        /// <summary>
        /// Flag indicating the vm is active
        /// </summary>
        private bool m_isActive;

        Renmevik.Model.LocalPresenter.PIMatch[] m_sourceMatches;

        /// <summary>
        /// Publish Document command handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PublishDocument_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is PIMatch)
            {
                SourceDocument = e.Parameter as PIMatch;
                if (CanPublish)
                    Publish();
                e.Handled = true;
            }
            else
                e.Handled = false;
        }

        /// <summary>
        /// Publish Document command availability handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PublishDocument_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is PIMatch)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }


        /// <summary>
        /// Initialize Commands and Bindings
        /// </summary>
        void InitCommandBindings()
        {
            // Bind the Publish Document command
            this.AddLocalCommandBinding(PublishDocumentCommand,
                                        PublishDocument_Execute,
                                        PublishDocument_CanExecute);
        }





        /// <summary>
        /// Creates and schedules a PublishingJob for the document, using the
        /// chosen channel information
        /// </summary>
        private void SchedulePublishingJob()
        {
            if (m_sourceMatches == null || m_sourceMatches.Length == 0)
                return;
            foreach (Renmevik.Model.LocalPresenter.PIMatch match in m_sourceMatches)
            {
                SchedulePublishingJobFor(match);
            }
        }

        /// <summary>
        /// Perform scheduling
        /// </summary>
        /// <param name="match"></param>
        private void SchedulePublishingJobFor(IPresenterItemMatch match)
        {

            match.PropertyChanged += OnSourceMatchPropertyChanged;

            // Ensure there's a document associated with the match, otherwise wait until it becomes available
            var document  = (match as Renmevik.Model.LocalPresenter.PIMatch).Match;
            if (document == null)
                return;
            else
                match.PropertyChanged -= OnSourceMatchPropertyChanged;

            // Publish the document
            long destination = UploadDestinationViewModel.DestinationCollection.Id;
            long destinationChannel = UploadDestinationViewModel.DestinationChannel.Id;

            KeywordList content_Keywords = TemplatedKeywordsViewModel?.Keywords;

            Renmevik.Library.Publishing.DocumentPublisherScheduler.Instance.SchedulePublishingFor(document as Document, destination, destinationChannel, content_Keywords);
        }

        /// <summary>
        /// Watches for changes in the match and schedules the publishing job after match has been retrieved
        /// and presentation has been set.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSourceMatchPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "IsRetrieved"))
            {
                SchedulePublishingJobFor(sender as IPresenterItemMatch);
            }
        }


        private void OnSessionManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            BindableObject.IsProperty(sender, e, "SecurityToken");
        }

        private void OnPublisherSchedulerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "State"))
            {
                this.RaisePropertyChanged("State");
            }
            else if (BindableObject.IsProperty(sender, e, "PublishingJobs"))
            {
                this.RaisePropertyChanged("PublishingJobs");
            }
        }


        void OnPublishingJobCompleted(IDocumentPublisher job)
        {
            // Save the associated new RemoteDocumentURL
            // on the matching source media

            // So the saving is still not ideal but we do match on the
            // source and local matches so we shouldn't lose much occurrences
            // however if the file is removed after a second attempted publish
            // it might lose the association.
            if (m_sourceMatches == null)
                return;
            foreach (Renmevik.Model.LocalPresenter.PIMatch match in m_sourceMatches)
            {
                if (match != null && match.ContentReference.MatchId == (job.Document as IDocument).Id)
                {
                    match.WebUrl = job.RemoteDocumentURL;
                    match.UpdateDB(PresenterItemPropertyEnum.Url);
                }
            }
        }
        

        /// <summary>
        /// Determines the latest destination choice made
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnUploadDestinationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("CanPublish");
            
            // Kick keyword templates for a change in destination channel
            if (BindableObject.IsProperty(sender, e, "DestinationChannel") &&
                m_uploadDestinationViewModel.DestinationChannel != null)
            {
                try
                {
                    await m_channelTemplatedKeywordsViewModel.BuildForPoolAsync(m_uploadDestinationViewModel.DestinationChannel.Id);
                }
                catch (Exception exception)
                {
                    Renmevik.Component.ReporterLib.LogHelper.LogException(SystemUIHandler, "Failed retrieving the keyword templates of the channel", exception);
                }
            }
        }



        private void OnChannelTemplatedKeywordsViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "IsReady"))
            {
                // Forward has templates
                RaisePropertyChanged("HasKeywordTemplates");
            }
        }

        private void OnMatchKeywordEditViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "IsValid"))
            {
                RaisePropertyChanged("CanPublish");
            }
        }

        #endregion

        #region Dispose Method

        protected override void DisposeDerived()
        {

            if (m_disposeLoginViewModel && m_loginViewModel != null)
            {
                m_loginViewModel.Dispose();
                m_loginViewModel = null;
            }

            if (m_uploadDestinationViewModel != null)
            {
                m_uploadDestinationViewModel.PropertyChanged -= OnUploadDestinationPropertyChanged;
                m_uploadDestinationViewModel.InitSessionContext(null);
                m_uploadDestinationViewModel = null;
            }
            if (m_sessionContext != null)
            {
                m_sessionContext.SessionManager.PropertyChanged -= OnSessionManagerPropertyChanged;
                m_sessionContext = null;
            }

            // Remove source media matches
            if (m_sourceMatches != null)
            {
                foreach (Renmevik.Model.LocalPresenter.PIMatch match in m_sourceMatches)
                {
                    if (match != null)
                        match.PropertyChanged -= OnSourceMatchPropertyChanged;
                }
                m_sourceMatches = null;
            }

            // Release the publisher scheduler
            Renmevik.Library.Publishing.DocumentPublisherScheduler.Instance.Clear();
            Renmevik.Library.Publishing.DocumentPublisherScheduler.Instance.PublishingJobCompleted -= OnPublishingJobCompleted;
            Renmevik.Library.Publishing.DocumentPublisherScheduler.Instance.PropertyChanged -= OnPublisherSchedulerPropertyChanged;
        }


        #endregion
        #endregion

    }
}
