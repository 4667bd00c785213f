using System.Text.RegularExpressions;

namespace Renmevik.Common
{
    /// <summary>
    /// A regular expression that a valid input matches, and the message shown when it does not.
    /// </summary>
    public class SyntaxRule
    {
        public SyntaxRule(string pattern, string message)
        {
            Pattern = pattern;
            Message = message;
        }

        public string Pattern { get; set; }

        public string Message { get; private set; }

        /// <summary>
        /// Whether the input (null counts as empty) matches the pattern; no input matches a rule
        /// whose pattern is not set yet.
        /// </summary>
        public bool IsMatch(string input)
        {
            return Pattern != null && Regex.IsMatch(input ?? string.Empty, Pattern);
        }
    }
}
