/*
 * Keeps a PasswordBox and the login view model's Password in step in both directions, because
 * PasswordBox.Password cannot be data-bound. When the data context changes, the handlers move from
 * the old model to the new one and the box is loaded from the model. Typing writes back to the
 * model, and model changes to Password or IsUserLoggedIn refresh the box. m_isEditingPassword
 * stops the control's own edits from being echoed back into the box. Hyperlinks open their address
 * in the default browser.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using Renmevik.Common;
using Renmevik.Control.Common;
using Renmevik.ViewModel.Session;

namespace Renmevik.Control.Publisher {
	public partial class SignInControl : DFUserControl {
		public SignInControl() {
			InitializeComponent();
			DataContextChanged += OnDataContextChanged;
		}

		public void Init(ILoginViewModel loginViewModel,
						  CommandBindingCollection commandBindings) {
			base.Init(loginViewModel, commandBindings);
			SetDataContext();
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			var oldLoginViewModel = e.OldValue as ILoginViewModel;
			if (oldLoginViewModel != null) {
				// The old model is detached first so that a replaced model no longer calls into
				// this control.
				oldLoginViewModel.LogoutCommand.CanExecuteChanged -= OnLoginViewModelCanExecuteChanged;
				oldLoginViewModel.TryLoginCommand.CanExecuteChanged -= OnLoginViewModelCanExecuteChanged;
				((INotifyPropertyChanged)oldLoginViewModel).PropertyChanged -= OnLoginViewModelPropertyChanged;
			}

			var newLoginViewModel = e.NewValue as ILoginViewModel;
			if (newLoginViewModel != null) {
				newLoginViewModel.LogoutCommand.CanExecuteChanged += OnLoginViewModelCanExecuteChanged;
				newLoginViewModel.TryLoginCommand.CanExecuteChanged += OnLoginViewModelCanExecuteChanged;
				((INotifyPropertyChanged)newLoginViewModel).PropertyChanged += OnLoginViewModelPropertyChanged;
			}

			// This also runs when the new context is not a login model, and in that case the box
			// keeps its text.
			ViewModelToPasswordBox();
		}

		private void OnLoginViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// A Password change that this control raised itself is skipped, so the box is not
			// overwritten while the user types.
			if (BindableObject.IsProperty(sender, e, "IsUserLoggedIn")
				|| (BindableObject.IsProperty(sender, e, "Password") && !m_isEditingPassword)) {
				ViewModelToPasswordBox();
			}
		}

		private void OnLoginViewModelCanExecuteChanged(object sender, EventArgs e) {
			// This makes WPF re-query CanExecute, so controls bound to the login and logout
			// commands update their enabled state.
			CommandManager.InvalidateRequerySuggested();
		}

		private void OnPasswordBoxPasswordChanged(object sender, RoutedEventArgs e) {
			// The flag is set before the assignment so that a PropertyChanged raised during it is
			// ignored.
			m_isEditingPassword = true;
			if (DataContext != null) {
				var loginViewModel = DataContext as ILoginViewModel;
				if (loginViewModel != null)
					loginViewModel.Password = m_passwordBox.Password;
			}
			m_isEditingPassword = false;
		}

		private void ViewModelToPasswordBox() {
			if (DataContext != null) {
				var loginViewModel = DataContext as ILoginViewModel;
				if (loginViewModel != null)
					m_passwordBox.Password = loginViewModel.Password;
			}
		}

		private void RequestNavigateTo(object sender, RequestNavigateEventArgs e) {
			try {
				// Handled is set only if the start succeeds, and any failure is swallowed.
				Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
				e.Handled = true;
			}
			catch (Exception) {
			}
		}
		#region Private Fields

		private bool m_isEditingPassword;
		#endregion Private Fields
	}
}
