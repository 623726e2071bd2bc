// The scenes of the build, in build-index order, each created in code with the objects and references
// that its jobs need, as the scene file would hold them.
using System;
using System.IO;
using System.Linq;
using SELVILIN.Localization;
using SELVILIN.User;
using SELVILIN.UserInputs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;

namespace SELVILIN.Player
{
	public static partial class Scenes
	{
		public const string MainMenu = "MainMenu";

		public static void RegisterAll()
		{
			Engine.RegisterScene(MainMenu, scene =>
			{
				if (UserData.Instance == null) Globals();
				new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
				new GameObject("EventSystem").AddComponent<EventSystem>();
				MenuCanvas();
			});
			// Next in build order: the menu loads it by its build index + 1, the loading screen unloads it by name.
			Engine.RegisterScene("LoadingScreen", scene =>
			{
				new GameObject("EventSystem").AddComponent<EventSystem>();
				LoadingCanvas();
			});
			Engine.RegisterScene("Game", scene => GameObjects());
		}

		/// <summary>The global managers, kept across scenes (each makes itself DontDestroyOnLoad): user data,
		/// localization, audio and the input controller with the game's actions.</summary>
		private static void Globals()
		{
			new GameObject("UserData").AddComponent<UserData>();
			new GameObject("Localization").AddComponent<LocalizationManager>().Set("_uiTableName", "UI").Set("_rpgTableName", "RPG");
			new GameObject("AudioManager").AddComponent<AudioManager>().Set("_titleScreen", "event:/MUSIC/Title").Set("_titleScreenToggle", "Character")
				.Set("_cursorEvent", "event:/UI/Cursor").Set("_cursorType", "CursorType").Set("_typeWritting", "event:/UI/Type")
				.Set("_combatEvent", "event:/MUSIC/Combat").Set("_angryAlphaMale", "event:/MUSIC/Monkeys")
				.Set("_audioChapters", new[] { AudioChapter() }).Set("_actualChapter", "Chapter0").Set("_dialogEventPath", "event:/DIALOG/Line");
			var input = new GameObject("Input").AddComponent<PlayerInput>().Set("m_Actions", GameActions())
				.Set("m_DefaultControlScheme", UserInputController.KEYBOARD_CONTROL_SCHEME_NAME);
			input.gameObject.AddComponent<UserInputController>().Set("_input", input);
		}

		/// <summary>The chapter's dialogue banks: each keys file of Audio/ (a key a line) is named after its FMOD bank, whose audio table holds those keys.</summary>
		private static AudioManager.AudioChapter AudioChapter()
		{
			TextAsset[] keys = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Audio")).OrderBy(f => f)
				.Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
			foreach (TextAsset bank in keys) FMOD.StandIn.Device.AudioTable(bank.name, bank.text.Split("\r\n"));
			return Value<AudioManager.AudioChapter>(("DialogBank", keys.Select(k => Value<AudioManager.DialogBank>(("KeysFile", k))).ToArray()));
		}

		/// <summary>The game's input actions, as its .inputactions asset holds them, for keyboard and mouse.</summary>
		private static InputActionAsset GameActions()
		{
			var asset = ScriptableObject.CreateInstance<InputActionAsset>();
			asset.AddControlScheme(UserInputController.KEYBOARD_CONTROL_SCHEME_NAME, "Keyboard", "Mouse");
			void Map(string map, params (string action, InputActionType type, string binding)[] actions)
			{
				InputActionMap m = asset.AddActionMap(map);
				foreach (var (action, type, binding) in actions) m.AddAction(action, type, binding, groups: UserInputController.KEYBOARD_CONTROL_SCHEME_NAME);
			}
			const InputActionType B = InputActionType.Button, V = InputActionType.Value;
			Map(UserInputController.INPUT_MANAGER_ACTION_MAP, ("PrimaryPosition", V, "<Mouse>/position"), ("PrimaryContact", B, "<Mouse>/leftButton"),
				("RightMouseClick", B, "<Mouse>/rightButton"), ("MiddleMouseHold", B, "<Mouse>/middleButton"),
				("Moove", V, null), ("CameraRotate", V, "<Mouse>/delta"), ("Jump", B, "<Keyboard>/space"), ("Action", B, "<Keyboard>/f"),
				("PrimaryHand", B, "<Keyboard>/1"), ("SecondaryHand", B, "<Keyboard>/2"));
			asset.FindActionMap(UserInputController.INPUT_MANAGER_ACTION_MAP).AddAction("PrimaryTap", B, "<Mouse>/leftButton", "Tap", UserInputController.KEYBOARD_CONTROL_SCHEME_NAME);
			asset["Moove"].AddCompositeBinding("2DVector", UserInputController.KEYBOARD_CONTROL_SCHEME_NAME)
				.With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s").With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
			Map("HUD", ("Select", B, "<Keyboard>/tab"), ("Inventory", B, "<Keyboard>/i"),
				("Character", B, "<Keyboard>/c"), ("Journal", B, "<Keyboard>/j"), ("Map", B, "<Keyboard>/m"));
			Map("UI", ("Cancel", B, "<Keyboard>/escape"), ("Start", B, "<Keyboard>/p"));
			Map("OWHUI", ("FastAction1", B, "<Keyboard>/q"), ("FastAction2", B, "<Keyboard>/e"), ("PreviousPage", B, "<Keyboard>/pageUp"), ("NextPage", B, "<Keyboard>/pageDown"));
			return asset;
		}
	}
}
