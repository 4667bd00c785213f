namespace Renmevik.Common
{
    /// <summary>
    /// A syntax validator for passwords that also measures their strength.
    /// </summary>
    public interface IPasswordValidator : ISyntaxValidator
    {
        PasswordStrength Strength { get; }
    }
}
