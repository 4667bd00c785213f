/*
 * Wraps a CreatePersonalAccessRequest for one channel and exposes its member name, email and
 * keywords as bindable properties that write straight into that request. Only the email is
 * validated: each change to it feeds an email syntax validator and recomputes IsValid, which
 * starts false and stays false until a non-empty email passes the rule. Reset clears all three
 * fields through the same setters, so change notifications still fire.
 */
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.ViewModel.Publisher.Resources;

namespace Renmevik.ViewModel.Publisher
{
    class PersonalAccessCreationInfoViewModel : ViewModelBase, IPersonalAccessCreationInfoViewModel
    {
        #region Fields
        private bool m_isValid;

        private SyntaxValidator m_emailValidator;

        private CreatePersonalAccessRequest m_personalAccessInfo;
        #endregion

        #region ctor
        public PersonalAccessCreationInfoViewModel(long channelId)
        {
            m_personalAccessInfo = new CreatePersonalAccessRequest();
            m_personalAccessInfo.ChannelId = channelId; 
            
            m_emailValidator = new SyntaxValidator();
            m_emailValidator.AddRule(new SyntaxRule("^([a-zA-Z0-9_'-]+(\\.[a-zA-Z0-9_'-]+)*)@(([a-zA-Z0-9_-]+\\.)+)([a-zA-Z]{2,63})$", PublisherViewModelStrings.IDS_EMAIL_BADSYNTAX));
        }
        #endregion

        #region IPersonalAccessCreationInfoViewModel implementation
        /// <summary>
        /// Gets or sets the channel member email.
        /// </summary>
        /// <value>The channel member email.</value>
        public string MemberEmail
        {
            set
            {
                // Setting an unchanged email returns early, so neither validation nor
                // notifications run again.
                if (value == m_personalAccessInfo.MemberEmail)
                    return;

                // The request is updated before EvalValidity, which reads the new email back
                // through the MemberEmail getter.
                m_personalAccessInfo.MemberEmail = value;
                m_emailValidator.Input = m_personalAccessInfo.MemberEmail;

                // Validity is settled before the MemberEmail notification, so listeners reacting
                // to it already see the matching IsValid.
                EvalValidity();

                RaisePropertyChanged("MemberEmail");
            }
            get { return m_personalAccessInfo.MemberEmail; }
        }

        /// <summary>
        /// Gets the email validator.
        /// </summary>
        /// <value>The email validator.</value>
        public ISyntaxValidator EmailValidator
        {
            get { return m_emailValidator; }
        }

        /// <summary>
        /// Gets or sets the channel member name.
        /// </summary>
        /// <value>The channel member name.</value>
        public string MemberName
        {
            set
            {
                if (m_personalAccessInfo.MemberFullName == value)
                    return;

                m_personalAccessInfo.MemberFullName = value;
                RaisePropertyChanged("MemberName");
            }
            get { return m_personalAccessInfo.MemberFullName; }
        }

        /// <summary>
        /// Gets or sets the channel member keywords.
        /// </summary>
        /// <value>The channel member keywords.</value>
        public string MemberKeywords
        {
            set
            {
                if (m_personalAccessInfo.MemberKeywords == value)
                    return;

                m_personalAccessInfo.MemberKeywords = value;
                RaisePropertyChanged("MemberKeywords");
            }
            get { return m_personalAccessInfo.MemberKeywords; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid 
        {
            get { return m_isValid; }
            private set 
            {
                // Raises IsValid only on a real change, so repeated evaluations with the same
                // outcome stay silent.
                if (value == m_isValid)
                    return;

                m_isValid = value;
                RaisePropertyChanged("IsValid");
            } 
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            MemberName = string.Empty;
            // Clearing the email makes EvalValidity set IsValid to false, unless the email was
            // already empty and the setter returns early.
            MemberEmail = string.Empty;
            MemberKeywords = string.Empty;
        }
        #endregion

        #region Internal properties
        /// <summary>
        /// Returns the same request instance the setters modify, so it always reflects the current
        /// field values.
        /// </summary>
        internal CreatePersonalAccessRequest PersonalAccessRequest
        {
            get { return m_personalAccessInfo; }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Evals the validity.
        /// </summary>
        private void EvalValidity()
        {
            // A null or empty email is rejected without consulting the validator.
            if (string.IsNullOrEmpty(MemberEmail))
            {
                IsValid = false;
                return;
            }

            if (!EmailValidator.IsValid)
            {
                IsValid = false;
                return;
            }

            IsValid = true;
        }
        #endregion
    }
}
