using System;

namespace SELVILIN.Extensions
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Returns time formatted in minutes and seconds only until it reaches an hour
        /// then it switches to hours and minutes
        /// </summary>
        public static string FormatTimeSpanLocalized(this TimeSpan pTimeSpan, UnityEngine.Localization.Locale pLocale)
        {
            // Hours is only the 0 to 23 component: 1h 5m 30s shows "1h 5m", while exactly one day
            // shows "0m 0s".
            if (pTimeSpan.Hours > 0)
            {
                return pTimeSpan.ToString("%h\\h\\ %m\\m", pLocale.Formatter);
            }

            return pTimeSpan.ToString("%m\\m\\ %s\\s", pLocale.Formatter);
        }
    }
}
