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
        private const long ReferenceTimePerSecond = 10000000L;

        /// <summary>
        /// The decimals of a second that durations show.
        /// </summary>
        public const string DEFAULT_DURATION_DECIMALS_FORMATTER = "1";

        /// <summary>
        /// A time in reference units (100 ns) as [h:]mm:ss with the given number of decimals of a
        /// second; hours show from one hour on. Rounded up when asked, else down.
        /// </summary>
        public static string FormatReferenceTime(long referenceTime, int decimals, bool roundUp)
        {
            string sign = referenceTime < 0 ? "-" : string.Empty;
            long unit = ReferenceTimePerSecond;
            for (int i = 0; i < decimals; i++)
            {
                unit /= 10;
            }
            long units = System.Math.Abs(referenceTime) / unit;
            if (roundUp && System.Math.Abs(referenceTime) % unit != 0)
            {
                units++;
            }
            long scale = ReferenceTimePerSecond / unit;
            long seconds = units / scale;
            string fraction = decimals > 0 ? "." + (units % scale).ToString(new string('0', decimals), CultureInfo.InvariantCulture) : string.Empty;
            string text = seconds >= 3600
                ? string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60)
                : string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", seconds / 60, seconds % 60);
            return sign + text + fraction;
        }

        /// <summary>
        /// The same with the decimals written as text ("2"), rounded down.
        /// </summary>
        public static string FormatReferenceTime(long referenceTime, string decimals)
        {
            return FormatReferenceTime(referenceTime, int.Parse(decimals, CultureInfo.InvariantCulture), false);
        }

        /// <summary>
        /// A date through a composite format; "G__" stands for the general date without seconds.
        /// </summary>
        public static string FormatDateTime(DateTime dateTime, string format, IFormatProvider formatProvider)
        {
            return string.Format(formatProvider, format.Replace("G__", "g"), dateTime);
        }

        /// <summary>
        /// A size in bytes with the largest unit that keeps it at 1 or more (B, KB, MB, GB, TB).
        /// </summary>
        public static string FormatByteSize(double bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            int unit = 0;
            while (System.Math.Abs(bytes) >= 1024 && unit < units.Length - 1)
            {
                bytes /= 1024;
                unit++;
            }
            return string.Format(CultureInfo.CurrentCulture, unit == 0 ? "{0:0} {1}" : "{0:0.#} {1}", bytes, units[unit]);
        }

        /// <summary>
        /// A video size as width x height, with p (progressive) or i (interlaced).
        /// </summary>
        public static string FormatVideoResolution(int width, int height, bool isInterlaced)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}x{1}{2}", System.Math.Abs(width), System.Math.Abs(height), isInterlaced ? "i" : "p");
        }

        public static string FormatNameBasedOnDateTime(DateTime dateTime)
        {
            return dateTime.ToString("g", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The text without its diacritics (é becomes e), to compare names as the user reads them.
        /// </summary>
        public static string RemoveDiacritics(string text)
        {
            return StringNormalizer.Normalize(text, false);
        }
    }
}
