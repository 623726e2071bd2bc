using System;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace SELVILIN.Localization
{
    /// <summary>
    /// Shows a UI table entry in a TMP text component. On Start, the text written in the component is
    /// taken as the key when none is set, as LocalizedDropDown does for its options; the text is read
    /// again whenever the locale changes. A missing key or any lookup failure logs the error and shows
    /// "Text".
    /// </summary>
    [RequireComponent(typeof(TMP_Text))]
    public abstract class BaseLocalizedText<T> : MonoBehaviour where T : TMP_Text
    {
        [SerializeField] private string _key;

        private T _text;

        public string Key
        {
            get => _key;
            set
            {
                _key = value;
                if (_text != null)
                    LoadLanguage();
            }
        }

        private void Start()
        {
            _text = GetComponent<T>();
            if (string.IsNullOrEmpty(_key))
                _key = _text.text;
            LoadLanguage();
            LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
        }

        private void OnDestroy()
        {
            LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
        }

        private void OnLocaleChanged(Locale pLocale) => LoadLanguage();

        public void LoadLanguage()
        {
            try
            {
                _text.SetText(LocalizationManager.Instance.UI(_key));
            }
            catch (Exception lErr)
            {
                Debug.LogError(lErr.Message);
                _text.SetText("Text");
            }
        }
    }
}
