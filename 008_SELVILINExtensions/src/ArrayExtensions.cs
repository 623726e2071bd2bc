namespace SELVILIN.Extensions
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// True when the array holds an element equal to pValue.
        /// </summary>
        public static bool Contain<T>(this T[] pArray, T pValue)
        {
            return System.Array.IndexOf(pArray, pValue) >= 0;
        }

        /// <summary>
        /// The first element matching pPredicate, or default(T).
        /// </summary>
        public static T FirstOrDefault<T>(this T[] pArray, System.Func<T, bool> pPredicate)
        {
            return System.Linq.Enumerable.FirstOrDefault(pArray, pPredicate);
        }

        /// <summary>
        /// One element picked at random (UnityEngine.Random).
        /// </summary>
        public static T Random<T>(this T[] pArray)
        {
            return pArray[UnityEngine.Random.Range(0, pArray.Length)];
        }
    }
}
