using System;
using System.ComponentModel;
using System.Windows.Input;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Session;

namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// Signs in to the session manager of a session context with the user name and password, or
    /// with the automatic login id when no password is given, and signs out. Its commands are
    /// global: they serve the window that shows it.
    /// </summary>
    public class LoginViewModel : DisposableViewModelBase, ILoginViewModel
    {
        #region Private Fields

        private readonly ISessionManager m_sessionManager;
        private string m_userName;
        private string m_password;
        private string m_automaticLoginId;
        private ICommand m_tryLoginCommand;
        private ICommand m_logoutCommand;

        #endregion

        public LoginViewModel(ISessionContext sessionContext)
        {
            m_sessionManager = sessionContext != null ? sessionContext.SessionManager : null;
            if (m_sessionManager != null)
            {
                m_userName = m_sessionManager.UserName;
                m_sessionManager.PropertyChanged += OnSessionManagerPropertyChanged;
            }
            AddGlobalCommandBinding(TryLoginCommand, TryLogin_Execute, TryLogin_CanExecute);
            AddGlobalCommandBinding(LogoutCommand, Logout_Execute, Logout_CanExecute);
        }

        #region Properties

        public string UserName
        {
            get { return m_userName; }
            set { m_userName = value; OnInputChanged("UserName"); }
        }

        public string Password
        {
            get { return m_password; }
            set { m_password = value; OnInputChanged("Password"); }
        }

        public string AutomaticLoginId
        {
            get { return m_automaticLoginId; }
            set { m_automaticLoginId = value; OnInputChanged("AutomaticLoginId"); }
        }

        public bool IsUserLoggedIn
        {
            get { return m_sessionManager != null && m_sessionManager.IsUserLoggedIn; }
        }

        public ILoginSettings LoginSettings { get; set; }

        public ICommand TryLoginCommand
        {
            get { return m_tryLoginCommand ?? (m_tryLoginCommand = new Renmevik.Windows.Input.RoutedCommand("TryLoginCommand", typeof(LoginViewModel))); }
        }

        public ICommand LogoutCommand
        {
            get { return m_logoutCommand ?? (m_logoutCommand = new Renmevik.Windows.Input.RoutedCommand("LogoutCommand", typeof(LoginViewModel))); }
        }

        private bool CanTryLogin
        {
            get
            {
                return m_sessionManager != null && !IsUserLoggedIn && !string.IsNullOrEmpty(UserName)
                    && (!string.IsNullOrEmpty(Password) || !string.IsNullOrEmpty(AutomaticLoginId));
            }
        }

        #endregion

        #region Commands

        private void TryLogin_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Password))
            {
                m_sessionManager.Login(AutomaticLoginId);
            }
            else
            {
                m_sessionManager.Login(UserName, Password);
            }
            e.Handled = true;
        }

        private void TryLogin_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanTryLogin;
        }

        private void Logout_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            m_sessionManager.Logout(new ClientAppInfo());
            e.Handled = true;
        }

        private void Logout_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsUserLoggedIn;
        }

        #endregion

        private void OnInputChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
            RaiseCanExecuteChanged(TryLoginCommand);
        }

        private void OnSessionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "IsUserLoggedIn"))
            {
                if (IsUserLoggedIn)
                {
                    UserName = m_sessionManager.UserName ?? UserName;
                }
                RaisePropertyChanged("IsUserLoggedIn");
                RaiseCanExecuteChanged(TryLoginCommand);
                RaiseCanExecuteChanged(LogoutCommand);
            }
        }

        protected override void DisposeDerived()
        {
            if (m_sessionManager != null)
            {
                m_sessionManager.PropertyChanged -= OnSessionManagerPropertyChanged;
            }
        }
    }
}
