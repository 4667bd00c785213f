namespace Renmevik.ViewModel.Publisher
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    using Renmevik.Library.Base;
    using Renmevik.Library.Publishing;
    using Renmevik.Model.Presenter;
    using Renmevik.Model.Session;
    using Renmevik.ViewModel.Session;

    /// <summary>
    /// Interface for media less entry point
    /// </summary>
    public interface IMedialessPublisherViewModel : IMainViewModel, IViewModelBase, Renmevik.Windows.Input.ICommandBinding, INotifyPropertyChanged, IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Get/set the login view model
        /// </summary>
        ILoginViewModel LoginViewModel { get; set; }

        /// <summary>
        /// Gets the publishing jobs
        /// </summary>
        IPublishingJobViewModel PublishingJobViewModel { get; }

        /// <summary>
        /// Gets the destination of the upload
        /// </summary>
        IUploadDestinationViewModel UploadDestinationViewModel { get; }

        /// <summary>
        /// Gets or sets the login settings
        /// </summary>
        ILoginSettings LoginSettings { get; set; }
        #endregion

        #region Public Commands

        /// <summary>
        /// Gets the command link to PublishDocument
        /// </summary>
        ICommand PublishDocumentCommand { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes with a presenter context
        /// </summary>
        /// <param name="presenterContext"></param>
        void InitPresenterContext(ISessionContext presenterContext);

        #endregion
    }
}
