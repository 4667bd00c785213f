namespace Renmevik.ViewModel.Publisher
{
    using Renmevik.DCPSecurity.Base;
    using System;
    
    /// <summary>
    /// Delegate type
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="error"></param>
    public delegate void AccountCreationFailEventHandler(object sender, Exception error);

    /// <summary>
    /// Delegate type
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void AccountCreationSuccessEventHandler(object sender, AccountCreationSuccessEventArgs e);

    /// <summary>
    /// Delegate type for requesting the dialog to be closed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void RequestCloseEventHandler(object sender, RequestCloseEventArgs e);

    /// <summary>
    /// View model for account manager
    /// </summary>
    public interface IAccountManagerViewModel : System.ComponentModel.INotifyPropertyChanged, IViewModelBase, Renmevik.Windows.Input.ICommandBinding, IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Gets the account information view model
        /// </summary>
        IAccountInfoViewModel AccountInfoViewModel { get; }

        /// <summary>
        /// Gets a value indicating whether we can create the account
        /// </summary>
        bool CanCreateAccount { get; }

        /// <summary>
        /// Gets a value indicating whether we are creating the account
        /// </summary>
        bool IsCreatingAccount { get; }
    
        /// <summary>
        /// Get the personal channal view model
        /// </summary>
        IPersonalChannelViewModel PersonalChannelViewModel { get; }

        #endregion

        #region Public Commands

        /// <summary>
        /// Gets the command link to CreateAccount
        /// </summary>
        System.Windows.Input.ICommand CreateAccountCommand { get; }

        #endregion

        #region Public Methods and operators

        /// <summary>
        /// Create the account
        /// </summary>
        void CreateAccount();
        /// <summary>
        /// Create the account with a given RenmevikID
        /// </summary>
        /// <param name="externalLoginInfo"></param>
        void CreateAccount(ExternalLoginInfo externalLoginInfo);
        #endregion

        #region Public Events

        /// <summary>
        /// Event raised when the account is successfully created.
        /// </summary>
        event AccountCreationSuccessEventHandler AccountCreated;

        /// <summary>
        /// Event raised when the account was not successfully created.
        /// </summary>
        event AccountCreationFailEventHandler AccountCreationFailed;

        /// <summary>
        /// Gets or sets any error.
        /// </summary>
        Exception Error { get; set; }

        #endregion
    }

    /// <summary>
    /// View model for account information edition
    /// </summary>
    public interface IAccountInfoViewModel : System.ComponentModel.INotifyPropertyChanged, IViewModelBase
    {
        #region Public Properties

        #region Account Security

        /// <summary>
        /// Get the user name
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// User name validator
        /// </summary>
        Renmevik.Common.ISyntaxValidator UserNameValidator { get; }

        /// <summary>
        /// Get the email
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// Email validator
        /// </summary>
        Renmevik.Common.ISyntaxValidator EmailValidator { get; }

        /// <summary>
        /// Get the email confirmation
        /// </summary>
        string ConfirmEmail { get; set; }

        /// <summary>
        /// Email confirmation validator
        /// </summary>
        Renmevik.Common.ISyntaxValidator ConfirmEmailValidator { get; }

        /// <summary>
        /// Get the password
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Password validator
        /// </summary>
        Renmevik.Common.IPasswordValidator PasswordValidator { get; }

        /// <summary>
        /// Get the password confirmation
        /// </summary>
        string ConfirmPassword { get; set; }

        /// <summary>
        /// Password confirmation validator
        /// </summary>
        Renmevik.Common.ISyntaxValidator ConfirmPasswordValidator { get; }

        /// <summary>
        /// Get or set whether the user has agreed to the terms and conditions
        /// </summary>
        bool AgreeToTerms { get; set; }

        /// <summary>
        /// Gets the User Terms&amp;Conditions url
        /// </summary>
        string TermsAndConditionsUrl { get; }

        /// <summary>
        /// Gets the Privacy Policy url
        /// </summary>
        string PrivacyPolicyUrl { get; }

        #endregion

        #region Personal information

        /// <summary>
        /// Get the first name
        /// </summary>
        string FirstName { get; set; }

        /// <summary>
        /// Get the last name
        /// </summary>
        string LastName { get; set; }
        /// <summary>
        /// Get the supported languages for account creation
        /// </summary>
        string[] SupportedLanguages { get; }

        /// <summary>
        /// Get the language (automatically inferred from the language code)
        /// </summary>
        string Language { get; set; }

        /// <summary>
        /// Get the language code
        /// </summary>
        string LanguageCode { get; set; }

        /// <summary>
        /// Get the organization
        /// </summary>
        string Organization { get; set; }

        /// <summary>
        /// Get the address
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Get the zip
        /// </summary>
        string Zip { get; set; }

        /// <summary>
        /// Get the city
        /// </summary>
        string City { get; set; }

        /// <summary>
        /// Get the supported countries for account creation
        /// </summary>
        string[] SupportedCountries { get; }

        /// <summary>
        /// Get the country
        /// </summary>
        string Country { get; set; }

        /// <summary>
        /// Get the country code
        /// </summary>
        string CountryCode { get; set; }

        #endregion

        #region Miscellaneous

        /// <summary>
        /// Get of set whether the user wants to subscribe to the newsletter
        /// </summary>
        bool WantsNewsletter { get; set; }

        /// <summary>
        /// Gets the client application associated with the user.
        /// If null, the app associated with the current environment  will be used
        /// </summary>
        ClientAppInfo ClientAppInfo { get; set; }

        /// <summary>
        /// Gets a value indicating whether the content is valid for the given syntax
        /// </summary>
        bool IsValid { get;}

        #endregion

        #endregion
    }

    /// <summary>
    /// Viewmodel for account creation/display
    /// </summary>
    public interface IAccountCreationWizardViewModel : System.ComponentModel.INotifyPropertyChanged, Renmevik.Windows.Input.ICommandBinding, IMainViewModel, IViewModelBase, IDisposable
    {
        /// <summary>
        /// Get/Set the View model for Account Manager 
        /// </summary>
        IAccountManagerViewModel AccountManagerViewModel { get; set; }

        #region Public Method

        /// <summary>
        /// Sequence to next step in the wizard
        /// </summary>
        void MoveNext();

        /// <summary>
        /// Cancel the current step
        /// </summary>
        void Cancel();

        #endregion

        #region Public Events

        /// <summary>
        /// Event raised when the dialog should be closed
        /// </summary>
        event RequestCloseEventHandler RequestClose;

        #endregion

        #region Public Properties

        /// <summary>
        /// Get the current page view model
        /// </summary>
        IViewModelBase CurrentPage { get; }

        /// <summary>
        /// Get the current page title
        /// </summary>
        string CurrentTitle { get; }

        /// <summary>
        /// Gets a value indicating whether the current page is the last one
        /// </summary>
        bool IsLastPage { get; }

        /// <summary>
        /// Gets a value indicating whether we can cancel the current step
        /// </summary>
        bool CanCancel { get; }

        /// <summary>
        /// Gets a value indicating whether we can move to the next step
        /// </summary>
        bool CanMoveNext { get; }
        #endregion
        #region Public Commands

        /// <summary>
        /// Gets the command link to MoveNext
        /// </summary>
        System.Windows.Input.ICommand MoveNextCommand { get; }

        /// <summary>
        /// Gets the command link to Cancel
        /// </summary>
        System.Windows.Input.ICommand CancelCommand { get; }
        #endregion

    }
}
