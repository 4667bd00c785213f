namespace Renmevik.ViewModel.Publisher
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Input;

    using Renmevik.Library.Base;
    using Renmevik.Model.Session;
    using Renmevik.ViewModel.Session;

    /// <summary>
    /// View model for upload destination selection
    /// </summary>
    public interface IUploadDestinationViewModel : System.ComponentModel.INotifyPropertyChanged,
        IViewModelBase, Renmevik.Windows.Input.ICommandBinding
    {
        #region Public Properties

        /// <summary>
        /// Get the view model for the channel list
        /// </summary>
        IUploadableChannelListerViewModel ChannelListerViewModel { get; }

        /// <summary>
        /// Get the destination collection
        /// </summary>
        IUploadableCollectionViewModel DestinationCollection { get; }

        /// <summary>
        /// Get the destination channel
        /// </summary>
        IUploadableChannelViewModel DestinationChannel { get; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Init view model with a context
        /// </summary>
        /// <param name="sessionContext"></param>
        void InitSessionContext(ISessionContext sessionContext);
        void SetDefaultDestination(long channelId, long collectionId);
        #endregion
        #region Public Events

        /// <summary>
        /// Gets any error that may have occured upon client's channel list retrieval
        /// </summary>
        Exception Error { get; set; }
        #endregion

        #region Public Commands

        /// <summary>
        /// Gets a value indicating whether we can upload to the destination
        /// </summary>
        bool CanUploadTo { get; }

        /// <summary>
        /// Gets the command link to SelectChannel
        /// </summary>
        ICommand SelectChannelCommand { get; }

        /// <summary>
        /// Gets the command link to SelectCollection
        /// </summary>
        ICommand SelectCollectionCommand { get; }
        #endregion
    }

    /// <summary>
    /// App channel viewmodel with associated upload information.
    /// </summary>
    public interface IUploadableChannelViewModel : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Get the url of the channel logo
        /// </summary>
        string ChannelLogoUrl { get; }

        /// <summary>
        /// Gets a value indicating whether we can upload to the channel
        /// </summary>
        bool CanUploadTo { get; }

        /// <summary>
        /// Gets a value indicating whether this channel is a trial of configuration
        /// </summary>
        bool IsTrialProxy { get; }

        /// <summary>
        /// Defines a unique ID for a channel
        /// </summary>
        long Id { get; }

        /// <summary>
        /// Get the channel name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Get the view model for the collection list
        /// </summary>
        IUploadableCollectionListerViewModel UploadableCollectionListViewModel { get; }

        #endregion

        void LoadPropertiesAsync();
    }

    /// <summary>
    /// App collection viewmodel with associated upload information.
    /// </summary>
    public interface IUploadableCollectionViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        /// Gets a unique Id for a collection.
        /// </summary>
        long Id { get; }
        /// <summary>
        /// Gets the collection name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the collection's parent channel Id
        /// </summary>
        long ParentChannelId { get; }

        #endregion
    }

    /// <summary>
    /// Viewmodel for listing all kind of APP channels.
    /// </summary>
    public interface IUploadableChannelListerViewModel : IContentListerWithPagingViewModel,
        IContentListerViewModel, INotifyPropertyChanged, IRefreshableViewModel, IServiceViewModel, ISearchViewModel
    {
        #region Public Commands

        /// <summary>
        /// Gets the command link to SelectChannel
        /// </summary>
        ICommand SelectChannelCommand { get; }
        #endregion

        #region Public Properties

        /// <summary>
        /// Get the selected channel
        /// </summary>
        IUploadableChannelViewModel SelectedChannel { get; set; }

        /// <summary>
        /// Channel Id selected by user, available once 
        /// SelectedChannel is fullfiled.
        /// </summary>
        long SelectedChannelId { get; set; }

        /// <summary>
        /// Get/set whether to list trial channel
        /// </summary>
        bool ListTrialChannel { get; set; }

        /// <summary>
        /// Gets the list of available channels
        /// </summary>
        List<IUploadableChannelViewModel> UploadableChannelList { get; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Init view model with a context
        /// </summary>
        /// <param name="sessionContext"></param>
        void InitSessionContext(ISessionContext sessionContext);
        bool ChainCollectionRetrieval { get; set; }
        #endregion

        #region Public Events

        /// <summary>
        /// Gets any error that may have occured upon client's channel list retrieval
        /// </summary>
        Exception Error { get; }
        #endregion
    }

    /// <summary>
    /// Viewmodel for listing channel collections.
    /// </summary>
    public interface IUploadableCollectionListerViewModel : IContentListerWithPagingViewModel,
        IContentListerViewModel, INotifyPropertyChanged, IRefreshableViewModel, IServiceViewModel, ISearchViewModel
    {
        #region Public Commands

        /// <summary>
        /// Gets the command link to SelectCollection
        /// </summary>
        ICommand SelectCollectionCommand { get; }

        /// <summary>
        /// Gets the command link to CreateCollection
        /// </summary>
        ICommand CreateCollectionCommand { get; }
        #endregion

        #region Public Properties

        /// <summary>
        /// Get the selected collection
        /// </summary>
        IUploadableCollectionViewModel SelectedCollection { get; set; }

        /// <summary>
        /// Collection Id selected by user, available once 
        /// SelectedCollection is fullfiled.
        /// </summary>
        long SelectedCollectionId { get; set; }

        /// <summary>
        /// Gets the list of available collections
        /// </summary>
        List<IUploadableCollectionViewModel> CollectionList { get; }
        #endregion

        #region Public Events

        /// <summary>
        /// Gets any error that may have occured upon client's collection list retrieval
        /// </summary>
        Exception Error { get; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Init view model with a context
        /// </summary>
        /// <param name="sessionContext"></param>
        void InitPresenterContext(ISessionContext sessionContext);
        #endregion
    }
}
