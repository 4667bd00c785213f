/*
 * Holds the data for a new account request and keeps a single validity flag current as the user
 * types. Username, email, password, their confirmations and the terms agreement are written into
 * one CreateAccountRequest and fed to validators, and each of those setters then calls
 * EvalValidity to recompute IsValid. Optional fields such as names, address, language, country and
 * newsletter pass straight through to the request's optional info and never affect validity.
 * Language and country are exposed both as display names and as two-letter codes, through lookup
 * tables. The confirmation fields are checked against patterns rebuilt from the main field each
 * time it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using Renmevik.DCPSecurity.Base;
using Renmevik.ViewModel.Publisher.Resources;
using Renmevik.Common;
using Regex = System.Text.RegularExpressions.Regex;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Viewmodel containing all necessary information for creation of DCP account.
    /// </summary>
    public class AccountInfoViewModel : ViewModelBase, IAccountInfoViewModel
    {
		/// <summary>
		/// Constructor for the AccountInfoViewModel.
		/// </summary>
		public AccountInfoViewModel()
			: base()
		{
			// The optional info object is created here because every optional property reads it
			// through AccountOptionalInfo without a null check, and the newsletter option starts
			// switched on.
			m_accountCreationInfo = new CreateAccountRequest();
			m_accountCreationInfo.OptionalAccountInfo = new CreateAccountOptionalInfo();
			m_accountCreationInfo.OptionalAccountInfo.WantsNewsletter = true;
			// Takes the shared static client info as it is at construction time, so every instance
			// built before the static is replaced refers to the same object.
			m_accountCreationInfo.ClientAppInfo = gClientAppInfo;

			m_emailValidator = new SyntaxValidator();
			m_emailValidator.AddRule(new SyntaxRule(
					"^([a-zA-Z0-9_'-]+(\\.[a-zA-Z0-9_'-]+)*)@(([a-zA-Z0-9_-]+\\.)+)([a-zA-Z]{2,63})$", 
					PublisherViewModelStrings.IDS_EMAIL_BADSYNTAX));

			m_confirmEmailValidator = new SyntaxValidator();
			// The rule starts with the current ConfirmEmail value as its pattern, and the Email
			// setter replaces that pattern with the anchored, escaped email each time the email
			// changes.
			m_confirmEmailMatch = new SyntaxRule(ConfirmEmail, PublisherViewModelStrings.IDS_WRONG_CONFIRMEMAIL);
			m_confirmEmailValidator.AddRule(m_confirmEmailMatch);

			m_usernameValidator = new SyntaxValidator();
			// Both rules must pass: the first requires 3 to 30 characters of any kind, and the
			// second allows only ASCII letters, digits, dot, underscore and space. "ab" fails the
			// length rule and "bob!" fails the character rule.
			m_usernameValidator.AddRule(new SyntaxRule("^.{3,30}$", PublisherViewModelStrings.IDS_USERNAME_LENGTH));
			m_usernameValidator.AddRule(new SyntaxRule("^[a-zA-Z0-9._ ]*$", PublisherViewModelStrings.IDS_USERNAME_FORBIDDENCHAR));

			m_passwordValidator = new PasswordValidator();

			m_confirmPasswordValidator = new SyntaxValidator();
			m_confirmPasswordMatch = new SyntaxRule(ConfirmPassword, PublisherViewModelStrings.IDS_WRONG_CONFIRMPASSWORD);
			m_confirmPasswordValidator.AddRule(m_confirmPasswordMatch);		}

		/// <summary>
		/// The login name for the user.
		/// </summary>
		public string Username
		{
			get
			{
				return m_accountCreationInfo.UserName;
			}
			set
			{
				if (value == m_accountCreationInfo.UserName)
				{
					return;
				}

				m_accountCreationInfo.UserName = value;
				// The validator input is updated before EvalValidity runs, so the recomputed
				// IsValid reflects the new name rather than the previous one.
				m_usernameValidator.Input = value;

				EvalValidity();
				RaisePropertyChanged("Username");
			}
		}

		/// <summary>
		/// User name validator.
		/// </summary>
		public ISyntaxValidator UserNameValidator
		{
			get
			{
				return m_usernameValidator;
			}
		}

		/// <summary>
		/// User's email address.
		/// </summary>
		public string Email
		{
			get
			{
				return m_accountCreationInfo.EmailAddress;
			}
			set
			{
				if (value == m_accountCreationInfo.EmailAddress)
				{
					return;
				}

				m_accountCreationInfo.EmailAddress = value;
				EmailValidator.Input = m_accountCreationInfo.EmailAddress;
				
				m_confirmEmailMatch.Pattern = "^" + Regex.Escape(m_accountCreationInfo.EmailAddress ?? string.Empty) + "$";

				EvalValidity();
				RaisePropertyChanged("Email");
			}
		}

		/// <summary>
		/// User Email validator.
		/// </summary>
		public ISyntaxValidator EmailValidator
		{
			get
			{
				return m_emailValidator;
			}
		}

		/// <summary>
		/// Email confirmation.
		/// </summary>
		public string ConfirmEmail
		{
			get
			{
				return m_confirmEmail;
			}
			set
			{
				if (value == m_confirmEmail)
				{
					return;
				}

				m_confirmEmail = value;

				ConfirmEmailValidator.Input = m_confirmEmail;

				EvalValidity();
				RaisePropertyChanged("ConfirmEmail");
			}
		}

		/// <summary>
		/// Confirmation Email validator.
		/// </summary>
		public ISyntaxValidator ConfirmEmailValidator
		{
			get
			{
				return m_confirmEmailValidator;
			}
		}

		/// <summary>
		/// User's chosen password.
		/// </summary>
		public string Password
		{
			get
			{
				return m_accountCreationInfo.Password;
			}
			set
			{
				if (value == m_accountCreationInfo.Password)
				{
					return;
				}

				m_accountCreationInfo.Password = value;

				PasswordValidator.Input = m_accountCreationInfo.Password;
				// Built the same way as the email confirmation pattern, so ConfirmPassword is
				// valid only when it equals Password character for character.
				m_confirmPasswordMatch.Pattern = "^" + Regex.Escape(m_accountCreationInfo.Password ?? string.Empty) + "$";

				EvalValidity();
				RaisePropertyChanged("Password");
			}
		}

		/// <summary>
		/// Password validator.
		/// </summary>
		public IPasswordValidator PasswordValidator
		{
			get
			{
				return m_passwordValidator;
			}
		}

		/// <summary>
		/// Password confirmation.
		/// </summary>
		public string ConfirmPassword
		{
			get
			{
				return m_confirmPassword;
			}
			set
			{
				if (value == m_confirmPassword)
				{
					return;
				}

				m_confirmPassword = value;

				ConfirmPasswordValidator.Input = m_confirmPassword;

				EvalValidity();
				RaisePropertyChanged("ConfirmPassword");
			}
		}

		/// <summary>
		/// Confirmation Password validator.
		/// </summary>
		public ISyntaxValidator ConfirmPasswordValidator
		{
			get
			{
				return m_confirmPasswordValidator;
			}
		}

		/// <summary>
		/// Whether or not user has agreed to terms and conditions.
		/// </summary>
		public bool AgreeToTerms
		{
			get
			{
				return m_agreeToTerms;
			}
			set
			{
				if (value == m_agreeToTerms)
				{
					return;
				}

				m_agreeToTerms = value;

				EvalValidity();
				RaisePropertyChanged("AgreeToTerms");
			}
		}

		/// <summary>
		/// URL for terms and conditions.
		/// </summary>
		public string TermsAndConditionsUrl
		{
			get
			{
				return "http://www.videoportal.example/Links/TermsAndConditions";
			}
		}

		/// <summary>
		/// URL for privacy policy.
		/// </summary>
		public string PrivacyPolicyUrl
		{
			get
			{
				return "http://www.videoportal.example/Links/PrivacyPolicy";
			}
		}

		/// <summary>
		/// User's first name.
		/// </summary>
		public string FirstName
		{
			get
			{
				return AccountOptionalInfo.FirstName;
			}
			set
			{
				if (value == AccountOptionalInfo.FirstName)
				{
					return;
				}
				AccountOptionalInfo.FirstName = value;
                RaisePropertyChanged("FirstName");
			}
		}
				
		/// <summary>
		/// User's last name.
		/// </summary>
		public string LastName
		{
			get
			{
				return AccountOptionalInfo.LastName;
			}
			set
			{
				if (value == AccountOptionalInfo.LastName)
				{
					return;
				}
				AccountOptionalInfo.LastName = value;
                RaisePropertyChanged("LastName");
			}
		}
		
		/// <summary>
		/// List of languages in which DCP account can be created.
		/// </summary>
		public string[] SupportedLanguages
		{
			get
			{
				return m_supportedLanguages.Keys.ToArray();
			}
		}
		
		/// <summary>
		/// User's language.
		/// </summary>
		public string Language
		{
			get
			{
				// Looks up the stored code in reverse to find its display name, and returns null
				// when the stored code is not one of the supported languages.
				if (!m_supportedLanguages.ContainsValue(AccountOptionalInfo.Language))
				{
					return null;
				}
				foreach (KeyValuePair<string, string> kvp in m_supportedLanguages)
				{
					if (kvp.Value == AccountOptionalInfo.Language)
					{
						return kvp.Key;
					}
				}
				return null;
			}
			set
			{
				// Only display names that are keys of the table are accepted, and any other name
				// throws. Both Language and LanguageCode are notified because they read the same
				// stored code.
				if (!m_supportedLanguages.ContainsKey(value))
				{
					throw new ArgumentOutOfRangeException();
				}
				if (m_supportedLanguages[value] == AccountOptionalInfo.Language)
				{
					return;
				}
				AccountOptionalInfo.Language = m_supportedLanguages[value];
				RaisePropertyChanged("Language");
				RaisePropertyChanged("LanguageCode");
			}
		}

		/// <summary>
		/// User's language (2-lettered code).
		/// </summary>
		public string LanguageCode
		{
			get
			{
				if (!m_supportedLanguages.ContainsValue(AccountOptionalInfo.Language))
				{
					return null;
				}
				return AccountOptionalInfo.Language;
			}
			set
			{
				// Takes a two-letter code instead of a display name, and it must be one of the
				// table's values.
				if (!m_supportedLanguages.ContainsValue(value))
				{
					throw new ArgumentOutOfRangeException();
				}
				if (value == AccountOptionalInfo.Language)
				{
					return;
				}
				AccountOptionalInfo.Language = value;
				RaisePropertyChanged("Language");
				RaisePropertyChanged("LanguageCode");
			}
		}

		/// <summary>
		/// Organization to which user is affiliated.
		/// </summary>
		public string Organization
		{
			get
			{
				return AccountOptionalInfo.Organization;
			}
			set
			{
				if (value == AccountOptionalInfo.Organization)
				{
					return;
				}
				AccountOptionalInfo.Organization = value;
                RaisePropertyChanged("Organization");
			}
		}

		/// <summary>
		/// Address of user.
		/// </summary>
		public string Address
		{
			get
			{
				return AccountOptionalInfo.Address;
			}
			set
			{
				if (value == AccountOptionalInfo.Address)
				{
					return;
				}
				AccountOptionalInfo.Address = value;
                RaisePropertyChanged("Address");
			}
		}

		/// <summary>
		/// Zip code of user.
		/// </summary>
		public string Zip
		{
			get
			{
				return AccountOptionalInfo.Zip;
			}
			set
			{
				if (value == AccountOptionalInfo.Zip)
				{
					return;
				}
				AccountOptionalInfo.Zip = value;
                RaisePropertyChanged("Zip");
			}
		}

		/// <summary>
		/// City the user is located in.
		/// </summary>
		public string City
		{
			get
			{
				return AccountOptionalInfo.City;
			}
			set
			{
				if (value == AccountOptionalInfo.City)
				{
					return;
				}
				AccountOptionalInfo.City = value;
                RaisePropertyChanged("City");
			}
		}

		/// <summary>
		/// List of supported countries, sorted by name.
		/// </summary>
		public string[] SupportedCountries
		{
			get
			{
				// Keys come back ordered by the SortedDictionary's default string comparer, which
				// sorts them by display name.
				return SupportedCountryCodes.Keys.ToArray();
			}
		}

		/// <summary>
		/// The country user lives in.
		/// </summary>
		public string Country
		{
			get
			{
				if (!SupportedCountryCodes.ContainsValue(AccountOptionalInfo.Country))
				{
					return null;
				}
				foreach (KeyValuePair<string, string> kvp in SupportedCountryCodes)
				{
					if (kvp.Value == AccountOptionalInfo.Country)
					{
						return kvp.Key;
					}
				}
				return null;
			}
			set
			{
				// Mirrors the Language setter: the display name must be a known key, and the
				// stored uppercase code is what reaches the request.
				if (!SupportedCountryCodes.ContainsKey(value))
				{
					throw new ArgumentOutOfRangeException();
				}
				if (SupportedCountryCodes[value] == AccountOptionalInfo.Country)
				{
					return;
				}
				AccountOptionalInfo.Country = SupportedCountryCodes[value];
				RaisePropertyChanged("Country");
				RaisePropertyChanged("CountryCode");
			}
		}

		/// <summary>
		/// The country user lives in (2-lettered country code).
		/// </summary>
		public string CountryCode
		{
			get
			{
				if (!SupportedCountryCodes.ContainsValue(AccountOptionalInfo.Country))
				{
					return null;
				}
				return AccountOptionalInfo.Country;
			}
			set
			{
				if (!SupportedCountryCodes.ContainsValue(value))
				{
					throw new ArgumentOutOfRangeException();
				}
				if (value == AccountOptionalInfo.Country)
				{
					return;
				}
				AccountOptionalInfo.Country = value;
				RaisePropertyChanged("CountryCode");
				RaisePropertyChanged("Country");
			}
		}

		/// <summary>
		/// Determines whether user wishes to be contacted with periodic news updates.
		/// </summary>
		public bool WantsNewsletter
		{
			get
			{
				return AccountOptionalInfo.WantsNewsletter;
			}
			set
			{
				if (value == AccountOptionalInfo.WantsNewsletter)
				{
					return;
				}
				AccountOptionalInfo.WantsNewsletter = value;
                RaisePropertyChanged("WantsNewsletter");
			}
		}

		/// <summary>
		/// Client application hosting this
		/// </summary>
		public ClientAppInfo ClientAppInfo
		{
			get
			{
				return m_accountCreationInfo.ClientAppInfo;
			}
			set
			{
				if (m_accountCreationInfo.ClientAppInfo == value)
				{
					return;
				}
				m_accountCreationInfo.ClientAppInfo = value;
				RaisePropertyChanged("ClientAppInfo");
			}
		}

		/// <summary>
		/// Whether the AccountInfoViewModel is validated
		/// </summary>
		public bool IsValid
		{
			get { return m_isValid; }
			private set
			{
				if (value == m_isValid)
				{
					return;
				}
				m_isValid = value;
                RaisePropertyChanged("IsValid");
			}
		}

		internal CreateAccountOptionalInfo AccountOptionalInfo
		{
			get
			{
				return m_accountCreationInfo.OptionalAccountInfo;
			}
		}

		private SortedDictionary<string, string> m_countries;
		/// <summary>
		/// Built on first use and then cached for this instance. Each specific culture is mapped to
		/// its region, and several cultures can share one region (for example, en-US and es-US both
		/// give US), so the value check keeps only the first display name seen for each code.
		/// </summary>
		private SortedDictionary<string, string> SupportedCountryCodes
		{
			get
			{
				if (m_countries == null)
				{
					m_countries = new SortedDictionary<string, string>();
					foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
					{
						RegionInfo region = new RegionInfo(culture.Name);
						if (!m_countries.ContainsValue(region.TwoLetterISORegionName.ToUpper()))
						{
							m_countries.Add(region.DisplayName, region.TwoLetterISORegionName.ToUpper());
						}
					}
				}

				return m_countries;
			}
		}

		private static Renmevik.DCPSecurity.Base.ClientAppInfo g_clientAppInfo;

		/// <summary>
		/// Gets/Sets Application information
		/// </summary>
		public static Renmevik.DCPSecurity.Base.ClientAppInfo gClientAppInfo
		{
			// Created lazily on the first read. An instance copies this reference into its request
			// only in its constructor, so assigning a new value later does not change instances
			// that already exist.
			get
			{
				if (g_clientAppInfo == null)
				{
					g_clientAppInfo = new DCPSecurity.Base.ClientAppInfo();
				}
				return g_clientAppInfo;
			}
			set
			{
				g_clientAppInfo = value;
			}
		}

		/// <summary>
		/// Resets the view model to its default state.
		/// </summary>
		public void Reset()
		{
			// Each field is cleared through its setter, so validator inputs, confirmation
			// patterns, EvalValidity and change notifications all run. WantsNewsletter ends up
			// false here, unlike the constructor's default of true.
			Email = null;
			ConfirmEmail = null;
			Password = null;
			ConfirmPassword = null;
			AgreeToTerms = false;
			FirstName = null;
			LastName = null;
			Organization = null;
			Address = null;
			Zip = null;
			City = null;
			WantsNewsletter = false;
		}

		private SyntaxValidator m_emailValidator;
		private IPasswordValidator m_passwordValidator;
		private SyntaxValidator m_usernameValidator;
		private SyntaxValidator m_confirmPasswordValidator;
		private SyntaxRule m_confirmPasswordMatch;
		private SyntaxValidator m_confirmEmailValidator;
		private SyntaxRule m_confirmEmailMatch;

		private CreateAccountRequest m_accountCreationInfo;

		private string m_confirmEmail;
		private string m_confirmPassword;
		private bool m_agreeToTerms;
		private bool m_isValid;
		
		/// <summary>
		/// Maps the display name shown to the user to the two-letter code that is stored in the
		/// request's optional info.
		/// </summary>
		private Dictionary<string, string> m_supportedLanguages = new Dictionary<string, string>()
		{
			{ "English", "en" },
			{ "Français", "fr" },
			{ "Deutsch", "de" },
			{ "Italiano", "it" },
			{ "한국어", "ko" },
			{ "日本語", "ja" },
			{ "Español", "es" },
			{ "中国的", "zh" }
		};

		/// <summary>
		/// Runs the checks in a fixed order and sets IsValid to false at the first one that fails.
		/// IsValid raises its change notification only when the value actually flips, so repeated
		/// failures stay silent.
		/// </summary>
		private void EvalValidity()
		{
			if (!m_usernameValidator.IsValid)
			{
				IsValid = false;
				return;
			}
			if (string.IsNullOrEmpty(Email))
			{
				IsValid = false;
				return;
			}
			if (string.IsNullOrEmpty(Password))
			{
				IsValid = false;
				return;
			}
			if (string.IsNullOrEmpty(ConfirmPassword))
			{
				IsValid = false;
				return;
			}
			if (!AgreeToTerms)
			{
				IsValid = false;
				return;
			}
			// The email syntax and the confirmation match are checked together. A mismatched
			// confirmation therefore fails here even when the email itself is well formed.
			if (!EmailValidator.IsValid || !m_confirmEmailValidator.IsValid)
			{
				IsValid = false;
				return;
			}
			if (!PasswordValidator.IsValid)
			{
				IsValid = false;
				return;
			}
			if (!m_confirmPasswordValidator.IsValid)
			{
				IsValid = false;
				return;
			}
			// IsValid becomes true only when every required field and validator check above has
			// passed.
			IsValid = true;
		}
    }
}
