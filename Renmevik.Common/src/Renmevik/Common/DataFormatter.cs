using System;
using System.Globalization;

namespace Renmevik.Common
{
    /// <summary>
    /// Formats values for names and display.
    /// </summary>
    public static class DataFormatter
    {
        /// <summary>
        /// A name made from a date that sorts as the dates do ("2024-05-17 14.03.22"); it holds no
        /// character that a file name refuses.
        /// </summary>
        public static string CreateUniversalSortableNameFromDateTime(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH.mm.ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A name for an item made at that date, in the user's culture ("17/05/2024 14:03").
        /// </summary>
        public static string FormatNameBasedOnDateTime(DateTime dateTime)
        {
            return dateTime.ToString("g", CultureInfo.CurrentCulture);
        }
    }
}
