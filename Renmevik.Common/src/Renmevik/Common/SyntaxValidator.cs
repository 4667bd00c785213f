using System.Collections.Generic;

namespace Renmevik.Common
{
    /// <summary>
    /// Checks its input against its rules. IsValid and Violations follow the rules as they are
    /// when asked, so a rule whose pattern changes is taken into account; each new input is
    /// evaluated and announced.
    /// </summary>
    public class SyntaxValidator : BindableObject, ISyntaxValidator
    {
        private readonly List<SyntaxRule> m_rules = new List<SyntaxRule>();
        private string m_input;

        public string Input
        {
            get { return m_input; }
            set
            {
                if (m_input == value)
                {
                    return;
                }

                m_input = value;
                Evaluate();
                RaisePropertyChanged("Input");
            }
        }

        public virtual bool IsValid
        {
            get { return m_rules.TrueForAll(rule => rule.IsMatch(m_input)); }
        }

        /// <summary>
        /// The messages of the rules that the input breaks.
        /// </summary>
        public virtual string[] Violations
        {
            get
            {
                return m_rules.FindAll(rule => !rule.IsMatch(m_input)).ConvertAll(rule => rule.Message).ToArray();
            }
        }

        public void AddRule(SyntaxRule rule)
        {
            m_rules.Add(rule);
            Evaluate();
        }

        protected virtual void Evaluate()
        {
            RaisePropertyChanged("Violations");
            RaisePropertyChanged("IsValid");
        }
    }
}
