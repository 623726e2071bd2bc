namespace SELVILIN.Extensions
{
    public static class UnityFileUtility
    {
    }
}
