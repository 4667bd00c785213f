namespace Renmevik.Common
{
    /// <summary>
    /// Brings texts to one form for searching and sorting: no diacritics, and lower case when asked.
    /// </summary>
    public static class StringNormalizer
    {
        /// <summary>
        /// The text without its diacritics, in lower case when ignoreCase is set; null gives an
        /// empty text.
        /// </summary>
        public static string Normalize(string value, bool ignoreCase)
        {
            string normalized = DataFormatter.RemoveDiacritics(value ?? string.Empty);
            return ignoreCase ? normalized.ToLowerInvariant() : normalized;
        }
    }
}
