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
    }
}
