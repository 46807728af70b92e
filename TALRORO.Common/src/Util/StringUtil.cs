using System;
using System.Globalization;

namespace TALRORO.Common.Util
{
    /// <summary>
    /// Parsing of the server's values, the wire date format and display texts.
    /// </summary>
    public static class StringUtil
    {
        // server and upload dates: UTC, no zone designator
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public static int StrToInt(string s)
        {
            int i;
            // Null, empty or unparsable text gives 0, which cannot be told apart from a parsed
            // "0". Text is read with the invariant culture.
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : 0;
        }

        public static long StrToLong(string s)
        {
            long l;
            return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : 0;
        }

        public static double StrToDouble(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        public static bool StrToBool(string s)
        {
            // Only "1" or "true" in any case, with surrounding whitespace, counts as true. Null
            // and everything else are false.
            return s != null && (s.Trim() == "1" || s.Trim().Equals("true", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Reads a server time (UTC); the result has Kind Utc, MinValue if it does not parse.</summary>
        public static DateTime StrToDate(string s)
        {
            DateTime d;
            // AssumeUniversal reads a string without a zone as UTC, and AdjustToUniversal keeps
            // the result's Kind Utc.
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out d))
            {
                return d;
            }
            return DateTime.MinValue;
        }

        public static string DateToUTCStringFull(DateTime d)
        {
            // ToUniversalTime treats Local and Unspecified values as local time and shifts them.
            // Utc values stay unchanged.
            return d.ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        public static bool IsValidDate(DateTime d)
        {
            // MinValue is what StrToDate returns on failure, so this rejects unparsed dates.
            return d > DateTime.MinValue && d < DateTime.MaxValue;
        }

        /// <summary>"512 B", "1.2 KB", "3.5 MB", ...</summary>
        public static string FormatSize(long size)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            // The loop stops at TB. For example, 1536 gives "1.5 KB", and 2048 TB stays "2048 TB".
            while (value >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            // Bytes are shown whole; larger units show at most one decimal.
            return value.ToString(unit == 0 ? "0" : "0.#") + " " + units[unit];
        }

        /// <summary>Cuts s to at most maxLen characters, ending with "..." when cut.</summary>
        public static string GetShortString(string s, int maxLen)
        {
            if (s == null || s.Length <= maxLen)
            {
                return s ?? "";
            }
            // When cutting, maxLen must be at least 3 or Substring throws. For example, "abcdefgh"
            // with maxLen 6 gives "abc...".
            return s.Substring(0, maxLen - 3) + "...";
        }
    }
}
