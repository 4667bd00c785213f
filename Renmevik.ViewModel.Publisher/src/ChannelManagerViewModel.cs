using System;
using System.Linq;
using System.ComponentModel;

using Renmevik.ViewModel.Session;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Session;
using Renmevik.Component.ReporterLib;
using System.Windows;
using System.Windows.Input;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// A viewmodel class representing a channel manager
    /// </summary>
    public class ChannelManagerViewModel : DisposableViewModelBase, IChannelManagerViewModel
    {
        #region Member Data
        /// <summary>
        /// The underlying channel manager
        /// </summary>
        private IChannelManager m_channelManager;

        /// <summary>
        /// Specifies whether the viewmodel is retrieving some data
        /// Either the channel status or the available collections 
        /// </summary>
        private bool m_isRetrievingData;

        /// <summary>
        /// Specifies whether the collections is in the process of being created
        /// </summary>
        private bool m_isCreatingCollection;

        /// <summary>
        /// Specifies whether the personal access is in the process of being created
        /// </summary>
        private bool m_isCreatingPersonalAccess;

        /// <summary>
        /// The exception that gets hit when something happens during the "data retrieving" process
        /// </summary>
        private Exception m_error = null;

        /// <summary>
        /// The viewmodel for collection creation.
        /// </summary>
        private CollectionCreationInfoViewModel m_collectionCreationInfo;

        /// <summary>
        /// The viewmodel for personal access creation.
        /// </summary>
        private PersonalAccessCreationInfoViewModel m_personalAccessCreationInfo;
        #endregion Member Data

        #region Events
        /// <summary>
        /// Triggered when a collection has been created.
        /// </summary>
        public event EventHandler CollectionCreated;

        /// <summary>
        /// Triggered when a personal access has been created.
        /// </summary>
        public event EventHandler PersonalAccessCreated;
        #endregion Events

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channelName"> The name of the channel </param>
        /// <param name="channelManager">The underlying channel manager</param>
        public ChannelManagerViewModel(string channelName, IChannelManager channelManager)
        {
            m_channelManager = Guard.ArgumentNull("ChannelManager", channelManager);
            m_channelManager.PropertyChanged += OnChannelManagerPropertyChanged;
            m_channelManager.ChannelStatusRetrieveCompleted += OnChannelStatusRetrieveCompleted;
            m_channelManager.ChannelStatusRetrieveFailed += OnChannelStatusRetrieveFailed;
            m_channelManager.CollectionCreationCompleted += OnCollectionCreationCompleted;
            m_channelManager.CollectionCreationFailed += OnCollectionCreationFailed;
            m_channelManager.PersonalAccessCreationCompleted += OnPersonalAccessCreationCompleted;
            m_channelManager.PersonalAccessCreationFailed += OnPersonalAccessCreationFailed;
            m_collectionCreationInfo = new CollectionCreationInfoViewModel(m_channelManager.ChannelId);
            m_collectionCreationInfo.PropertyChanged += OnCollectionCreationInfoPropertyChanged;
            m_personalAccessCreationInfo = new PersonalAccessCreationInfoViewModel(m_channelManager.ChannelId);
            m_personalAccessCreationInfo.PropertyChanged += OnPersonalAccessCreationInfoPropertyChanged;
            Name = channelName;

            InitCommandBindings();
        }
        #endregion Constructors

        #region Overrides of the DisposableViewModel (Do not remove/change the method name)
        protected override void DisposeDerived()
        {
            m_collectionCreationInfo.PropertyChanged -= OnCollectionCreationInfoPropertyChanged;
            m_personalAccessCreationInfo.PropertyChanged -= OnPersonalAccessCreationInfoPropertyChanged;
            m_channelManager.PropertyChanged -= OnChannelManagerPropertyChanged;
            m_channelManager.ChannelStatusRetrieveCompleted -= OnChannelStatusRetrieveCompleted;
            m_channelManager.ChannelStatusRetrieveFailed -= OnChannelStatusRetrieveFailed;
            m_channelManager.CollectionCreationCompleted -= OnCollectionCreationCompleted;
            m_channelManager.CollectionCreationFailed -= OnCollectionCreationFailed;
            m_channelManager.PersonalAccessCreationCompleted -= OnPersonalAccessCreationCompleted;
            m_channelManager.PersonalAccessCreationFailed -= OnPersonalAccessCreationFailed;
            base.DisposeDerived();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The id of the channel
        /// </summary>
        public long Id
        {
            get
            {
                return m_channelManager.ChannelId;
            }
        }
     
        /// <summary>
        /// The name of the channel.
        /// This name is choosen by the user and stored on the client side (for each user).
        /// </summary>
        public string Name
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// The Url of the channel logo
        /// </summary>
        public string ChannelLogoUrl
        {
            get
            {
                return m_channelManager.ChannelStatus == null ?
                    null :
                    m_channelManager.ChannelStatus.ChannelLogoUrl;
            }
        }
        
        /// <summary>
        /// Specifies whether the viewmodel is retrieving some data
        /// Either the channel status or the available collections 
        /// </summary>
        public bool IsRetrievingData
        {
            get
            {
                return m_isRetrievingData;
            }
            protected set
            {
                // Same old story: don't try me more than once ...
                if (value == m_isRetrievingData)
                    return;

                // set the value
                m_isRetrievingData = value;
                // and raise a property changed event
                RaisePropertyChanged("IsRetrievingData");
            }
        }
        
        /// <summary>
        /// The exception that gets hit when something happens during the "data retrieving" process
        /// </summary>
        public Exception Error
        {
            get
            {
                return m_error;
            }
            set
            {
                // Same old story: don't try me more than once ...
                if (ReferenceEquals(value, m_error))
                    return;

                // set the value
                m_error = value;
                // and raise a property changed event
                RaisePropertyChanged("Error");
            }
        }
        
        /// <summary>
        /// Tests whether the user can export collections to this channel. 
        /// False if something happens with the session in the meantime.
        /// </summary>
        public bool CanUploadTo
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return false;
                }
                return m_channelManager.ChannelStatus.State == ChannelStatusStateEnum.OK;
            }
        }
        
        /// <summary>
        /// Describes whether a channel support the tagging service
        /// </summary>
        public bool SupportsTaggingService
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return false;
                }
                // Return the type of service
                return m_channelManager.ChannelStatus.CanUseTaggingService;
            }
        }
        
        /// <summary>
        /// A list of the access types that may apply to a collection on this channel
        /// </summary>
        public CollectionAccessTypeEnum[] AllowedCollectionAccessTypes
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return null;
                }
                // Return the type of service
                return m_channelManager.ChannelStatus.AllowedCollectionAccessTypes;
            }
        }
              
        /// <summary>
        /// An indicator of the current channel status. A given collection cannot be exported if its channel status <> OK
        /// </summary>
        public ChannelStatusStateEnum ChannelStatus
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return ChannelStatusStateEnum.OK;
                }
                // Return the type of service
                return m_channelManager.ChannelStatus.State;
            }
        }
            
        /// <summary>
        /// A maximal 'quota' in bytes
        /// </summary>
        public long MaximalQuotaInBytes
        {
            get 
            {
                if (m_channelManager.ChannelStatus == null)
                    return -1;
                return m_channelManager.ChannelStatus.MaximalQuotaInMB * 1024 * 1024; 
            }
        }

        /// <summary>
        /// The currently used quota in bytes
        /// </summary>
        public long CurrentQuotaInBytes
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return -1;
                }
                return m_channelManager.ChannelStatus.CurrentQuotaInMB * 1024 * 1024;
            }
        }
        
        /// <summary>
        /// How much percent of the quota is currently used on the user's channel?
        /// </summary>
        public long PercentQuota
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return 0;
                }

                if (m_channelManager.ChannelStatus.MaximalQuotaInMB != 0)
                    return 100 * m_channelManager.ChannelStatus.CurrentQuotaInMB / m_channelManager.ChannelStatus.MaximalQuotaInMB;

                // If no maximum quota is defined: the maximum is considered to be reached!
                return 100;
            }
        }

        /// <summary>
        /// Indicates whether the user is able to increase his channel's quota
        /// </summary>
        public bool CanExpandQuota
        {
            get 
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return false;
                }
                return m_channelManager.ChannelStatus.CanExpandQuota; 
            }
        }

        /// <summary>
        /// The expiration date of the current channel subscription. The value is expressed in the host computer timezone.
        /// </summary>
        public DateTime ExpirationDate 
        {
            get 
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return DateTime.MinValue;
                }
                return m_channelManager.ChannelStatus.ExpirationDate; 
            }
        }

        /// <summary>
        /// Indicates whether the user can extend its channel's validity
        /// </summary>
        public bool CanExtendValidity 
        {
            get 
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return false;
                }
                return m_channelManager.ChannelStatus.CanExtendValidity; 
            }
        }
        
        /// <summary>
        /// Indicates whether the user can extend its channel's features
        /// </summary>
        public bool CanExtendFeatures
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return false;
                }
                return m_channelManager.ChannelStatus.CanExtendFeatures;
            }
        }
            
        /// <summary>
        /// The display name of the channel owner: it's either the first + last name of the user whom owns the pool, or the user name or emailadress of the user
        /// </summary>
        public string ChannelOwnerName
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return null;
                }
                return m_channelManager.ChannelStatus.ChannelOwnerDisplayName;
            }   
        }
           
        /// <summary>
        /// The email of the channel owner: a valid eMail Address
        /// </summary>
        public string ChannelOwnerEmail
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return null;
                }
                return m_channelManager.ChannelStatus.ChannelOwnerEmail;
            }   
        }
        
        public string ChannelOwnerEmailUrl
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return null;
                }
                return string.Concat("mailto:", m_channelManager.ChannelStatus.ChannelOwnerEmail);
            }
        }           

        /// <summary>
        /// Convenience URL pointing to the manage channel page
        /// At this address (using a confidential parameter) one can manage his collections and access types
        /// </summary>
        public string ManageChannelUrl
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return null;
                }
                return m_channelManager.ChannelStatus.ManageChannelUrl;
            }   
        }
        
        /// <summary>
        /// Convenience URL pointing to the upgrade channel page
        /// At this address (using a confidential parameter) one can extend his channel's features and validity
        /// </summary>
        public string UpgradeChannelUrl
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return null;
                }
                return m_channelManager.ChannelStatus.UpgradeChannelUrl;
            }   
        }
       
        /// <summary>
        /// The type of channel (Standard/Premium)
        /// </summary>
        public ChannelType ChannelType
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return ChannelType.Undefined;
                }

                if (m_channelManager.ChannelStatus.ChannelType == ChannelTypeEnum.StandardChannel)
                    return ChannelType.StandardChannel;

                if (m_channelManager.ChannelStatus.ChannelType == ChannelTypeEnum.PremiumChannel)
                    return ChannelType.PremiumChannel;
                
                return ChannelType.Undefined;
            }
        }
        
        /// <summary>
        /// True if this is a free channel
        /// </summary>
        public bool IsFreeChannel
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// The viewmodel for collection creation.
        /// </summary>
        public ICollectionCreationInfoViewModel CollectionCreationInfo
        {
            get { return m_collectionCreationInfo; }
        }

        /// <summary>
        /// Is it allowed to create a new collection from this channel.
        /// </summary>
        public bool CanCreateCollection
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return false;
                }
                return m_channelManager.ChannelStatus.CanCreateCollection;
            }
        }

        /// <summary>
        /// Specifies whether the collections is in the process of being created
        /// </summary>
        public bool IsCreatingCollection
        {
            get
            {
                return m_isCreatingCollection;
            }
            protected set
            {
                // Same old story: don't try me more than once ...
                if (value == m_isCreatingCollection)
                    return;

                // set the value
                m_isCreatingCollection = value;
                // and raise a property changed event
                RaisePropertyChanged("IsCreatingCollection");
            }
        }
        
        /// <summary>
        /// The command to create the collection
        /// </summary>
        public ICommand CreateCollectionCommand
        {
            get
            {
                return PublisherCommands.CreateCollectionCommand;
            }
        }

        /// <summary>
        /// The viewmodel for personal access creation.
        /// </summary>
        public IPersonalAccessCreationInfoViewModel PersonalAccessCreationInfo
        {
            get { return m_personalAccessCreationInfo; }
        }

        /// <summary>
        /// Is it allowed to create a new personal access from this channel.
        /// </summary>
        public bool CanCreatePersonalAccess
        {
            get
            {
                if (m_channelManager.ChannelStatus == null)
                {
                    IsRetrievingData = true;
                    return false;
                }
                return m_channelManager.ChannelStatus.CanCreatePersonalAccess;
            }
        }

        /// <summary>
        /// Specifies whether the personal access is in the process of being created
        /// </summary>
        public bool IsCreatingPersonalAccess
        {
            get
            {
                return m_isCreatingPersonalAccess;
            }
            protected set
            {
                // Same old story: don't try me more than once ...
                if (value == m_isCreatingPersonalAccess)
                    return;

                // set the value
                m_isCreatingPersonalAccess = value;
                // and raise a property changed event
                RaisePropertyChanged("IsCreatingPersonalAccess");
            }
        }

        /// <summary>
        /// The command to create the personal access
        /// </summary>
        public ICommand CreatePersonalAccessCommand
        {
            get
            {
                return PublisherCommands.CreatePersonalAccessCommand;
            }
        }
        #endregion Properties

        #region Methods
        public void Refresh()
        {
            m_channelManager.Reset();
        }

        /// <summary>
        /// Create a new collection with the available collection creation info.
        /// </summary>
        public void CreateCollection()
        {
            if (IsCreatingCollection || !CanCreateCollection || !CollectionCreationInfo.IsValid)
                throw new InvalidOperationException();
            Error = null;
            IsCreatingCollection = true;
            m_channelManager.CreateCollection(m_collectionCreationInfo.CreateCollectionRequest);
        }

        /// <summary>
        /// Create a new personal access with the available personal access creation info.
        /// </summary>
        public void CreatePersonalAccess()
        {
            if (IsCreatingPersonalAccess || !CanCreatePersonalAccess || !PersonalAccessCreationInfo.IsValid)
                throw new InvalidOperationException();
            Error = null;
            IsCreatingPersonalAccess = true;
            m_channelManager.CreatePersonalAccess(m_personalAccessCreationInfo.PersonalAccessRequest);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Caught if the channel status of the underlying channel manager has been modified
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event's parameters</param>
        private void OnChannelManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "ChannelStatus"))
            {
                RaisePropertyChanged("CurrentQuotaInBytes");
                RaisePropertyChanged("MaximalQuotaInBytes");
                RaisePropertyChanged("PercentQuota");
                RaisePropertyChanged("CanExpandQuota");
                RaisePropertyChanged("ExpirationDate");
                RaisePropertyChanged("CanExtendValidity");
                RaisePropertyChanged("CanExtendFeatures");
                RaisePropertyChanged("CanCreateCollection");
                RaisePropertyChanged("CanCreatePersonalAccess");
                RaisePropertyChanged("CanUploadTo");
                RaisePropertyChanged("ChannelOwnerName");
                RaisePropertyChanged("ChannelOwnerEmail");
                RaisePropertyChanged("ChannelOwnerEmailUrl");
                RaisePropertyChanged("ManageChannelUrl");
                RaisePropertyChanged("UpgradeChannelUrl");
                RaisePropertyChanged("ChannelLogoUrl");
                RaisePropertyChanged("ChannelStatus");
                RaisePropertyChanged("ChannelType");
                RaisePropertyChanged("IsFreeChannel");
            }
        }

        /// <summary>
        /// A channel status has been successfully retrieved
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="status">The retrieved channel status</param>
        private void OnChannelStatusRetrieveCompleted(object sender, ChannelStatus status)
        {
            IsRetrievingData = false;
        }

        /// <summary>
        /// A channel status retrieve has just failed
        /// </summary>
        /// <param name="sender">The object from which this event originated</param>
        /// <param name="exception">The error details</param>
        private void OnChannelStatusRetrieveFailed(object sender, Exception exception)
        {
            IsRetrievingData = false;
            Error = new ChannelStatusException(exception);
            LogHelper.LogException(SystemUIHandler, exception);
        }

        /// <summary>
        /// The collection creation has failed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="status">The operation status.</param>
        /// <param name="exception">The raised exception.</param>
        private void OnCollectionCreationFailed(object sender, CreateCollectionOperationStatusEnum status, Exception exception)
        {
            IsCreatingCollection = false;
            if (exception != null)
                Error = new CollectionCreationException(exception);
            else
                Error = new CollectionCreationException(status);
            LogHelper.LogException(SystemUIHandler, exception);
        }
        
        /// <summary>
        /// The collection creation has completed successfully.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="creationResult">The creation result object.</param>
        private void OnCollectionCreationCompleted(object sender, CreateCollectionResult creationResult)
        {
            IsCreatingCollection = false;
            CollectionCreationInfo.CollectionName = string.Empty;
            if (CollectionCreated != null)
                CollectionCreated(this, null);

        }

        /// <summary>
        /// The personal access creation has failed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="status">The operation status.</param>
        /// <param name="exception">The raised exception.</param>
        private void OnPersonalAccessCreationFailed(object sender, CreatePersonalAccessOperationStatusEnum status, Exception exception)
        {
            IsCreatingPersonalAccess = false;
            if (exception != null)
                Error = new PersonalAccessCreationException(exception);
            else
                Error = new PersonalAccessCreationException(status);
            LogHelper.LogException(SystemUIHandler, exception);
        }

        /// <summary>
        /// The personal access creation has completed successfully.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="creationResult">The creation result object.</param>
        private void OnPersonalAccessCreationCompleted(object sender, CreatePersonalAccessResult creationResult)
        {
            IsCreatingPersonalAccess = false;
            PersonalAccessCreationInfo.Reset();
            if (PersonalAccessCreated != null)
                PersonalAccessCreated(this, null);
        }
        #endregion Event Handlers

        #region Private Methods
        /// <summary>
        /// Initializes all command bindings (execution, can-execute)
        /// </summary>
        private void InitCommandBindings()
        {
            AddLocalCommandBinding(CreateCollectionCommand, CreateCollection_Execute, CreateCollection_CanExecute);
            AddLocalCommandBinding(CreatePersonalAccessCommand, CreatePersonalAccess_Execute, CreatePersonalAccess_CanExecute);
        }

        void CreatePersonalAccess_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            CreatePersonalAccess();
        }

        void CreatePersonalAccess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreatePersonalAccess && PersonalAccessCreationInfo.IsValid && !IsCreatingPersonalAccess;
        }

        /// <summary>
        /// Method called to execute the CreateCollectionCommand
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event parameters</param>
        void CreateCollection_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CanCreateCollection || !CollectionCreationInfo.IsValid)
                throw new InvalidOperationException();
            CreateCollection();
         }

        /// <summary>
        /// Method called to know whether the CreateCollectionCommand can be executed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event parameters</param>
        void CreateCollection_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateCollection && CollectionCreationInfo.IsValid && !IsCreatingCollection;
        }

        /// <summary>
        /// Caught on when a property in the collection creation info has changed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        void OnCollectionCreationInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "IsValid"))
                RaiseCanExecuteChanged(CreateCollectionCommand);
            RaisePropertyChanged("CollectionCreationInfo");
        }

        /// <summary>
        /// Caught on when a property in the personal access creation info has changed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        void OnPersonalAccessCreationInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "IsValid"))
                RaiseCanExecuteChanged(CreatePersonalAccessCommand);
            RaisePropertyChanged("PersonalAccessCreationInfo");
        }
        #endregion Private Methods
    }
}
