namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// General constants
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Value of a tag to indicate that it's a variable duration one.
        /// </summary>
        public const long VariableDuration = -1;
    }
}
