using System;

namespace SELVILIN.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The value as an Ink LIST literal: its item names in brackets, e.g. "(Intro)", or
        /// "(Alice, Bob)" for combined flags. The story's LIST must use the enum's member names.
        /// </summary>
        public static string InkEnumFlagsFormatedValue<T>(this T pEnum) where T : System.Enum
        {
            return "(" + pEnum + ")";
        }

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
