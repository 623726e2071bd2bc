namespace SELVILIN.Extensions
{
    public static class IntExtensions
    {
        /// <summary>
        /// The value, or 0 when it is negative.
        /// </summary>
        public static int NotNegative(this int pValue)
        {
            return pValue < 0 ? 0 : pValue;
        }
    }
}
