using System;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Session;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using System.Windows.Input;
using Renmevik.Windows.Input;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Presents information about personal channel
    /// </summary>
    public class PersonalChannelViewModel : DisposableViewModelBase, IPersonalChannelViewModel, ICommandBinding
    {
        #region Fields
        private IPersonalChannel m_personalChannel;

        /// <summary>
        /// Channel creation info
        /// </summary>
        ChannelCreationInfoViewModel m_channelCreationInfo;

        /// <summary>
        /// Last error recorded trying to create (or changing) personal channel
        /// </summary>
        private System.Exception m_error;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is creating channel.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is creating channel; otherwise, <c>false</c>.
        /// </value>
        private bool m_isCreatingChannel;
        #endregion

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="PersonalChannelViewModel"/> class.
        /// </summary>
        /// <param name="personalChannel">The personal channel.</param>
        public PersonalChannelViewModel(IPersonalChannel personalChannel)
        {
            m_personalChannel = Guard.ArgumentNull("PersonalChannel", personalChannel);

            m_personalChannel.PersonalChannelCreationCompleted += OnPersonalChannelCreationCompleted;
            m_personalChannel.PersonalChannelCreationFailed += OnPersonalChannelCreationFailed;
            m_personalChannel.ChannelInfoRetrievalFailed += OnPersonalChannelInfoRetrievalFailed;
            m_personalChannel.PropertyChanged += OnPersonalChannelPropertyChanged;

            m_channelCreationInfo = new ChannelCreationInfoViewModel();
            m_channelCreationInfo.PropertyChanged += OnChannelCreationInfoPropertyChanged;

            InitCommandBindings();
        }
        #endregion

        #region DisposableViewModelBase implementation
        protected override void DisposeDerived()
        {
            LogHelper.LogVerbose(SystemUIHandler, "Disposing PersonalChannelViewModel", 0);

            m_personalChannel.PersonalChannelCreationCompleted -= OnPersonalChannelCreationCompleted;
            m_personalChannel.PersonalChannelCreationFailed -= OnPersonalChannelCreationFailed;
            m_personalChannel.ChannelInfoRetrievalFailed -= OnPersonalChannelInfoRetrievalFailed;
            m_personalChannel.PropertyChanged -= OnPersonalChannelPropertyChanged;

            m_channelCreationInfo.PropertyChanged -= OnChannelCreationInfoPropertyChanged;

            base.DisposeDerived();
        }
        #endregion

        #region IPersonalChannelViewModel implementation
        /// <summary>
        /// Occurs when channel creation was successful.
        /// </summary>
        public event ChannelCreationSuccessEventHandler ChannelCreated;

        /// <summary>
        /// Occurs when channel creation has failed.
        /// </summary>
        public event ChannelCreationFailEventHandler ChannelCreationFailed;

        /// <summary>
        /// Gets a value indicating whether th user has a personal channel.
        /// </summary>
        /// <value>
        /// <c>true</c> if the user has a personal channel; otherwise, <c>false</c>.
        /// </value>
        public bool HasPersonalChannel
        {
            get { return m_personalChannel.HasPersonalChannel; }
        }

        /// <summary>
        /// Gets the channel logo URL.
        /// </summary>
        /// <value>The channel logo URL.</value>
        public string ChannelLogoUrl
        {
            get { return m_personalChannel.ChannelLogoUrl; }
        }

        /// <summary>
        /// The personal channel identifier (0 if none)
        /// </summary>
        public long ChannelId
        {
            get { return m_personalChannel.ChannelId; }
        }

        /// <summary>
        /// Gets the name of the channel.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return m_personalChannel.ChannelName; }
        }
        /// <summary>
        /// Gets the channel creation info view model.
        /// </summary>
        /// <value>The channel creation info view model.</value>
        public IChannelCreationInfoViewModel ChannelCreationInfoViewModel
        {
            get
            {
                if (m_channelCreationInfo == null)
                {
                    m_channelCreationInfo = new ChannelCreationInfoViewModel();
                }

                return m_channelCreationInfo;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is ready to create channel.
        /// </summary>
        /// <value><c>true</c> if this instance can create; otherwise, <c>false</c>.</value>
        public bool CanCreate
        {
            get
            {
                return m_personalChannel.CanCreate && ChannelCreationInfoViewModel.IsValid;
            }
        }

        /// <summary>
        /// Creates the channel.
        /// </summary>
        public void Create()
        {
            LogHelper.LogVerbose(SystemUIHandler, "Attempt to create personal channel", 0);

            if (!CanCreate)
            {
                Exception ex = new System.InvalidOperationException("PersonalChannelViewModel.Create");
                LogHelper.LogException(SystemUIHandler, ex, 0);
                throw ex;
            }

            IsCreatingChannel = true;

            Error = null;

            m_personalChannel.Create(m_channelCreationInfo.ChannelCreationInfo);
        }

        /// <summary>
        /// Gets the last error causing personal channel creation failure.
        /// </summary>
        /// <value>The error.</value>
        public System.Exception Error
        {
            get { return m_error; }
            set
            {
                if (m_error == value)
                    return;

                m_error = value;
                RaisePropertyChanged("Error");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is creating channel.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is creating channel; otherwise, <c>false</c>.
        /// </value>
        public bool IsCreatingChannel
        {
            get { return m_isCreatingChannel; }
            private set
            {
                if (m_isCreatingChannel == value)
                    return;

                m_isCreatingChannel = value;
                RaisePropertyChanged("IsCreatingChannel");
            }
        }
        #endregion

        #region ICommandBinding implementation
        /// <summary>
        /// Gets the create personal channel command.
        /// </summary>
        /// <value>The create personal channel command.</value>
        public ICommand CreatePersonalChannelCommand
        {
            get { return PublisherCommands.CreatePersonalChannelCommand; }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Called when personal channel creation has failed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="status">The status.</param>
        /// <param name="exception">The exception.</param>
        private void OnPersonalChannelCreationFailed(object sender, CreateChannelOperationStatusEnum status, Exception exception)
        {
            IsCreatingChannel = false;

            if (exception != null)
            {
                LogHelper.LogException(SystemUIHandler, "Failed in creating a personal channel", exception, 0);
                Error = exception;
            }
            else
            {
                Error = new ChannelCreationException(status);
                LogHelper.LogException(SystemUIHandler, "Failed in creating a personal channel", Error, 0);
            }

            if (this.ChannelCreationFailed != null)
            {
                ChannelCreationFailed(this, Error);
            }
        }

        /// <summary>
        /// Called when personal channel creation was successful.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="creationResult">The result.</param>
        private void OnPersonalChannelCreationCompleted(object sender, CreateChannelResult creationResult)
        {
            LogHelper.LogVerbose(SystemUIHandler, string.Format("The personal channel has been successfully created (id = {0})", creationResult.ChannelId), 0);

            IsCreatingChannel = false;

            if (ChannelCreated != null)
            {
                ChannelCreated(this, creationResult.ChannelId);
            }
        }

        /// <summary>
        /// Called when personal channel information retrieval failed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="exception">The exception.</param>
        private void OnPersonalChannelInfoRetrievalFailed(object sender, System.Exception exception)
        {
            LogHelper.LogException(SystemUIHandler, "Failed in retrieving a personal channel information", exception, 0);
        }


        /// <summary>
        /// Called when personal channel changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnPersonalChannelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("HasPersonalChannel");
            RaisePropertyChanged("ChannelId");
            RaisePropertyChanged("Name");
            RaisePropertyChanged("CanCreate");

            RaiseCanExecuteChanged(CreatePersonalChannelCommand);
        }

        /// <summary>
        /// Called when channel creation info has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnChannelCreationInfoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "IsValid"))
            {
                RaisePropertyChanged("CanCreate");
                RaiseCanExecuteChanged(CreatePersonalChannelCommand);
            }
        }

        private void InitCommandBindings()
        {
            AddLocalCommandBinding(CreatePersonalChannelCommand, CreatePersonalChannel_Execute, CreatePersonalChannel_CanExecute);
        }

        private void CreatePersonalChannel_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CanCreate)
            {
                throw new InvalidOperationException();
            }

            Create();
        }

        private void CreatePersonalChannel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreate;
        }
        #endregion
    }
}
