/*
 * Tracks where an upload goes: the chosen channel, the chosen collection inside it, and whether an
 * upload there is possible. A channel lister is created in the constructor and followed through
 * PropertyChanged. Whenever its SelectedChannel changes, a remembered default collection is pushed
 * onto the new channel and DestinationChannel is swapped, which rewires handlers and loads the
 * channel's properties. CanUploadTo and DestinationCollection are then announced again.
 * SetDefaultDestination and the two select commands only write the remembered default ids and push
 * them into the lister, so every selection comes back through the lister's notifications. Two
 * small event-argument classes sit alongside: one carries a channel id and an account flag, the
 * other a user name and a login id.
 */
using System;
using System.Windows.Input;
using Renmevik.Windows.Input;
using System.ComponentModel;
using Renmevik.Model.Session;
using Renmevik.Common;

namespace Renmevik.ViewModel.Publisher
{
    public class UploadDestinationViewModel :
        ViewModelBase,
        ICommandBinding,
        IUploadDestinationViewModel
    {
        #region constructors
        /// <summary>
        /// Uses the PostMedia service kind when none is given.
        /// </summary>
        public UploadDestinationViewModel()
            : this(ContentPoolInfoServiceKind.PostMedia)
        {
        }

        public UploadDestinationViewModel(ContentPoolInfoServiceKind serviceKind)
        {
            // The lister is created once and kept for the object's lifetime; the selection
            // properties below all read through it.
            m_uploadableChannelListerViewModel = new UploadableChannelListerViewModel(serviceKind);
            // This subscription is the only way DestinationChannel gets set, since it is assigned
            // only from the handler for the lister's SelectedChannel change.
            m_uploadableChannelListerViewModel.PropertyChanged += OnUploadableChannelListerViewModelPropertyChanged;

            // Initializing the command bindings
            InitCommandBindings();
        }
        #endregion constructors

        #region public properties
        /// <summary>
        /// Gets the channel lister
        /// </summary>
        public IUploadableChannelListerViewModel ChannelListerViewModel
        {
            get { return m_uploadableChannelListerViewModel; }
        }

        /// <summary>
        /// To be called to initialize the Destination widget with the current session.
        /// </summary>
        public void InitSessionContext(ISessionContext presenterContext)
        {
            // Forwards the session to the channel lister; this view model keeps no session of its
            // own.
            m_uploadableChannelListerViewModel.InitSessionContext(presenterContext);
        }

        #region public methods
        /// <summary>
        /// The ids stay stored after this call, so the collection part is applied again whenever
        /// the lister later reports a SelectedChannel change to the channel with this id. Passing
        /// -1 for either id leaves that part of the current selection untouched.
        /// </summary>
        public void SetDefaultDestination(long channelId, long collectionId)
        {
            m_defaultChannelId = channelId;
            m_defaultCollectionId = collectionId;

            ApplyDefaultSelection();
        }
        #endregion public methods

        #region Error Management
        public Exception Error
        {
            get { return m_error; }
            set
            {
                // Reference comparison: assigning the same exception instance again raises no
                // notification.
                if (m_error == value)
                    return;
                m_error = value;
                RaisePropertyChanged("Error");
            }
        }
        #endregion

        #region Upload Account List commands
        /// <summary>
        /// Defines the command to select a channel as current channel
        /// </summary>
        public ICommand SelectChannelCommand
        {
            get { return PublisherCommands.SelectChannelCommand; }
        }

        /// <summary>
        /// Defines the command to select a collection as destination
        /// </summary>
        public ICommand SelectCollectionCommand
        {
            get { return PublisherCommands.SelectCollectionCommand; }
        }
        #endregion

        /// <summary>
        /// Specifies whether the user can upload to the selected channel
        /// </summary>
		public bool CanUploadTo
        {
            get
            {
                // All three must hold: a channel, a channel that itself permits uploads, and a
                // selected collection. For example, a channel whose CanUploadTo is true but whose
                // selected collection id matches no loaded item still yields false.
                if (DestinationChannel == null)
                { return false; }
                if (!DestinationChannel.CanUploadTo)
                { return false; }
                if (DestinationCollection == null)
                { return false; }
                return true;
            }
        }

        /// <summary>
        /// Specify the selected collection in the collection list
        /// </summary>
        public IUploadableCollectionViewModel DestinationCollection
        {
            get
            {
                // Reads through the lister's current SelectedChannel rather than
                // m_selectedChannel; the two agree once the SelectedChannel handler has run.
                IUploadableChannelViewModel channelViewModel = m_uploadableChannelListerViewModel.SelectedChannel;
                if (channelViewModel == null)
                {
                    return null;
                }
                if (channelViewModel.UploadableCollectionListViewModel == null)
                {
                    return null;
                }
                // Null when the channel's collection lister has no loaded item with the selected
                // id.
                return channelViewModel.UploadableCollectionListViewModel.SelectedCollection;
            }
        }

        IUploadableChannelViewModel m_selectedChannel;
        /// <summary>
        /// Specifies the selected channel
        /// </summary>
        public IUploadableChannelViewModel DestinationChannel
        {
            get { return m_selectedChannel; }
            // Handlers are detached from the old channel and its collection lister before the
            // field changes, so the old channel can no longer raise CanUploadTo or
            // DestinationCollection here. A collection-list handler is attached only if the new
            // channel already exposes a collection lister at this moment.
            private set
            {
                if (m_selectedChannel != null)
                {
                    m_selectedChannel.PropertyChanged -= this.OnDestinationChannelPropertyChanged;
                    if (m_selectedChannel.UploadableCollectionListViewModel != null)
                    {
                        m_selectedChannel.UploadableCollectionListViewModel.PropertyChanged -= this.OnCollectionListerPropertyChanged;
                    }
                }

                m_selectedChannel = value;

                if (m_selectedChannel != null)
                {
                    m_selectedChannel.PropertyChanged += this.OnDestinationChannelPropertyChanged;
                    if (m_selectedChannel.UploadableCollectionListViewModel != null)
                    {
                        m_selectedChannel.UploadableCollectionListViewModel.PropertyChanged += this.OnCollectionListerPropertyChanged;
                    }
                    // Assigning a channel triggers its property load, even when it is the same
                    // channel again.
                    m_selectedChannel.LoadPropertiesAsync();
                }
                this.RaisePropertyChanged("DestinationChannel");
            }
        }
        #endregion public properties

        #region private

        #region SelectChannel commands
        private void SelectChannel_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is IUploadableChannelViewModel)
            {
                // Picking a different channel forgets the remembered collection so it is not
                // forced onto the new channel. Example: with defaults channel 5 and collection 9,
                // choosing channel 7 sets the collection to -1 and the channel to 7; choosing
                // channel 5 again keeps collection 9.
                if(m_defaultChannelId != (e.Parameter as IUploadableChannelViewModel).Id)
                    m_defaultCollectionId = -1;
                m_defaultChannelId = (e.Parameter as IUploadableChannelViewModel).Id;

                ApplyDefaultSelection();
                // Marking the routed command handled stops it from travelling further up the tree.
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Enabled only when the parameter is a channel view model.
        /// </summary>
        private void SelectChannel_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is IUploadableChannelViewModel)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        #endregion

        #region SelectCollection commands
        private void SelectCollection_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            IUploadableCollectionViewModel collectionViewModel = e.Parameter as IUploadableCollectionViewModel;
            if (collectionViewModel != null)
            {
                // A collection carries its parent channel id, so selecting a collection also
                // selects its channel. For example, collection 9 in channel 5 sets both defaults
                // and then applies channel 5 and collection 9.
                m_defaultChannelId = collectionViewModel.ParentChannelId;
                m_defaultCollectionId = collectionViewModel.Id;
                ApplyDefaultSelection();

                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void SelectCollection_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is IUploadableCollectionViewModel)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        #endregion
        #region Event Handlers

        private void OnUploadableChannelListerViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "SelectedChannel"))
            {
                // The collection default is applied to the newly selected channel before
                // DestinationChannel is swapped and the notifications go out. Listeners reading
                // DestinationCollection therefore already see the default collection chosen.
                ApplyDefaultCollectionSelection();
                DestinationChannel = ChannelListerViewModel.SelectedChannel;
                this.RaisePropertyChanged("CanUploadTo");
                this.RaisePropertyChanged("DestinationCollection");
            }
            else if (BindableObject.IsProperty(sender, e, "Error"))
            {
                // Errors of the lister are mirrored onto this object's Error.
                this.Error = ChannelListerViewModel.Error;
            }
        }

        private void OnChannelTemplatedKeywordsViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnDestinationChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only CanUploadTo of the destination channel is relayed; its other changes are
            // ignored.
            if (BindableObject.IsProperty(sender, e, "CanUploadTo"))
            {
                this.RaisePropertyChanged("CanUploadTo");
            }
        }

        private void OnCollectionListerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new collection choice inside the destination channel changes DestinationCollection
            // and, through it, CanUploadTo.
            if (BindableObject.IsProperty(sender, e, "SelectedCollection"))
            {
                this.RaisePropertyChanged("CanUploadTo");
                this.RaisePropertyChanged("DestinationCollection");
            }
        }
        #endregion Event Handlers
        #region Ui MangADa

        /// <summary>
        /// The channel goes first so the collection step can check that the lister now holds the
        /// default channel.
        /// </summary>
        private void ApplyDefaultSelection()
        {
            ApplyDefaultChannelSelection();
            ApplyDefaultCollectionSelection();
        }

        private void ApplyDefaultChannelSelection()
        {
            // -1 means no default channel, and the lister's selection is then left as it is.
            if (m_defaultChannelId != -1)
            {
                m_uploadableChannelListerViewModel.SelectedChannelId =
                    m_defaultChannelId;
            }
        }

        private void ApplyDefaultCollectionSelection()
        {
            // The collection is applied only while the lister holds the default channel. For
            // example, defaults channel 5 and collection 9 leave the collection of a selected
            // channel 7 alone, and a default collection of -1 never overwrites a selection.
            if (m_uploadableChannelListerViewModel.SelectedChannel != null
                && m_uploadableChannelListerViewModel.SelectedChannelId == m_defaultChannelId
                && m_uploadableChannelListerViewModel.SelectedChannel.UploadableCollectionListViewModel != null
                && m_defaultCollectionId != -1)
            {
                m_uploadableChannelListerViewModel.SelectedChannel.UploadableCollectionListViewModel.SelectedCollectionId = m_defaultCollectionId;
            }
        }

        /// <summary>
        /// Both commands are bound locally so the Execute and CanExecute handlers above run for
        /// this view model.
        /// </summary>
        private void InitCommandBindings()
        {
            //Collection commands
            AddLocalCommandBinding(SelectCollectionCommand,
                SelectCollection_Execute,
                SelectCollection_CanExecute);

            //Channel commands
            AddLocalCommandBinding(SelectChannelCommand,
                SelectChannel_Execute,
                SelectChannel_CanExecute);
        }
        #endregion Ui MangADa
        #endregion private

        /// <summary>
        /// -1 marks no remembered default; SetDefaultDestination or the select commands replace it
        /// with real ids.
        /// </summary>
        long m_defaultChannelId = -1;
        long m_defaultCollectionId = -1;

        // error state
        Exception m_error;

        // The lister used to select one channel among all uploadable channels available 
        // for this user account 
        IUploadableChannelListerViewModel m_uploadableChannelListerViewModel;
    }

    /// <summary>
    /// The RequestCloseEventArgs associated with the close request. 
    /// </summary>
    public class RequestCloseEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="accountCreated"></param>
        public RequestCloseEventArgs(long channelId, bool accountCreated)
        {
            this.ChannelId = channelId;
            this.AccountCreated = accountCreated;
        }

        /// <summary>
        /// The channel identifier
        /// </summary>
        public long ChannelId { get; set; }

        /// <summary>
        /// Specifies whether the account has been created
        /// </summary>
        public bool AccountCreated { get; set; }
    }

    /// <summary>
    /// Event to notify action on successfully account creation
    /// </summary>
    public class AccountCreationSuccessEventArgs : EventArgs
    {
        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="username"></param>
        /// <param name="automaticLoginId"></param>
        public AccountCreationSuccessEventArgs(string username, string automaticLoginId)
        {
            this.UserName = username;
            this.AutomaticLoginId = automaticLoginId;
        }
        #endregion constructor

        #region common event args
        /// <summary>
        /// Specifies the user name that has been created
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Specifies the automatic login identifier generated
        /// </summary>
        public string AutomaticLoginId { get; set; }


        #endregion common event args

    }
}
