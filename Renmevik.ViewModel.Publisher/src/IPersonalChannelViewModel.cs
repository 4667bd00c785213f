namespace Renmevik.ViewModel.Publisher
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    using Renmevik.DCPSecurity.Base;

    /// <summary>
    /// Successful personal channel creation
    /// </summary>
    public delegate void ChannelCreationSuccessEventHandler(object sender, long channelId);

    /// <summary>
    /// Unsuccessful personal channel creation
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="error"></param>
    public delegate void ChannelCreationFailEventHandler(object sender, Exception error);

    /// <summary>
    /// Exposes the <see cref="IPersonalChannelViewModel"/> interface
    /// Expected from all view model exposing a <see cref="IPersonalChannelViewModel"/>
    /// </summary>
    public interface IPersonalChannelViewModelProvider
    {
        /// <summary>
        /// The Personal Channel View Model
        /// </summary>
        IPersonalChannelViewModel PersonalChannelViewModel { get; }
    }

    /// <summary>
    /// View model for the channel information edition
    /// </summary>
    public interface IChannelCreationInfoViewModel : System.ComponentModel.INotifyPropertyChanged, IViewModelBase
    {
        #region Public Properties

        /// <summary>
        /// Get/set the channel name
        /// </summary>
        string ChannelName { get; set; }

        /// <summary>
        /// Channel name validator
        /// </summary>
        Renmevik.Common.ISyntaxValidator ChannelNameValidator { get; }

        /// <summary>
        /// Get/set the name of the default collection
        /// </summary>
        string DefaultCollectionName { get; set; }

        /// <summary>
        /// Collection name validator
        /// </summary>
        Renmevik.Common.ISyntaxValidator CollectionNameValidator { get; }

        /// <summary>
        /// Get/set the channel description
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Get the supported audiences
        /// </summary>
        string[] SupportedAudience { get; }

        /// <summary>
        /// Get/set the audience
        /// </summary>
        string Audience { get; set; }

        /// <summary>
        /// Get/set the audience code
        /// </summary>
        string AudienceCode { get; set; }

        /// <summary>
        /// Gets or sets the client application associated with the channel
        /// </summary>
        ClientAppInfo ClientAppInfo { get; set; }

        /// <summary>
        /// Gets a value indicating whether the content is valid for the given syntax
        /// </summary>
        bool IsValid { get; }

        #endregion
    }

    /// <summary>
    /// Viewmodel for provisionning a personal channel.
    /// </summary>
    public interface IPersonalChannelViewModel : System.ComponentModel.INotifyPropertyChanged, IViewModelBase, Renmevik.Windows.Input.ICommandBinding
    {
        /// <summary>
        /// Event raised when the channel is successfully created.
        /// </summary>
        event ChannelCreationSuccessEventHandler ChannelCreated;

        /// <summary>
        /// Event raised when the channel is not successfully created.
        /// </summary>
        event ChannelCreationFailEventHandler ChannelCreationFailed;

        #region Public Properties

        /// <summary>
        /// Gets the url to the channel logo
        /// </summary>
        string ChannelLogoUrl { get; }

        /// <summary>
        /// Gets a value indicating whether a personal channel already exists
        /// </summary>
        bool HasPersonalChannel { get; }

        /// <summary>
        /// Gets the channel Id for an existing channel
        /// </summary>
        long ChannelId { get; }

        /// <summary>
        /// Gets the channel name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the channel's view model
        /// </summary>
        IChannelCreationInfoViewModel ChannelCreationInfoViewModel { get; }

        /// <summary>
        /// Gets the command link to CreatePersonalChannel
        /// </summary>
        ICommand CreatePersonalChannelCommand { get; }

        /// <summary>
        /// Gets a value indicating whether we can create the channel
        /// </summary>
        bool CanCreate { get; }
        #endregion

        #region Public Methods and operators

        /// <summary>
        /// Create the channel
        /// </summary>
        void Create();
        #endregion

        #region Public Events
        
        /// <summary>
        /// Gets or sets any error that may have occured upon channel creation
        /// </summary>
        Exception Error { get; set; }

        /// <summary>
        /// Gets whether we are currently creating the channel
        /// </summary>
        bool IsCreatingChannel { get; }
        #endregion
    }
}
