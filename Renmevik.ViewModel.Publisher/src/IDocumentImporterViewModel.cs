namespace Renmevik.ViewModel.Publisher
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    using Renmevik.Library.Base;
    using Renmevik.Model.Presenter;
    using Renmevik.Model.Session;
    using Renmevik.ViewModel.Session;
    using Renmevik.Common;

    public interface IDocumentImporterViewModel : IMainViewModel, IViewModelBase, Renmevik.Windows.Input.ICommandBinding, INotifyPropertyChanged, IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Get the document to publish
        /// </summary>
        DCPReference Source { get; set; }

        /// <summary>
        /// Gets the source (when a publish multiple version is used)
        /// </summary>
        DCPReference[] Sources { get; set; }

        /// <summary>
        /// Gets/Sets the destination collection Id
        /// </summary>
        long DestinationCollection { get; set; }

        /// <summary>
        /// Get the login view model
        /// </summary>
        ILoginViewModel LoginViewModel { get; }

        /// <summary>
        /// Get the view model for tracking publishing jobs
        /// </summary>
        IPublishingJobViewModel PublishingJobViewModel { get; }

        /// <summary>
        /// Get/set the login settings
        /// </summary>
        ILoginSettings LoginSettings { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to download the associated media
        /// </summary>
        bool DownloadMedia { get; set; }

        /// <summary>
        /// Gets the presenetr item matched by the source
        /// </summary>
        IPresenterItemMatch DestinationMatch { get; }

        #endregion

        #region Public Commands

        /// <summary>
        /// Gets the command link to DownloadContent
        /// </summary>
        ICommand ImportDocumentCommand { get; }

        #endregion

        #region Public Methods and operators

        /// <summary>
        /// Initializes with a session context
        /// </summary>
        /// <param name="sessionContext"></param>
        void InitSessionContext(ISessionContext sessionContext);

       
        #endregion
    }
}
