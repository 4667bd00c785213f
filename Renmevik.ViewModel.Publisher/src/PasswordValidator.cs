using System.Text.RegularExpressions;
using Renmevik.Common;
using System.Collections.Generic;
using Renmevik.ViewModel.Publisher.Resources;

namespace Renmevik.ViewModel.Publisher
{
    public class PasswordValidator : SyntaxValidator, IPasswordValidator
    {
        #region Constants
        private const string MINLENGTH = ".{6,}";
        private const string LENGTH_ENHANCER = ".{10,}";
        protected const string PASSWORD_STRENGTH_NUMERIC_ENHANCER = "[0-9]";
        protected const string PASSWORD_STRENGTH_LOWERCASE_ENHANCER = "[a-z]";
        protected const string PASSWORD_STRENGTH_UPPERCASE_ENHANCER = "[A-Z]";
        protected const string PASSWORD_STRENGTH_SPECIALCHAR_ENHANCER = "[.,_]";
        #endregion

        #region Fields
        PasswordStrength m_strength = PasswordStrength.NoMeasure;
        /// <summary>
        /// Default to Fair meaning that by default, passwords with less than two 'quality'
        /// enhancers are not accepted
        /// </summary>
        PasswordStrength m_minimalStrength = PasswordStrength.Fair;
        #endregion

        #region ctor
        /// <summary>
        /// ctor
        /// </summary>
        public PasswordValidator()
        {
            AddRule(new SyntaxRule("^.{6,30}$", PublisherViewModelStrings.IDS_PASSWORD_LENGTH));
        }
        #endregion

        /// <summary>
        /// Gets the strength.
        /// </summary>
        /// <value>The strength.</value>
        public PasswordStrength Strength
        {
            get { return m_strength; }
            private set
            {
                if (m_strength == value)
                    return;

                m_strength = value;
                this.RaisePropertyChanged("Strength");
                this.RaisePropertyChanged("Violations");
                this.RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Get/Set the minimal strength that is accepted as being valide
        /// </summary>
        public PasswordStrength MinimalStrength
        {
            set
            {
                if (m_minimalStrength == value)
                    return;

                m_minimalStrength = value;

                this.RaisePropertyChanged("MinimalStrength");
                this.RaisePropertyChanged("Violations");
                this.RaisePropertyChanged("IsValid");
            }
            get { return m_minimalStrength; }
        }

        #region Overrides
        /// <summary>
        /// Gets a value indicating whether the input is considered as valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public override bool IsValid
        {
            get
            {
                return base.IsValid && IsStrongEnough;
            }
        }

        /// <summary>
        /// Gets the violations.
        /// </summary>
        /// <value>The violations.</value>
        public override string[] Violations
        {
            get
            {
                var list = new List<string>(base.Violations);

                // Append violation when not strong enough
                if (false == IsStrongEnough)
                    list.Add(PublisherViewModelStrings.IDS_ACCOUNT_PWDTOOWEAK);

                return list.ToArray();
            }
        }

        protected override void Evaluate()
        {
            base.Evaluate();

            // Reset evaluation
            if (string.IsNullOrEmpty(Input))
            {
                Strength = PasswordStrength.NoMeasure;
                return;
            }

            // All passwords (depending on MINLENGTH) are minimum strength
            var regex = new Regex(MINLENGTH);
            if (regex.IsMatch(Input) == false)
            {
                Strength = PasswordStrength.MinDisplayable;
                return;
            }
            int enhancer = 0;

            // Check for existence of numbers
            var regex_numenhancer = new Regex(PASSWORD_STRENGTH_NUMERIC_ENHANCER);
            if (regex_numenhancer.IsMatch(Input))
                enhancer++;

            // Check for existence of lower case letters
            var regex_lcenhancer = new Regex(PASSWORD_STRENGTH_LOWERCASE_ENHANCER);
            if (regex_lcenhancer.IsMatch(Input))
                enhancer++;

            // Check for existence of upper case letters
            var regex_ucenhancer = new Regex(PASSWORD_STRENGTH_UPPERCASE_ENHANCER);
            if (regex_ucenhancer.IsMatch(Input))
                enhancer++;

            // Check for existance of character like ".,_"
            var regex_ccenhancer = new Regex(PASSWORD_STRENGTH_SPECIALCHAR_ENHANCER);
            if (regex_ccenhancer.IsMatch(Input))
                enhancer++;

            // Upgrade strength because of a bigger length 
            var regex_lengthenhancer = new Regex(LENGTH_ENHANCER);
            if (regex_lengthenhancer.IsMatch(Input))
                enhancer++;

            // clamp enhancer to the strongest PasswordStrength value
            enhancer = enhancer > 4 ? 4 : enhancer;

            // Update password strength
            Strength = (PasswordStrength)enhancer;
        }

        protected bool IsStrongEnough
        {
            get
            {
                if (this.Input == null)
                    return true;
                else
                    return (int)Strength >= (int)MinimalStrength;
            }
        }
        #endregion
    }
}
