/*
 * Checks the settings window and the base window the menus share. Managers sets up localization,
 * an EventSystem, and a PlayerInput with a UserInputController whose "UI" map has Cancel on
 * escape; it returns the AudioManager from Part001AudioTests. Settings builds a hidden
 * BaseSettingsMenu with one audio tab, a language dropdown, a scrollbar and six volume sliders.
 * The tests change the music slider and check what reaches the AudioManager and the saved user
 * options on apply, cancel and reset.
 */
using System.Collections.Generic;
using SELVILIN.GGJ;
using SELVILIN.User;
using SELVILIN.UserInputs;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part019MenuTests : EngineTest
	{
		/// <summary>The global managers the menus use: user data, localization, audio and the player's input, with
		/// the "UI" map's Cancel on escape.</summary>
		internal static AudioManager Managers()
		{
			Scene.Localization();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			var asset = ScriptableObject.CreateInstance<InputActionAsset>();
			asset.AddControlScheme(UserInputController.KEYBOARD_CONTROL_SCHEME_NAME, "Keyboard", "Mouse");
			// Escape on this Cancel action is what closes the settings window in the cancel test.
			asset.AddActionMap("UI").AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape");
			using (Engine.Loading())
			{
				var input = Scene.Add<PlayerInput>().Set("m_Actions", asset);
				input.gameObject.AddComponent<UserInputController>().Set("_input", input);
			}
			return Part001AudioTests.Audio();
		}

		/// <summary>The settings window as the menu scene holds it, hidden, its music slider wired to it.</summary>
		internal static BaseSettingsMenu Settings(GameObject pParent = null)
		{
			var go = new GameObject("Settings");
			go.SetActive(false);
			if (pParent != null) go.transform.SetParent(pParent.transform);
			BaseSettingsMenu menu;
			using (Engine.Loading())
			{
				// The array is handed to the group before it is filled, because the group and its
				// one tab refer to each other.
				var tabs = new TabButton[1];
				var group = Part001TutorialFrameTests.Child<TabGroup>(go, "Tabs").Set("_tabs", tabs);
				tabs[0] = Part001TutorialFrameTests.Child<TabButton>(go, "AudioTab").Set("_tabGroup", group).Set("_goToDisplay", new GameObject("AudioPage")).Set("_navigationMapOnSelect", new NavigationMap[0]);
				var language = Part001TutorialFrameTests.Child<TMP_Dropdown>(go, "Language");
				// French first, English second: with English selected, the test expects the
				// dropdown to show index 1.
				language.options = new List<TMP_Dropdown.OptionData> { new TMP_Dropdown.OptionData("Français"), new TMP_Dropdown.OptionData("English") };
				// A MusicVolume of 0.8 is the default Reset brings back.
				menu = go.AddComponent<BaseSettingsMenu>().Set("_startTabButton", tabs[0]).Set("_defaultOptions", new Options { MusicVolume = 0.8f })
					.Set("_deactivateSelectedGo", Part001TutorialFrameTests.Child<Button>(go, "Apply").gameObject).Set("_startSelectable", Part001TutorialFrameTests.Child<Slider>(go, "Master"))
					.Set("_audioScrollbar", Part001TutorialFrameTests.Child<Scrollbar>(go, "Scroll")).Set("_languageDropdown", language);
				// Each label is turned into a field name: "Master" to _masterVolumeSlider, "UI" to
				// _uIVolumeSlider, "SFX" to _sfxVolumeSlider. Master already exists as
				// _startSelectable, so it is looked up rather than created twice.
				foreach (string volume in new[] { "Master", "Music", "Ambiance", "UI", "SFX", "Voice" })
					menu.Set("_" + (volume == "UI" ? "uI" : volume == "SFX" ? "sfx" : volume.ToLower()) + "VolumeSlider", volume == "Master" ? go.transform.Find("Master").GetComponent<Slider>() : Part001TutorialFrameTests.Child<Slider>(go, volume));
			}
			go.transform.Find("AudioTab").GetComponent<TabButton>().GoToSelectOnAction = go.transform.Find("Master").gameObject;
			// Hooking the slider by hand means setting its value calls OnMusicVolumeSliderChange,
			// which reaches the AudioManager at once.
			go.transform.Find("Music").GetComponent<Slider>().onValueChanged.AddListener(menu.OnMusicVolumeSliderChange);
			return menu;
		}

		private static Slider Slider(BaseSettingsMenu pMenu, string pName) => pMenu.transform.Find(pName).GetComponent<Slider>();

		[Fact]
		public void SettingsShowTheSavedOptionsChangeTheVolumeLiveAndApplySavesThem()
		{
			var audio = Managers();
			var menu = Settings();
			var shown = new List<bool>();
			menu.ActiveTrigger += shown.Add;

			menu.Display();
			// Two frames let the window fill its controls from the saved options and select
			// Master, the tab's GoToSelectOnAction.
			Engine.Step(2);
			Assert.True(menu.IsDisplayed);
			float saved = UserData.Instance.Pref.Options.MusicVolume;
			Assert.Equal((saved, 1, 1f), (Slider(menu, "Music").value, menu.transform.Find("Language").GetComponent<TMP_Dropdown>().value, menu.transform.Find("Scroll").GetComponent<Scrollbar>().value));
			Assert.Equal(menu.transform.Find("Master").gameObject, EventSystem.current.currentSelectedGameObject);

			Slider(menu, "Music").value = 0.3f;
			Assert.Equal(0.3f, audio.MusicVolume);
			// Apply must store 0.3 in the user options and hide the window, raising ActiveTrigger
			// with false after the earlier true.
			menu.OnApplySettingButtonClick();
			Assert.Equal(0.3f, UserData.Instance.Pref.Options.MusicVolume);
			Assert.False(menu.IsDisplayed);
			Assert.Equal(new[] { true, false }, shown);
		}

		[Fact]
		public void CancelRestoresTheSavedVolumeAndLocaleAndResetTakesTheDefaults()
		{
			var audio = Managers();
			var menu = Settings();
			float saved = UserData.Instance.Pref.Options.MusicVolume;
			menu.Display();
			Engine.Step();
			Slider(menu, "Music").value = 0.3f;
			Locale english = LocalizationSettings.SelectedLocale;
			// The locale is switched before cancelling so the test can check that cancel restores
			// it.
			LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale("fr");

			// Escape goes through the "UI" map's Cancel, which must hide the window and put back
			// the saved volume and locale.
			DeviceInput.PressAndRelease("<Keyboard>/escape");
			Assert.False(menu.IsDisplayed);
			Assert.Equal(saved, audio.MusicVolume);
			Assert.Equal(english, LocalizationSettings.SelectedLocale);

			menu.Display();
			// Reset sets the slider and live volume to the 0.8 default but leaves the saved
			// options untouched.
			menu.OnResetButtonClick();
			Assert.Equal((0.8f, 0.8f), (Slider(menu, "Music").value, audio.MusicVolume));
			Assert.Equal(saved, UserData.Instance.Pref.Options.MusicVolume);
		}

		[Fact]
		public void WindowRaisesItsTriggerBeforeShowingAndHidingAndCheckHideTogglesOnlyWhenShown()
		{
			var go = new GameObject("Window");
			go.SetActive(false);
			var window = go.AddComponent<BaseWindow>();
			var seen = new List<(bool raised, bool activeThen)>();
			// Storing activeSelf at each trigger shows whether the window was still inactive, or
			// still active, when it fired.
			window.ActiveTrigger += b => seen.Add((b, go.activeSelf));

			// On a hidden window CheckHide returns false and raises no trigger.
			Assert.False(window.CheckHide());
			window.Display();
			Assert.True(window.CheckHide());
			// (true,false) shows the show trigger fired before activation, and (false,true) that
			// the hide trigger fired before deactivation.
			Assert.Equal(new[] { (true, false), (false, true) }, seen);
			Assert.False(window.IsDisplayed);
		}
	}
}
