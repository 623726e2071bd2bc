/*
 * Settings window built on BaseWindow that previews changes live and keeps them only on apply.
 * Display copies the stored options and current locale into the controls and snapshots the locale.
 * Each slider handler pushes its value straight into AudioManager. Apply saves the slider values
 * through UserData and closes with the base Hide. Closing any other way, by Hide or by the Cancel
 * input, resets audio to the stored options and the locale to the snapshot, so unapplied edits are
 * dropped. Reset loads the default options into both the controls and AudioManager without saving
 * them.
 */
using TMPro;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using SELVILIN.UserInputs;
using SELVILIN.Async;
using SELVILIN.User;

namespace SELVILIN.GGJ
{
    public class BaseSettingsMenu : BaseWindow
    {
        /// <summary>
        /// Name of the input action bound to Cancel while the window is enabled.
        /// </summary>
        readonly string CANCEL = "Cancel";

        [SerializeField] private TabButton _startTabButton;
        [SerializeField] private Options _defaultOptions;
        /// <summary>
        /// Given the UI selection on close, so focus leaves controls that are about to be
        /// deactivated.
        /// </summary>
        [SerializeField] private GameObject _deactivateSelectedGo;
        [SerializeField] private Selectable _startSelectable;
        [SerializeField] private Scrollbar _audioScrollbar;


        [Header("Gameplay")]
        [SerializeField] private TMP_Dropdown _languageDropdown;

        [Space(10)]
        [Header("Audio")]
        [SerializeField] private Slider _masterVolumeSlider;
        [SerializeField] private Slider _musicVolumeSlider;
        [SerializeField] private Slider _ambianceVolumeSlider;
        [SerializeField] private Slider _uIVolumeSlider;
        [SerializeField] private Slider _sfxVolumeSlider;
        [SerializeField] private Slider _voiceVolumeSlider;

        /// <summary>
        /// Locale current when Display last ran; Hide and Reset return to it.
        /// </summary>
        private Locale _startLocale;

        private void OnEnable()
        {
            // Registered in OnEnable and removed in OnDisable, so Cancel only fires while the
            // window's object is active.
            UserInputController.Instance.AddAction(CANCEL, Cancel);
        }

        private void OnDisable()
        {
            UserInputController.Instance.RemoveAction(CANCEL, Cancel);
        }

        private void SetControlsValue(Options pOptions, Locale pLocale)
        {
            // Assigning Slider.value raises the slider's change event, so any volume handler wired
            // to it runs as well.
            _masterVolumeSlider.value = pOptions.MasterVolume;
            _musicVolumeSlider.value = pOptions.MusicVolume;
            _ambianceVolumeSlider.value = pOptions.AmbianceVolume;
            _uIVolumeSlider.value = pOptions.UIVolume;
            _sfxVolumeSlider.value = pOptions.SFXVolume;
            _voiceVolumeSlider.value = pOptions.VoicesVolume;

            // Takes the first word of the culture's native name, for example "français (France)"
            // gives "français".
            string lLocalformatedName = pLocale.Identifier.CultureInfo.NativeName.Split(" ")[0];
            // Upper-cases the first letter ("Français") and selects the dropdown option with
            // exactly that text; SetValueWithoutNotify keeps the dropdown's change event from
            // firing.
            _languageDropdown.SetValueWithoutNotify(_languageDropdown.options.FindIndex(x => x.text == lLocalformatedName[0].ToString().ToUpper() + lLocalformatedName.Substring(1, lLocalformatedName.Length - 1)));
        }


        private void Cancel(InputAction.CallbackContext ctx)
        {
            EventSystem.current.SetSelectedGameObject(_deactivateSelectedGo);
            // Goes through the overridden Hide, so unapplied audio and locale changes are
            // reverted.
            Hide();
        }

        #region Audio Options
        public void OnMasterVolumeSliderChange(float pValue)
        {
            AudioManager.Instance.MasterVolume = pValue;
        }

        public void OnMusicVolumeSliderChange(float pValue)
        {
            AudioManager.Instance.MusicVolume = pValue;
        }

        public void OnAmbianceVolumeSliderChange(float pValue)
        {
            AudioManager.Instance.AmbianceVolume = pValue;
        }

        public void OnUIVolumeSliderChange(float pValue)
        {
            AudioManager.Instance.UIVolume = pValue;
        }

        public void OnSFXVolumeSliderChange(float pValue)
        {
            AudioManager.Instance.SFXVolume = pValue;
        }

        public void OnVoicesVolumeSliderChange(float pValue)
        {
            AudioManager.Instance.VoicesVolume = pValue;
        }
        #endregion

        public void OnResetButtonClick()
        {
            // Controls, locale and live audio are reset together; nothing is saved until Apply.
            SetControlsValue(_defaultOptions, _startLocale);
            LocalizationSettings.SelectedLocale = _startLocale;
            AudioManager.Instance.SetPlayerOptions(_defaultOptions);
        }

        public void OnApplySettingButtonClick()
        {
            // UITextScale has no control in this window, so the stored value is carried over
            // unchanged.
            UserData.Instance.ApplyOptions(new Options()
            {
                MasterVolume = _masterVolumeSlider.value,
                MusicVolume = _musicVolumeSlider.value,
                AmbianceVolume = _ambianceVolumeSlider.value,
                UIVolume = _uIVolumeSlider.value,
                SFXVolume = _sfxVolumeSlider.value,
                VoicesVolume = _voiceVolumeSlider.value,
                UITextScale = UserData.Instance.Pref.Options.UITextScale,
            });
            EventSystem.current.SetSelectedGameObject(_deactivateSelectedGo);
            // The base Hide raises ActiveTrigger with false but runs no revert of the applied options.
            base.Hide();
        }

        public async override void Display()
        {
            // Controls are filled from the saved options before the window becomes visible.
            SetControlsValue(UserData.Instance.Pref.Options, LocalizationSettings.SelectedLocale);
            // Snapshotted before any edit so Hide and Reset can restore it.
            _startLocale = LocalizationSettings.SelectedLocale;
            // Submitting the start tab makes every opening begin on the same tab.
            _startTabButton.OnSubmit(new BaseEventData(EventSystem.current));
            base.Display();
            // Selected after base.Display has activated the window.
            _startSelectable.Select();
            // Waits one update after activation before the audio scrollbar is set to 1.
            await AsyncUtility.WaitForUpdate;
            _audioScrollbar.value = 1;
        }

        public override void Hide()
        {
            // Relies on Display having set _startLocale earlier.
            AudioManager.Instance.SetPlayerOptions(UserData.Instance.Pref.Options);
            LocalizationSettings.SelectedLocale = _startLocale;
            base.Hide();
        }
    }
}
