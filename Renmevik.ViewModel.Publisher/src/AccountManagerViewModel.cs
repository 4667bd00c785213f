/*
 * Runs account creation: an AccountInfoViewModel collects the user's input, an IAccountManager
 * performs the request, and the manager's completion or failure events are turned into this
 * class's AccountCreated and AccountCreationFailed events plus its Error and IsCreatingAccount
 * state. IsCreatingAccount is set before each request and cleared by the completion and failure
 * handlers. Together with the info view model's IsValid, that flag gates the CreateAccount
 * command, whose CanExecute is queried again whenever either value changes. Event subscriptions
 * made in the constructor are removed in DisposeDerived, which also disposes the lazily created
 * personal channel view model.
 */
using System;
using System.Linq;
using Renmevik.Common;
using Renmevik.Model.Session;
using Renmevik.ViewModel;
using Renmevik.ViewModel.Publisher.Resources;
using Renmevik.DCPSecurity.Base;
using Renmevik.Windows.Input;
using Renmevik.Component.ReporterLib;
using System.Windows.Input;
using System.Windows;


namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Account manager viewModel
    /// </summary>
    public class AccountManagerViewModel : ViewModel.DisposableViewModelBase, IAccountManagerViewModel
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public AccountManagerViewModel(IAccountManager accountManager)
            :base()
        {
            // init data
            m_accountInfoViewModel = new AccountInfoViewModel();
            // The info view model's IsValid changes are watched so that the command's enabled
            // state follows the validity of the input.
            m_accountInfoViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnAccountInfoViewModelPropertyChanged);
            // Binds the shared PublisherCommands.CreateAccountCommand to this instance's Execute
            // and CanExecute handlers.
            InitCommandBindings();

            m_accountManager = Guard.ArgumentNull("AccountManager", accountManager);
            // Requests started by either CreateAccount overload report their outcome through these
            // three events, and each handler clears IsCreatingAccount.
            m_accountManager.AccountCreationCompleted += new AccountCreationCompletedHandler(OnAccountCreationCompleted);
            m_accountManager.ExternalAccountCreationCompleted += new ExternalAccountCreationCompletedHandler(OnExternalAccountCreationCompleted);
            m_accountManager.AccountCreationFailed += new AccountCreationFailedHandler(OnAccountCreationFailed);
        }

        #endregion

        #region IDisposable overrides

        protected override void DisposeDerived()
        {
            Renmevik.Component.ReporterLib.LogHelper.LogVerbose(base.SystemUIHandler, "Disposing AccountManagerViewModel", ReporterFlag.Session);

            // Removing a newly constructed delegate works because delegate equality compares
            // target and method, not instance identity.
            m_accountInfoViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnAccountInfoViewModelPropertyChanged);
            m_accountManager.AccountCreationCompleted -= new AccountCreationCompletedHandler(OnAccountCreationCompleted);
            m_accountManager.AccountCreationFailed -= new AccountCreationFailedHandler(OnAccountCreationFailed);
            m_accountManager.ExternalAccountCreationCompleted -= new ExternalAccountCreationCompletedHandler(OnExternalAccountCreationCompleted);

            // Note: There is no need to unregister from command bindings since any binding to a disposable view model is rejected

            if (m_personalChannelViewModel != null)
            {
                // This view model owns the child it created on demand; nulling the field means a
                // later read of PersonalChannelViewModel would build a new one.
                m_personalChannelViewModel.Dispose();
                m_personalChannelViewModel = null;
            }

            base.DisposeDerived();
        }

        #endregion

        #region IAccountViewModel Members

        public event AccountCreationSuccessEventHandler AccountCreated;

        public event AccountCreationFailEventHandler AccountCreationFailed;

        public Exception Error
        {
            get
            {
                return m_error;
            }
            set
            {
                // Exceptions compare by reference here, so assigning the same instance, or null
                // when already null, raises no notification.
                if (m_error == value)
                    return; // no change

                m_error = value;
                RaisePropertyChanged("Error");
            }
        }

        public bool IsCreatingAccount
        {
            get
            {
                return m_isCreatingAccount;
            }
            private set
            {
                if (m_isCreatingAccount == value)
                    return; // no change

                m_isCreatingAccount = value;
                RaisePropertyChanged("IsCreatingAccount");
                // CanCreateAccount is derived from this flag, so its listeners and the command's
                // CanExecute must be refreshed too.
                RaisePropertyChanged("CanCreateAccount");
                RaiseCanExecuteChanged(this.CreateAccountCommand);
            }
        }

        public bool CanCreateAccount
        {
            get
            {
                // Example: with valid input and no pending request this is true; after
                // CreateAccount sets the flag it is false until a handler clears it, blocking a
                // second submission through the command.
                return AccountInfoViewModel.IsValid && !IsCreatingAccount;
            }
        }

        public void CreateAccount()
        {
            // The flag is raised and the previous error cleared before the request, so the command
            // is disabled while it runs and an old Error is not shown for the new attempt.
            IsCreatingAccount = true;
            Error = null;

            m_accountManager.CreateAccount(
                AccountInfoViewModel.Username,
                AccountInfoViewModel.Email,
                AccountInfoViewModel.Password,
                m_accountInfoViewModel.AccountOptionalInfo,
                m_accountInfoViewModel.ClientAppInfo);
        }

        /// <summary>
        /// The external login path skips the info view model entirely, so no IsValid check applies
        /// here.
        /// </summary>
        public void CreateAccount(ExternalLoginInfo externalLoginInfo)
        {
            // Create the account
            IsCreatingAccount = true;
            Error = null;

            m_accountManager.CreateAccount(externalLoginInfo);
        }

        public ICommand CreateAccountCommand
        {
            get
            {
                // Returns the static shared command; RaiseCanExecuteChanged on it leads back to
                // CreateAccount_CanExecute through the local binding.
                return PublisherCommands.CreateAccountCommand;
            }
        }

        public IAccountInfoViewModel AccountInfoViewModel
        {
            get
            {
                return m_accountInfoViewModel;
            }
        }

        public IPersonalChannelViewModel PersonalChannelViewModel
        {
            get
            {
                // Created on first access from the manager's personal channel and released in
                // DisposeDerived.
                if (m_personalChannelViewModel == null)
                    m_personalChannelViewModel = new PersonalChannelViewModel(m_accountManager.PersonalChannel);

                return m_personalChannelViewModel;
            }
        }

        #endregion

        #region Private methods

        private void InitCommandBindings()
        {
            AddLocalCommandBinding(PublisherCommands.CreateAccountCommand, new ExecutedRoutedEventHandler(CreateAccount_Execute), new CanExecuteRoutedEventHandler(CreateAccount_CanExecute));
        }

        private void CreateAccount_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            CreateAccount();
        }

        private void CreateAccount_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateAccount;
        }

        private void OnAccountCreationFailed(object sender, CreateAccountOperationStatusEnum creationStatus, Exception exception)
        {
            // The manager reports failure either with an exception, which is passed on as is, or
            // with only a status, which is wrapped in AccountCreationException so subscribers and
            // Error always receive an Exception.
            if (exception != null)
            {
                Renmevik.Component.ReporterLib.LogHelper.LogException(SystemUIHandler, "AccountManagerViewModel. Failed to create acount", exception, Renmevik.Component.ReporterLib.ReporterFlag.Session);

                // Subscribers are notified before Error changes, so they see the value Error held
                // before this failure.
                if (AccountCreationFailed != null)
                    AccountCreationFailed(this, exception);

                Error = exception;
            }
            else
            {
                AccountCreationException exceptionStatus = new AccountCreationException(creationStatus);
                Renmevik.Component.ReporterLib.LogHelper.LogException(SystemUIHandler, "AccountManagerViewModel. Failed to create account", exceptionStatus, Renmevik.Component.ReporterLib.ReporterFlag.Session);

                if (AccountCreationFailed != null)
                    AccountCreationFailed(this, exceptionStatus);

                Error = exceptionStatus;
            }

            // Cleared last in both branches, which re-enables the command for another attempt.
            IsCreatingAccount = false;
        }

        /// <summary>
        /// The handlers for the two success paths differ only in their result type; both hand the
        /// user name and automatic login id to AccountCreationSuccessEventArgs.
        /// </summary>
        private void OnAccountCreationCompleted(object sender, CreateAccountResult accountCreationResult)
        {
            Renmevik.Component.ReporterLib.LogHelper.LogVerbose(base.SystemUIHandler, "AccountManagerViewModel. Account successfully created", ReporterFlag.Session);

            // Notify the ViewModel user
            if (AccountCreated != null)
                AccountCreated(this, new AccountCreationSuccessEventArgs(accountCreationResult.UserName, accountCreationResult.AutomaticLoginId));

            // Done
            IsCreatingAccount = false;
        }

        private void OnExternalAccountCreationCompleted(object sender, CreateSecurityTokenResult result)
        {
            Renmevik.Component.ReporterLib.LogHelper.LogVerbose(base.SystemUIHandler, "AccountManagerViewModel. Account successfully created", ReporterFlag.Session);

            // Notify the ViewModel user
            if (AccountCreated != null)
                AccountCreated(this, new AccountCreationSuccessEventArgs(result.UserName, result.AutomaticLoginId));

            // Done
            IsCreatingAccount = false;
        }

        private void OnAccountInfoViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsValid affects CanCreateAccount; all other property changes from the info view
            // model are ignored.
            if (BindableObject.IsProperty(sender, e, "IsValid"))
            {
                // Requery canExecute of Accept button
                RaisePropertyChanged("CanCreateAccount");
                RaiseCanExecuteChanged(this.CreateAccountCommand);
            }
        }

        #endregion

        #region Internal variables

        /// <summary>
        /// Typed as the concrete class because CreateAccount reads AccountOptionalInfo and
        /// ClientAppInfo through this field rather than through the interface property.
        /// </summary>
        private AccountInfoViewModel m_accountInfoViewModel;
        private IAccountManager m_accountManager;
        private PersonalChannelViewModel m_personalChannelViewModel;
        private bool m_isCreatingAccount;
        private Exception m_error;

        #endregion
    }
}
