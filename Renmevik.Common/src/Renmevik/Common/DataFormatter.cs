using System;
using System.Globalization;
using System.Text;

namespace Renmevik.Common
{
    /// <summary>
    /// Turns times, dates, sizes and resolutions into the texts that the program shows, and dates
    /// into names.
    /// </summary>
    public static class DataFormatter
    {
        /// <summary>
        /// Number of decimals of the seconds in a formatted duration.
        /// </summary>
        public const string DEFAULT_DURATION_DECIMALS_FORMATTER = "1";

        private const long REFERENCE_TIME_PER_SECOND = 10000000L;
        private static readonly string[] s_byteSizeUnits = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// A name made of the date and time that sorts as they do and can be used as a file name.
        /// </summary>
        public static string CreateUniversalSortableNameFromDateTime(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH-mm-ss-fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A match name from a date: its date and time in the current culture, without seconds.
        /// </summary>
        public static string FormatNameBasedOnDateTime(DateTime dateTime)
        {
            return dateTime.ToString("g", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// A reference time (10,000,000 units a second) as [h:]mm:ss, with the number of decimals
        /// of the seconds given as text.
        /// </summary>
        public static string FormatReferenceTime(long referenceTime, string decimalsFormatter)
        {
            return FormatReferenceTime(referenceTime, int.Parse(decimalsFormatter, CultureInfo.InvariantCulture), false);
        }

        /// <summary>
        /// A reference time as [h:]mm:ss with resolution decimals of the seconds; the time is
        /// rounded to the last decimal when round is set, else cut after it.
        /// </summary>
        public static string FormatReferenceTime(long referenceTime, int resolution, bool round)
        {
            long unit = REFERENCE_TIME_PER_SECOND;
            for (int i = 0; i < resolution; i++)
            {
                unit /= 10;
            }
            long units = round ? (referenceTime + unit / 2) / unit : referenceTime / unit;
            TimeSpan time = TimeSpan.FromTicks(units * unit);

            var text = new StringBuilder();
            if (time.Hours > 0 || time.Days > 0)
            {
                text.Append((int)time.TotalHours).Append(':');
            }
            text.Append(time.Minutes.ToString("00")).Append(':').Append(time.Seconds.ToString("00"));
            if (resolution > 0)
            {
                long fraction = units % (REFERENCE_TIME_PER_SECOND / unit);
                text.Append(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Append(fraction.ToString(new string('0', resolution)));
            }
            return text.ToString();
        }

        /// <summary>
        /// A date through a composite format; a standard format followed by "__" leaves the seconds
        /// out ("{0:G__}" is the general date with the short time).
        /// </summary>
        public static string FormatDateTime(DateTime dateTime, string format, IFormatProvider formatProvider)
        {
            return string.Format(formatProvider, format.Replace("G__", "g"), dateTime);
        }

        /// <summary>
        /// A size in bytes with the largest unit that keeps it at 1 or more, one decimal.
        /// </summary>
        public static string FormatByteSize(double size)
        {
            int unit = 0;
            while (size >= 1024 && unit < s_byteSizeUnits.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return string.Format(CultureInfo.CurrentCulture, unit == 0 ? "{0:0} {1}" : "{0:0.0} {1}", size, s_byteSizeUnits[unit]);
        }

        /// <summary>
        /// A video resolution as width x height followed by i (interlaced) or p (progressive).
        /// </summary>
        public static string FormatVideoResolution(int width, int height, bool interlaced)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}x{1}{2}", width, height, interlaced ? "i" : "p");
        }

        /// <summary>
        /// The text with its diacritics taken off its letters (é becomes e).
        /// </summary>
        public static string RemoveDiacritics(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var result = new StringBuilder(text.Length);
            foreach (char c in text.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    result.Append(c);
                }
            }
            return result.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
