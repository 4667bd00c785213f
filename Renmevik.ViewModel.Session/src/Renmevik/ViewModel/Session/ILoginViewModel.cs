using System;
using System.ComponentModel;
using System.Windows.Input;
using Renmevik.Windows.Input;

namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// Signs the user in to the session's library and out of it.
    /// </summary>
    public interface ILoginViewModel : IViewModelBase, ICommandBinding, INotifyPropertyChanged, IDisposable
    {
        string UserName { get; set; }

        string Password { get; set; }

        /// <summary>Signs in without a password when none is given.</summary>
        string AutomaticLoginId { get; set; }

        bool IsUserLoggedIn { get; }

        ILoginSettings LoginSettings { get; set; }

        ICommand TryLoginCommand { get; }

        ICommand LogoutCommand { get; }
    }
}
