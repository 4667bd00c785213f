using System.Collections.Generic;
using System.Text.RegularExpressions;
using Renmevik.Common;
using Xunit;

namespace Renmevik.Tests.ViewModel
{
    /// <summary>
    /// Form fields are checked by syntax validators, as the account and channel forms build them.
    /// </summary>
    public class SyntaxValidatorTests
    {
        [Fact]
        public void InputIsCheckedAgainstEveryRule()
        {
            var userName = new SyntaxValidator();
            userName.AddRule(new SyntaxRule("^.{3,30}$", "length"));
            userName.AddRule(new SyntaxRule("^[a-zA-Z0-9._ ]*$", "forbidden"));
            var changes = new List<string>();
            userName.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

            Assert.False(userName.IsValid);
            Assert.Equal(new[] { "length" }, userName.Violations);

            userName.Input = "a#";
            Assert.Equal(new[] { "length", "forbidden" }, userName.Violations);
            Assert.Contains("IsValid", changes);

            userName.Input = "jo.smith";
            Assert.True(userName.IsValid);
            Assert.Empty(userName.Violations);
        }

        [Fact]
        public void ConfirmationRuleFollowsItsPattern()
        {
            var confirmPassword = new SyntaxValidator();
            var match = new SyntaxRule(null, "wrong confirmation");
            confirmPassword.AddRule(match);

            confirmPassword.Input = "secret1";
            Assert.False(confirmPassword.IsValid);

            match.Pattern = @"\b" + Regex.Escape("secret1") + @"\b";
            Assert.True(confirmPassword.IsValid);

            match.Pattern = @"\b" + Regex.Escape("secret2") + @"\b";
            Assert.Equal(new[] { "wrong confirmation" }, confirmPassword.Violations);
        }
    }
}
