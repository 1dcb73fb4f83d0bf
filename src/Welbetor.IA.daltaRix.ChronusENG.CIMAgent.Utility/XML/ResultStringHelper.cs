using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility.XML
{
    /// <summary>
    /// Turns the values read from WMI and the registry into the texts and dates of the result XML.
    /// </summary>
    public static class ResultStringHelper
    {
        /// <summary>
        /// The value as text, an array's elements joined with ',', full-width ASCII characters and spaces turned half-width.
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>The text</returns>
        public static string GetText(object value)
        {
            var values = value as Array;
            var text = values == null ? Convert.ToString(value, CultureInfo.InvariantCulture)
                : string.Join(",", values.Cast<object>().Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
            var halfWidth = new StringBuilder(text.Length);
            foreach (var c in text)
            {
                if (c >= '\uFF01' && c <= '\uFF5E')
                {
                    halfWidth.Append((char)(c - 0xFEE0));
                }
                else
                {
                    halfWidth.Append(c == '\u3000' ? ' ' : c);
                }
            }
            return halfWidth.ToString();
        }

        /// <summary>
        /// Parses the registry's InstallDate, written yyyyMMdd.
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="date">The date parsed</param>
        /// <returns>true when the value is such a date</returns>
        public static bool ParseDate(object value, out DateTime date)
        {
            return DateTime.TryParseExact(value as string, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }
    }
}
