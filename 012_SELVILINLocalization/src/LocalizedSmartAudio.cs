/*
 * Holds one smart-string parameter found by LocalizationManager, a selector path and a formatter
 * name, and renders it as "Ally.Name:gender", or with a leading '&' for audio keys.
 */
namespace SELVILIN.Localization
{
    public class LocalizedSmartAudio
    {
        public string FormaterName { get; private set; }
        public string Selector { get; private set; }
        /// <summary>
        /// Splits on '.', so "Ally.Name" gives "Ally" and "Name".
        /// </summary>
        public string[] SelectorParts => Selector.Split(OPERATOR);
        public string FullName => string.Format("{0}{1}{2}", Selector, SMART_SEPARATOR, FormaterName);
        /// <summary>
        /// How the parameter appears in an audio key, after the entry key: "&amp;Ally.Name:gender",
        /// as in "Intro_01&amp;Ally.Name:gender".
        /// </summary>
        public string AudioKeyParam => PARAMETER_SEPARATOR + FullName;

        public LocalizedSmartAudio(string pSelector, string pFormaterName)
        {
            FormaterName = pFormaterName;
            Selector = pSelector;
        }

        public override string ToString()
        {
            return FullName;
        }

        public static char OPERATOR = '.';
        public static char SMART_SEPARATOR = ':';
        public static char PARAMETER_SEPARATOR = '&';
    }
}
