/*
 * Fills the required TMP dropdown with one entry per available locale, preselects the current
 * locale and switches the selected locale when the user picks another entry.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using TMPro;
using System.Collections.Generic;

namespace SELVILIN.Localization
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class TMPLocaleDropdown : MonoBehaviour
    {
        private TMP_Dropdown _dropdown;

        void Start()
        {
            _dropdown = GetComponent<TMP_Dropdown>();
            List<TMP_Dropdown.OptionData> lOptions = new();
            // Stays 0 when the selected locale is not in the list.
            int localeIndex = 0;

            var locales = LocalizationSettings.AvailableLocales.Locales;
            for (int i = 0; i < locales.Count; ++i)
            {
                var locale = locales[i];
                if (LocalizationSettings.SelectedLocale == locale)
                    localeIndex = i;

                // Keeps the first word of the native name and uppercases its first letter:
                // "français (France)" becomes "Français".
                string lLocaleStr = locale.Identifier.CultureInfo.NativeName.Split(" ")[0];
                lOptions.Add(new TMP_Dropdown.OptionData(lLocaleStr[0].ToString().ToUpper() + lLocaleStr[1..]));
            }

            _dropdown.options = lOptions;
            _dropdown.value = localeIndex;
            // Subscribed after value is set, so the initial selection does not reassign the
            // locale.
            _dropdown.onValueChanged.AddListener(LocaleSelected);
        }
        /// <summary>
        /// The index maps back into AvailableLocales.Locales, so it relies on the options having
        /// been built in that list's order.
        /// </summary>
        static void LocaleSelected(int index)
        {
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[index];
        }
    }
}
