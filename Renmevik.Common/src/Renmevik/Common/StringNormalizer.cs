using System.Globalization;
using System.Text;

namespace Renmevik.Common
{
    /// <summary>
    /// Brings texts to one form for searching and sorting: no diacritics, and lower case when asked.
    /// </summary>
    public static class StringNormalizer
    {
        /// <summary>
        /// The text without its diacritics (é becomes e), in lower case when ignoreCase is set;
        /// null gives an empty text.
        /// </summary>
        public static string Normalize(string value, bool ignoreCase)
        {
            var result = new StringBuilder();
            foreach (char c in (value ?? string.Empty).Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    result.Append(c);
                }
            }
            string normalized = result.ToString().Normalize(NormalizationForm.FormC);
            return ignoreCase ? normalized.ToLowerInvariant() : normalized;
        }
    }
}
