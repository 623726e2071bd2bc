/*
 * Replaces a TMP dropdown's option texts with their UI-table translations, treating the texts set
 * on the component as the keys.
 */
using System;
using TMPro;
using UnityEngine;

namespace SELVILIN.Localization
{
    public class LocalizedDropDown : MonoBehaviour
    {
        /// <summary>
        /// After this runs the options hold translations, not keys, so any later reload must supply
        /// keys through Keys or LoadLanguage.
        /// </summary>
        private void Start()
        {
            var dropdown = GetComponent<TMP_Dropdown>();
            var keys = new string[dropdown.options.Count];
            for (int i = 0; i < dropdown.options.Count; i++)
            {
                keys[i] = dropdown.options[i].text;
            }
            LoadLanguage(keys);
        }

        public string[] Keys { set => LoadLanguage(value); }

        /// <summary>
        /// Loops over the dropdown's options, so pKeys needs one key per option; a short array or a
        /// failed lookup logs the error and shows "Text" for that option.
        /// </summary>
        public void LoadLanguage(string[] pKeys)
        {
            TMP_Dropdown lDropDown = GetComponent<TMP_Dropdown>();
            for (int i = 0; i < lDropDown.options.Count; i++)
            {
                try
                {
                    lDropDown.options[i].text = LocalizationManager.Instance.UI(pKeys[i]);
                }
                catch (Exception lErr)
                {
                    Debug.LogError(lErr.Message);
                    lDropDown.options[i].text = "Text";
                }
            }
        }
    }
}
