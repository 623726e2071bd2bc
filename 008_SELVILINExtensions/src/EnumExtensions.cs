using System;

namespace SELVILIN.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The value declared after pValue; the last one wraps round to the first.
        /// </summary>
        public static T NextValue<T>(this T pValue) where T : struct, Enum
        {
            T[] lValues = (T[])Enum.GetValues(typeof(T));
            int lNext = Array.IndexOf(lValues, pValue) + 1;
            return lValues[lNext % lValues.Length];
        }
    }
}
