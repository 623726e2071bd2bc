// The main menu (with its settings window) and the loading screen, as their scene files hold them.
using SELVILIN.GGJ;
using SELVILIN.Localization;
using SELVILIN.UI;
using SELVILIN.User;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace SELVILIN.Player
{
	public static partial class Scenes
	{
		/// <summary>A UI object with one component, under a parent.</summary>
		private static T UI<T>(string name, Component parent) where T : Component
		{
			// Every UI object is created with a RectTransform, not a plain Transform, so layout
			// components can work on it.
			var go = new GameObject(name, typeof(RectTransform));
			// A null parent leaves the object at the root of the scene being built, as the two
			// canvases are; passing false keeps the local position instead of the world one.
			if (parent != null) go.transform.SetParent(parent.transform, false);
			return go.AddComponent<T>();
		}

		private static TextMeshProUGUI Text(string name, Component parent, string text)
		{
			TextMeshProUGUI t = UI<TextMeshProUGUI>(name, parent);
			t.SetText(text);
			return t;
		}

		private static Button Button(string name, Component parent, string label, UnityEngine.Events.UnityAction onClick)
		{
			Button b = UI<Button>(name, parent);
			// The label becomes a child object named "Label" under the button, so the button's
			// text is found one level below it.
			Text("Label", b, label);
			b.onClick.AddListener(onClick);
			return b;
		}

		private static Slider Slider(string name, Component parent, UnityEngine.Events.UnityAction<float> onChange)
		{
			Slider s = UI<Slider>(name, parent);
			s.onValueChanged.AddListener(onChange);
			return s;
		}

		/// <summary>The menu canvas: version, localized strip, the buttons and the (hidden) settings window.</summary>
		private static void MenuCanvas()
		{
			// The root of the main menu; everything else in the menu is parented under this
			// canvas.
			Canvas canvas = UI<Canvas>("MenuCanvas", null);
			BaseMainMenuCanvas menu = canvas.gameObject.AddComponent<BaseMainMenuCanvas>();
			var strip = Localized("Strip", canvas, "UI", "MainMenuWelcome");
			Button play = Button("Play", canvas, "Play", menu.OnPlayButtonClick);
			Button settingsBtn = Button("Settings", canvas, "Settings", menu.OnSettingsButtonClick);
			Button("Credits", canvas, "Credits", menu.OnCreditsBtnClick);
			Button("FollowUs", canvas, "Follow us", menu.OnFollowUsButtonClick);
			Button("Quit", canvas, "Quit", menu.OnQuitButtonClick);
			// Each string must match the private field name of BaseMainMenuCanvas exactly as it
			// stands. The version text starts empty, and the settings window receives the Settings
			// button's object as the one it deselects to.
			menu.Set("_VesionTxt", Text("Version", canvas, "")).Set("_localizedStrip", strip).Set("_settingsMenu", SettingsWindow(canvas, settingsBtn.gameObject))
				.Set("_welcomeKey", "MainMenuWelcome").Set("_settingsKey", "MainMenuSettings");
			// Keyboard and gamepad navigation start on Play; when no EventSystem is current, the
			// null-conditional call skips the selection.
			UnityEngine.EventSystems.EventSystem.current?.SetSelectedGameObject(play.gameObject);
		}

		/// <summary>The settings window: an audio tab with the six volume sliders, the language, and Apply, Reset and Back.</summary>
		private static BaseSettingsMenu SettingsWindow(Component parent, GameObject deselectTo)
		{
			// The settings window is built hidden under the menu canvas and is only shown through
			// the menu's handlers.
			BaseSettingsMenu settings = Hidden(UI<BaseSettingsMenu>("SettingsWindow", parent));
			TabGroup tabs = UI<TabGroup>("Tabs", settings);
			TabButton audioTab = UI<TabButton>("AudioTab", tabs);
			Text("Label", audioTab, "Audio");
			Image page = UI<Image>("AudioPage", settings);
			// The group and its single audio tab reference each other, and the tab displays the
			// audio page.
			tabs.Set("_tabs", new[] { audioTab });
			audioTab.Set("_tabGroup", tabs).Set("_goToDisplay", page.gameObject);
			var language = UI<TMP_Dropdown>("Language", page);
			// The locale component sits on the same object as the dropdown it drives.
			language.gameObject.AddComponent<TMPLocaleDropdown>();
			Slider master = Slider("MasterVolume", page, settings.OnMasterVolumeSliderChange);
			// Activating the audio tab moves the selection to the master slider.
			audioTab.GoToSelectOnAction = master.gameObject;
			// The master slider is stored twice, as the start selectable and as the master volume
			// field; each other slider is created inline with its own change handler.
			settings.Set("_startTabButton", audioTab).Set("_deactivateSelectedGo", deselectTo)
				.Set("_startSelectable", master).Set("_audioScrollbar", UI<Scrollbar>("Scrollbar", page)).Set("_languageDropdown", language)
				.Set("_masterVolumeSlider", master).Set("_musicVolumeSlider", Slider("MusicVolume", page, settings.OnMusicVolumeSliderChange))
				.Set("_ambianceVolumeSlider", Slider("AmbianceVolume", page, settings.OnAmbianceVolumeSliderChange))
				.Set("_uIVolumeSlider", Slider("UIVolume", page, settings.OnUIVolumeSliderChange))
				.Set("_sfxVolumeSlider", Slider("SFXVolume", page, settings.OnSFXVolumeSliderChange))
				.Set("_voiceVolumeSlider", Slider("VoicesVolume", page, settings.OnVoicesVolumeSliderChange));
			Button("Apply", settings, "Apply", settings.OnApplySettingButtonClick);
			Button("Reset", settings, "Reset", settings.OnResetButtonClick);
			// Back calls Hide directly, with no apply step.
			Button("Back", settings, "Back", settings.Hide);
			// Returned so the menu canvas can store it in its settings field.
			return settings;
		}

		/// <summary>The loading screen: logo, progress bar and the "continue" text shown once the next scene is ready.</summary>
		private static void LoadingCanvas()
		{
			Canvas canvas = UI<Canvas>("LoadingCanvas", null);
			// The continue text starts hidden; the loading screen receives its GameObject, not the
			// text component.
			TextMeshProUGUI continueText = Hidden(Text("Continue", canvas, "Press any key to continue"));
			Image bar = UI<Image>("ProgressBar", canvas);
			// The logo image is created without a sprite here.
			canvas.gameObject.AddComponent<LoadingScreen>().Set("_continueText", continueText.gameObject)
				.Set("_logoSprite", UI<Image>("Logo", canvas)).Set("_progressBar", bar);
		}
	}
}
