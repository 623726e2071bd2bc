namespace SELVILIN.Extensions
{
    /// <summary>
    /// The callback shapes the framework hands around. Callers write CustomDelegate.VoidDelegate, or
    /// import the delegates with "using static SELVILIN.Extensions.CustomDelegate".
    /// </summary>
    public static class CustomDelegate
    {
        public delegate void VoidDelegate();

        public delegate void GenericDelegate<T>(T pValue);

        public delegate void GenericDelegate<T, K>(T pFirst, K pSecond);
    }
}
