using System.Windows.Input;
using Renmevik.Common;
using Renmevik.Windows.Input;
using Renmevik.DCPSecurity.Base;
using Renmevik.ViewModel.Publisher;
using Renmevik.ViewModel.Publisher.Resources;
using Renmevik.ViewModel.Session;

namespace Renmevik.ViewModel.Publisher
{
	/// <summary>
	/// ViewModel for the account creation wizard.
	/// </summary>
	public class AccountCreationWizardViewModel : DisposableViewModelBase, IAccountCreationWizardViewModel
	{
		#region Constructors

		/// <summary>
		/// Creates a ViewModel for account creation wizard.
		/// </summary>
		/// <param name="accountManagerViewModel">ViewModel for the account manager.</param>
		/// <param name="loginViewModel">ViewModel for login management.</param>
		public AccountCreationWizardViewModel(IAccountManagerViewModel accountManagerViewModel, Session.ILoginViewModel loginViewModel)
		{
			m_isActive = false;

			// Account manager
			m_accountManagerViewModel = Guard.ArgumentNull("IAccountManagerViewModel", accountManagerViewModel);
			m_accountManagerViewModel.AccountCreated += OnAccountCreated;
			m_accountManagerViewModel.PropertyChanged += OnAccountManagerViewModelPropertyChanged;

			// Personal Channel
			m_accountManagerViewModel.PersonalChannelViewModel.ChannelCreated += OnPersonalChannelCreated;
			m_accountManagerViewModel.PersonalChannelViewModel.PropertyChanged += OnPersonalChannelViewModelPropertyChanged;

			// Check whether connected or not
			m_loginViewModel = Guard.ArgumentNull("ILoginViewModel", loginViewModel);
			if(m_loginViewModel.IsUserLoggedIn)
			{
				CurrentPage = m_accountManagerViewModel.PersonalChannelViewModel;
			}
			else
			{
				CurrentPage = m_accountManagerViewModel;
			}

			InitCommandBindings();
		}


		#endregion Constructors

		#region Dispose pattern

		/// <summary>
		/// DisposeDerived is called by the base class DisposableViewModelBase when the object is being disposed.
		/// </summary>
		protected override void DisposeDerived()
		{
			m_accountManagerViewModel.AccountCreated -= OnAccountCreated;
			m_accountManagerViewModel.PropertyChanged -= OnAccountManagerViewModelPropertyChanged;

			m_accountManagerViewModel.PersonalChannelViewModel.ChannelCreated -= OnPersonalChannelCreated;
			m_accountManagerViewModel.PersonalChannelViewModel.PropertyChanged -= OnPersonalChannelViewModelPropertyChanged;

			base.DisposeDerived();
		}
		#endregion

		#region IMainViewModel

		/// <summary>
		/// IMainViewModel's Activate member.
		/// </summary>
		/// <param name="activate"></param>
		public void Activate(bool activate)
		{
			if (activate == true)
			{
				if (m_isActive == false)
				{
					m_isActive = true;
				}
			}
			else
			{
				m_isActive = false;
			}
		}

		/// <summary>
		/// IMainViewModel's IsActive member.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return m_isActive;
			}
		}
		#endregion IMainViewModel
	
		#region IAccountCreationWizardViewModel

		/// <summary>
		/// ViewModel for the account manager.
		/// </summary>
		public IAccountManagerViewModel AccountManagerViewModel
		{
			get { return m_accountManagerViewModel; }
			set
			{
				if (m_accountManagerViewModel == value)
				{
					return;
				}
				if (m_accountManagerViewModel != null)
				{
					m_accountManagerViewModel.AccountCreated -= OnAccountCreated;
					m_accountManagerViewModel.PropertyChanged -= OnAccountManagerViewModelPropertyChanged;
					m_accountManagerViewModel.PersonalChannelViewModel.ChannelCreated -= OnPersonalChannelCreated;
					m_accountManagerViewModel.PersonalChannelViewModel.PropertyChanged -= OnPersonalChannelViewModelPropertyChanged;
				}
				m_accountManagerViewModel = value;
				if (m_accountManagerViewModel != null)
				{
					m_accountManagerViewModel.AccountCreated += OnAccountCreated;
					m_accountManagerViewModel.PropertyChanged += OnAccountManagerViewModelPropertyChanged;
					m_accountManagerViewModel.PersonalChannelViewModel.ChannelCreated += OnPersonalChannelCreated;
					m_accountManagerViewModel.PersonalChannelViewModel.PropertyChanged += OnPersonalChannelViewModelPropertyChanged;
				}
			}
		}

		/// <summary>
		/// Occurs when the wizard is requesting to close.
		/// </summary>
		public event RequestCloseEventHandler RequestClose;

		/// <summary>
		/// Title of the dialog.
		/// </summary>
		public string CurrentTitle
		{
			get
			{
				if (CurrentPage == m_accountManagerViewModel.PersonalChannelViewModel)
				{
					return PublisherViewModelStrings.IDS_CHANNELCREATION_TITLE;
				}

				return PublisherViewModelStrings.IDS_ACCOUNTCREATION_TITLE;
			}
		}

		/// <summary>
		/// Represents the current page of the wizard.
		/// </summary>
		public IViewModelBase CurrentPage
		{
			get
			{
				return m_currentPage;
			}
			private set
			{
				if (m_currentPage == value)
				{
					return;
				}
				m_currentPage = value;
				RaisePropertyChanged("CurrentPage");
				RaisePropertyChanged("IsLastPage");
				RaisePropertyChanged("CanMoveNext");
				RaisePropertyChanged("CurrentTitle");
				RaiseCanExecuteChanged(MoveNextCommand);
			}
		}

		/// <summary>
		/// Indicates whether the current page is the last page of the wizard.
		/// </summary>
		public bool IsLastPage
		{
			get
			{
				return CurrentPage is IPersonalChannelViewModel;
			}
		}

		/// <summary>
		/// Holds the command to request for the next page of the wizard.
		/// </summary>
		public ICommand MoveNextCommand
		{
			get
			{
				if (m_moveNextCommand == null)
				{
					m_moveNextCommand = new Renmevik.Windows.Input.RoutedCommand("MoveNextCommand", typeof(AccountCreationWizardViewModel));
				}
				return m_moveNextCommand;
			}
		}

		/// <summary>
		/// Holds the command to cancel the account creation wizard.
		/// </summary>
		public ICommand CancelCommand
		{
			get
			{
				if (m_cancelCommand == null)
				{
					m_cancelCommand = new Renmevik.Windows.Input.RoutedCommand("CancelCommand", typeof(AccountCreationWizardViewModel));
				}
				return m_cancelCommand;
			}
		}

		/// <summary>
		/// Request to cancel account creation wizard.
		/// Raises RequestClose event.
		/// </summary>
		public void Cancel()
		{
			if (!CanCancel)
			{
				throw new System.InvalidOperationException();
			}
			if (RequestClose != null)
			{
				bool accountCreated = CurrentPage is IPersonalChannelViewModel;
				RequestClose(this, new RequestCloseEventArgs(-1, accountCreated));
			}
		}

		/// <summary>
		/// Indicates whether the account creation wizard can be canceled.
		/// </summary>
		public bool CanCancel
		{
			get
			{
				return (!m_accountManagerViewModel.IsCreatingAccount && !m_accountManagerViewModel.PersonalChannelViewModel.IsCreatingChannel);
			}
		}

		/// <summary>
		/// Request to create either an account or a channel.
		/// </summary>
		public void MoveNext()
		{
			var accountManagerViewModel = CurrentPage as IAccountManagerViewModel;
			if (accountManagerViewModel != null)
			{
				m_accountManagerViewModel.CreateAccount();
			}
			else if (CurrentPage is IPersonalChannelViewModel)
			{
				m_accountManagerViewModel.PersonalChannelViewModel.Create();
			}
		}

		/// <summary>
		/// Indicates whether the wizard can request to go to the next page.
		/// </summary>
		public bool CanMoveNext
		{
			get
			{
				if (CurrentPage is IAccountManagerViewModel)
				{
					return (CurrentPage as IAccountManagerViewModel).CanCreateAccount;
				}
				else if (CurrentPage is IPersonalChannelViewModel)
				{
					return (CurrentPage as IPersonalChannelViewModel).CanCreate;
				}
				return false;
			}
		}

		#endregion

		#region Initialization

		private void InitCommandBindings()
		{
			// Cancel
			AddLocalCommandBinding(CancelCommand, Cancel_Execute, Cancel_CanExecute);

			// MoveNext
			AddLocalCommandBinding(MoveNextCommand, MoveNext_Execute, MoveNext_CanExecute);
		}

		#endregion

		#region Event Handling

		// ----- Cancel command:

		// Cancel command
		private void Cancel_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			Cancel();
			e.Handled = true;
		}
		
		// Can Cancel command
		private void Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CanCancel;
		}

		// ----- MoveNext command:
		
		// Move Next command
		private void MoveNext_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			MoveNext();
			e.Handled = true;
		}

		// Can Move Next command
		private void MoveNext_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CanMoveNext;
		}

		// Handling when personal channel is successfully created.
		private void OnPersonalChannelCreated(object sender, long channelId)
		{
			if (RequestClose != null)
			{
				RequestClose(this, new RequestCloseEventArgs(channelId, true));
			}
		}

		// Handling when account is successfully created.
		private void OnAccountCreated(object sender, AccountCreationSuccessEventArgs e)
		{
			m_loginViewModel.UserName = e.UserName;
			m_loginViewModel.AutomaticLoginId = e.AutomaticLoginId;

			if (!string.IsNullOrEmpty(e.UserName))
			{
				m_accountManagerViewModel.PersonalChannelViewModel.ChannelCreationInfoViewModel.ChannelName = string.Format(PublisherViewModelStrings.IDS_DEFAULT_CHANNEL_NAME, e.UserName);
			}

			if (!string.IsNullOrEmpty(m_accountManagerViewModel.AccountInfoViewModel.Country))
			{
				m_accountManagerViewModel.PersonalChannelViewModel.ChannelCreationInfoViewModel.Audience = m_accountManagerViewModel.AccountInfoViewModel.Country;
			}

			CurrentPage = m_accountManagerViewModel.PersonalChannelViewModel;
		}

		// Handling when a property of the personal channel changes.
		void OnPersonalChannelViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (m_accountManagerViewModel.PersonalChannelViewModel.HasPersonalChannel && RequestClose != null)
			{
				RequestClose(this, new RequestCloseEventArgs(m_accountManagerViewModel.PersonalChannelViewModel.ChannelId, true));
			}
			RaisePropertyChanged("CanMoveNext");
			RaisePropertyChanged("CanCancel");
			RaiseCanExecuteChanged(MoveNextCommand);
			RaiseCanExecuteChanged(CancelCommand);
		}

		// Handling when a property of the account manager changes.
		void OnAccountManagerViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			RaisePropertyChanged("CanMoveNext");
			RaisePropertyChanged("CanCancel");
			RaiseCanExecuteChanged(MoveNextCommand);
			RaiseCanExecuteChanged(CancelCommand);
		}
		#endregion Event Handling

		private IViewModelBase m_currentPage;
		private IAccountManagerViewModel m_accountManagerViewModel;
		private Session.ILoginViewModel m_loginViewModel;
		private ICommand m_cancelCommand;
		private ICommand m_moveNextCommand;
		private bool m_isActive;
	}
}
