namespace Renmevik.Common
{
    /// <summary>
    /// How strong a password is. VeryWeak to VeryStrong count its quality enhancers (0 to 4);
    /// NoMeasure is an empty password, MinDisplayable one that is too short to be measured.
    /// </summary>
    public enum PasswordStrength
    {
        NoMeasure = -2,
        MinDisplayable = -1,
        VeryWeak = 0,
        Weak = 1,
        Fair = 2,
        Strong = 3,
        VeryStrong = 4
    }
}
