namespace Renmevik.ViewModel.Publisher
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Input;

    using Renmevik.Library.Publishing;
    using Renmevik.Model.Session;
    using Renmevik.ViewModel.Session;

    /// <summary>
    /// Common view model for publishing documents to a destination collection
    /// </summary>
    public interface IBasePublisherViewModel : IMainViewModel, IViewModelBase, Renmevik.Windows.Input.ICommandBinding, INotifyPropertyChanged, IDisposable
    {
        #region Public Commands

        /// <summary>
        /// Gets the command link to PublishDocument
        /// </summary>
        ICommand PublishDocumentCommand { get; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get/set the login view model
        /// </summary>
        ILoginViewModel LoginViewModel { get; set; }

        /// <summary>
        /// Gets the state of the publisher scheduler
        /// </summary>
        SchedulerState State { get; }

        /// <summary>
        /// Gets the destination of the upload
        /// </summary>
        IUploadDestinationViewModel UploadDestinationViewModel { get; }

        /// <summary>
        /// Gets the view model for editing the templated keywords
        /// </summary>
        ITemplatedKeywordListEditViewModel TemplatedKeywordsViewModel { get; }

        /// <summary>
        /// Gets or sets the login settings
        /// </summary>
        ILoginSettings LoginSettings { get; set; }

        /// <summary>
        /// Gets the publishing jobs
        /// </summary>
        IReadOnlyList<PublishingJobItem> PublishingJobs { get; }

        /// <summary>
        /// Gets the scheduler running the publishing jobs
        /// </summary>
        IDocumentPublisherScheduler PublisherScheduler { get; }

        /// <summary>
        /// Gets a value indicating whether we can publish
        /// </summary>
        bool CanPublish { get; }

        #endregion

        #region Public Methods and operators

        /// <summary>
        /// Initializes with a presenter context
        /// </summary>
        /// <param name="presenterContext"></param>
        void InitPresenterContext(ISessionContext presenterContext);

        /// <summary>
        /// Publish the documents
        /// </summary>
        void Publish();

        /// <summary>
        /// Cancel the publishing
        /// </summary>
        void Cancel();

        #endregion
    }
}
