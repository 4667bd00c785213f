namespace Renmevik.ViewModel.Publisher
{
    using System;
    using System.ComponentModel;

    using Renmevik.DCPSecurity.Base;

    /// <summary>
    /// Possible channel type
    /// </summary>
    public enum ChannelType
    {
        Undefined,
        FreeChannel,
        StandardChannel,
        PremiumChannel
    }

    /// <summary>
    /// View model for channel manager
    /// </summary>
    public interface IChannelManagerViewModel : System.ComponentModel.INotifyPropertyChanged
    {

        #region Public Properties

        /// <summary>
        /// Gets the command link to CreateCollection
        /// </summary>
        System.Windows.Input.ICommand CreateCollectionCommand { get; }

        /// <summary>
        /// Gets the command link to CreatePersonalAccess
        /// </summary>
        System.Windows.Input.ICommand CreatePersonalAccessCommand { get; }

        /// <summary>
        /// Event raised when a collection has been created.
        /// </summary>
        event EventHandler CollectionCreated;

        /// <summary>
        /// Event raised when a personal access has been created.
        /// </summary>
        event EventHandler PersonalAccessCreated;

        /// <summary>
        /// Gets the channel Id
        /// </summary>
        long Id { get; }

        /// <summary>
        /// Gets the channel name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the channel logo url
        /// </summary>
        string ChannelLogoUrl { get; }

        /// <summary>
        /// Gets if we can upload documents to this channel
        /// </summary>
        bool CanUploadTo { get; }

        /// <summary>
        /// Gets whether this channel service supports media tagging
        /// </summary>
        bool SupportsTaggingService { get; }

        /// <summary>
        /// Gets the channel availability status
        /// </summary>
        ChannelStatusStateEnum ChannelStatus { get; }

        /// <summary>
        /// Gets the currently consumed quota in Bytes
        /// </summary>
        long CurrentQuotaInBytes { get; }

        /// <summary>
        /// Gets the maixmal quota in Bytes
        /// </summary>
        long MaximalQuotaInBytes { get; }

        /// <summary>
        /// Gets the percentage of quota reached
        /// </summary>
        long PercentQuota { get; }

        /// <summary>
        /// Gets if we can initiate a quota extension request
        /// </summary>
        bool CanExpandQuota { get; }

        /// <summary>
        /// Gets the channel expiration date
        /// </summary>
        DateTime ExpirationDate { get; }

        /// <summary>
        /// Gets if we can initiate a validity extension request
        /// </summary>
        bool CanExtendValidity { get; }

        /// <summary>
        /// Gets if we can initiate a feature extension request
        /// </summary>
        bool CanExtendFeatures { get; }

        /// <summary>
        /// Gets whether we can initiate the creation of a new collection
        /// </summary>
        bool CanCreateCollection { get; }

        /// <summary>
        /// Gets whether we can initiate the creation of a new personal access
        /// </summary>
        bool CanCreatePersonalAccess { get; }

        /// <summary>
        /// Gets whether we are currently retrieving the channel data
        /// </summary>
        bool IsRetrievingData { get; }

        /// <summary>
        /// Gets whether we are currenly creating a collection
        /// </summary>
        bool IsCreatingCollection { get; }

        /// <summary>
        /// Gets or sets any error that may have occured upon channel management
        /// </summary>
        Exception Error { get; set; }

        #region Invitation information

        /// <summary>
        /// Gets the channel owner's name
        /// </summary>
        string ChannelOwnerName { get; }
        
        /// <summary>
        /// Gets the channel owner's invitation url (for the email)
        /// </summary>
        string ChannelOwnerEmailUrl { get; }

        /// <summary>
        /// Gets the channel owner's email
        /// </summary>
        string ChannelOwnerEmail { get; }

        #endregion

        #region Urls

        /// <summary>
        /// Gets the management channel url
        /// </summary>
        string ManageChannelUrl { get; }

        /// <summary>
        /// Gets the upgrade channel url
        /// </summary>
        string UpgradeChannelUrl { get; }
        
        #endregion

        #region channel types

        /// <summary>
        /// Gets the channel type
        /// </summary>
        ChannelType ChannelType { get; }

        /// <summary>
        /// Gets whether this channel is a free one
        /// </summary>
        bool IsFreeChannel { get; }

        #endregion

        /// <summary>
        /// Get the collection creation view model
        /// </summary>
        ICollectionCreationInfoViewModel CollectionCreationInfo { get; }

        /// <summary>
        /// Get the personal access creation view model
        /// </summary>
        IPersonalAccessCreationInfoViewModel PersonalAccessCreationInfo { get; }

        /// <summary>
        /// Get the list of allowed collection access types
        /// </summary>
        CollectionAccessTypeEnum[] AllowedCollectionAccessTypes { get; }

        #endregion

        #region Public Methods and operators

        /// <summary>
        /// Reload the channel info
        /// </summary>
        void Refresh();

        /// <summary>
        /// Create the collection
        /// </summary>
        void CreateCollection();

        /// <summary>
        /// Create a personal access (this can be a new named user or a guest)
        /// </summary>
        void CreatePersonalAccess();
        #endregion

    }

    /// <summary>
    /// Exposes the <see cref="IChannelManagerViewModel"/> interface
    /// </summary>
    public interface IChannelManagerViewModelProvider
    {
        /// <summary>
        /// The Channel Manager View Model
        /// </summary>
        IChannelManagerViewModel ChannelManagerViewModel { get; }
    }
    
    /// <summary>
    /// View model for creating a collection in a channel.
    /// </summary>
    public interface ICollectionCreationInfoViewModel
    {
        #region Public Properties

        /// <summary>
        /// Get/set the collection name
        /// </summary>
        string CollectionName { get; set; }

        /// <summary>
        /// Get/set the collection access type
        /// </summary>
        CollectionAccessType AccessType { get; set; }

        /// <summary>
        /// Get/set the collection description
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Get/set whether the collection is commentable
        /// </summary>
        bool IsCommentable { get; set; }

        /// <summary>
        /// Gets a value indicating whether the content is valid for the given syntax
        /// </summary>
        bool IsValid { get; }

        #endregion
    }

    /// <summary>
    /// View Model for channel templated keyword list edition
    /// </summary>
    public interface IChannelTemplatedKeywordListEditViewModel
    {
        /// <summary>
        /// Gets the channel Id
        /// </summary>
        long ChannelId { get; }

        /// <summary>
        /// Get the ViewModel for editing match keywords.
        /// </summary>
        Renmevik.ViewModel.Session.ITemplatedKeywordListEditViewModel MatchKeywordEditViewModel { get; }

        /// <summary>
        /// Get the ViewModel for editing scene keywords
        /// </summary>
        Renmevik.ViewModel.Session.ITemplatedKeywordListEditViewModel SceneKeywordEditViewModel { get; }

        /// <summary>
        /// Get the ViewModel for editing segment keywords
        /// </summary>
        Renmevik.ViewModel.Session.ITemplatedKeywordListEditViewModel SegmentKeywordEditViewModel { get; }
    }

}
