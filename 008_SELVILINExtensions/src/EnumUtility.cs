using System;
using System.Linq;

namespace SELVILIN.Extensions
{
    public static class EnumUtility
    {
        /// <summary>
        /// Every single-bit value of the flags enum T, in rising order, each once (aliases and
        /// 0 or combined values left out).
        /// </summary>
        public static T[] FlagsToArray<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Select(x => Convert.ToUInt64(x))
                .Where(x => x != 0 && (x & (x - 1)) == 0).Distinct().OrderBy(x => x)
                .Select(x => (T)Enum.ToObject(typeof(T), x)).ToArray();
        }
    }
}
