/*
 * Builds a playable Game scene in the engine harness by filling private fields through Set, then
 * drives it end to end. Game wires the whole object graph and returns a GameStage of handles.
 * SetUp runs the SC1_CHA1 chapter set-up on top of Game, and Started also runs START, so later
 * facts build on each other in that order. The facts cover the main flows: the game manager's
 * state changes, the loading screen hand-over, the main menu, the debug start, the ending summary,
 * the HUD menus, the talk cursor and map travel. Scenes are registered as callbacks and loaded
 * through SceneManager.
 */
using System.Collections.Generic;
using SELVILIN.Clues;
using SELVILIN.Extensions;
using SELVILIN.GGJ;
using SELVILIN.OWH;
using SELVILIN.Story;
using SELVILIN.UserInputs;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.Localization.Components;
using UnityEngine.SceneManagement;
using SELVILIN.UI;
using FMOD.StandIn;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using CharacterEnum = SELVILIN.Story.StoryCharacter.CharacterEnum;

namespace SELVILIN.Tests
{
	public class Part019FlowTests : EngineTest
	{
		/// <summary>
		/// Handles to the parts of the built scene that the facts inspect or drive after Game
		/// returns.
		/// </summary>
		internal sealed class GameStage
		{
			public GameManager Manager;
			public GameCanvas Canvas;
			public OWHPlayerCharacter Player;
			public CharacterManager Cast;
			public DialogWindow Window;
			public RectTransform Lines;
			public GameObject Hud, GameMenu;
			public GGJCh1EventManager Events;
			public GGJCh1ProgressionManager Progression;
		}

		/// <summary>
		/// The active state is set before parenting, so the helper can create hidden menus.
		/// SetParent with worldPositionStays false keeps the local transform instead of preserving
		/// the world pose.
		/// </summary>
		private static T On<T>(string pName, Transform pParent, bool pActive = true) where T : Component
		{
			var go = new GameObject(pName, typeof(RectTransform));
			go.SetActive(pActive);
			go.transform.SetParent(pParent, false);
			return go.AddComponent<T>();
		}

		/// <summary>The Game scene: the global managers, the cast (the player Margaret, whose data and whose ally Henry's
		/// prefab are Addressables), the story, level, events and progression, the game canvas and the game manager.</summary>
		internal static GameStage Game(bool pManagerActive = true)
		{
			// Comes from the OWH test helper; the discarded out value is not needed here.
			var stage = new GameStage { Player = Part014OwhTests.Player(out _, false) };
			stage.Player.GetComponent<PlayerCharacterController>().Set("_animator", stage.Player.gameObject.AddComponent<Animator>());
			stage.Player.GetComponent<CharacterController>().center = new Vector3(0, 1, 0);
			// An EventSystem must exist, because the facts read
			// EventSystem.current.currentSelectedGameObject.
			new GameObject("EventSystem").AddComponent<EventSystem>();
			// The inactive parent keeps the registered prefab sources, the player model and Henry,
			// out of the live scene.
			var prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			CharacterData data = Part014OwhTests.PlayerData();
			data.Model.transform.SetParent(prefabs.transform);
			Addressables.Register("MargaretData", data);
			Addressables.Register("AIHenry", Part017StoryTests.Character<OWHAICharacter, AICharacterController>(CharacterEnum.Henry, "Henry", true).gameObject);
			GameObject.Find("Henry").transform.SetParent(prefabs.transform);
			InputActionAsset asset = Part018InputTests.Actions();
			// Adds five HUD buttons (tab, i, c, j, m); the menu facts press j and m.
			foreach (var (action, key) in new[] { ("Select", "tab"), ("Inventory", "i"), ("Character", "c"), ("Journal", "j"), ("Map", "m") })
				asset.FindActionMap("HUD").AddAction(action, InputActionType.Button, "<Keyboard>/" + key);
			// UI gets a Cancel bound to backspace; OWHUI is added as an empty map.
			asset.AddActionMap("UI").AddAction("Cancel", InputActionType.Button, "<Keyboard>/backspace");
			asset.AddActionMap("OWHUI");
			// The fields are set inside the Loading scope, before it closes.
			using (Engine.Loading())
			{
				var input = Scene.Add<PlayerInput>().Set("m_Actions", asset);
				input.gameObject.AddComponent<UserInputController>().Set("_input", input);
			}

			stage.Cast = Scene.Add<CharacterManager>().Set("_player", stage.Player).Set("_npcSpawn", new GameObject("NPCs").transform).Set("_talkToAllTransfrom", new GameObject("TalkToAll").transform)
				.Set("_groundTextures", new CharacterManager.GroundTexture[0]);
			StoryManager story = Part017StoryTests.Story(stage.Cast, out stage.Window, out stage.Lines, out _);
			// Reflection reads the story's private scene transition so the game canvas can share
			// the same instance.
			var transition = (ChangeSceneTransition)typeof(StoryManager).GetField("_sceneTransition", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(story);
			var level = Scene.Add<GGJLevel>();
			// Each location sits at x pX and z 20, with PlayerSpot and AllySpot children that the
			// map fact compares positions against. Its events, lights, triggers and items start
			// empty.
			InvestigationSpaceLocation Location(string pName, float pX)
			{
				var location = new GameObject(pName).AddComponent<InvestigationSpaceLocation>();
				location.transform.SetParent(level.transform);
				location.transform.position = new Vector3(pX, 0, 20);
				Transform Spot(string pSpot) { var t = new GameObject(pSpot).transform; t.SetParent(location.transform, false); return t; }
				return location.Set("_playerLocation", Spot("PlayerSpot")).Set("_npcLocation", new[] { Spot("AllySpot") }).Set("_events", new List<string>())
					.Set("_lightsGoToEnable", new GameObject[0]).Set("_triggers", new Collider[0]).Set("<Items>k__BackingField", new List<BaseItem>());
			}
			// Beach is at x 0 and the reef at x 6; each lists only the other as accessible, and
			// the beach is the spawn.
			InvestigationSpaceLocation beach = Location("Beach", 0), reef = Location("Reef", 6);
			beach.Set("<AccessibleLocation>k__BackingField", new[] { reef });
			reef.Set("<AccessibleLocation>k__BackingField", new[] { beach });
			level.Set("spawnLocation", beach).Set("_ScenarioLocation", new[] { beach, reef });
			GGJCh1ProgressionManager progression;
			GGJCh1EventManager events;
			using (Engine.Loading())
			{
				// The progression has one story path, at CH1 Sc1 with the divert pattern "Bubble";
				// its NPC clue and start-location lists are empty.
				progression = Scene.Add<GGJCh1ProgressionManager>().Set("_characterManager", stage.Cast).Set("_storyManager", story)
					.Set("_cluesForNPC", new NPCCluesReaction().Set("CluesForNPC", new NPCClues[0]))
					.Set("_characterStartSceneLocations", new StoryProgressionManager<InvestigationSpaceLocation>.CharacterStoryPointLocation<InvestigationSpaceLocation>[0])
					.Set("_storyPath", ((object)new StoryProgressionManager<InvestigationSpaceLocation>.StoryPaths()).Set("<Paths>k__BackingField", new[] { (StoryProgressionManager<InvestigationSpaceLocation>.StoryPath)((object)new StoryProgressionManager<InvestigationSpaceLocation>.StoryPath())
						.Set("<StoryPoint>k__BackingField", new StoryPoint(StoryChapter.CH1, StoryScene.Sc1)).Set("<DivertPatern>k__BackingField", "Bubble") }));
				events = Scene.Add<GGJCh1EventManager>().Set("_storyManager", story).Set("_level", level).Set("_events", new BaseEventManager.NamedEvent[0]);
			}

			// The canvas starts inactive; the first fact checks that the chapter set-up activates
			// it.
			var canvasGo = new GameObject("GameCanvas", typeof(RectTransform));
			canvasGo.SetActive(false);
			Transform c = canvasGo.transform;
			var managerGo = new GameObject("GameManager");
			// Passing false keeps the manager dormant until another scene's callback, or the
			// DebugManager, activates it.
			managerGo.SetActive(pManagerActive);
			stage.Manager = managerGo.AddComponent<GameManager>();
			var map = On<MapCanvas>("Map", c, false);
			map.gameObject.AddComponent<GraphicRaycaster>();
			var rooms = On<RectTransform>("Rooms", map.transform);
			// The navigator's move and zoom actions are bound to gamepad controls.
			var navigator = On<Map2DNavigator>("Navigator", map.transform).Set("_mapParent", rooms).Set("_floorBackgrounds", new[] { rooms })
				.Set("_moveAction", new InputActionProperty(new InputAction("Move", binding: "<Gamepad>/leftStick")))
				.Set("_zoomAction", new InputActionProperty(new InputAction("Zoom", binding: "<Gamepad>/rightTrigger")));
			// Builds one map button per location, at anchored x 0 and 300, with its title and its
			// pawn parent.
			MapLocationBtn Room(InvestigationSpaceLocation pLocation, float pX)
			{
				var room = On<MapLocationBtn>(pLocation.name, rooms);
				room.GetComponent<RectTransform>().anchoredPosition = new Vector2(pX, 0);
				room.image = room.gameObject.AddComponent<Image>();
				room.Set("CancelEvent", new UnityEngine.Events.UnityEvent());
				return room.Set("<Location>k__BackingField", pLocation).Set("<PawnsParent>k__BackingField", room.transform).Set("_roomTitleGo", On<TextMeshProUGUI>("Title", room.transform).gameObject);
			}
			// Pawn travel takes 0.2 s along a linear curve, with a 0.1 s wait when crossing
			// between rooms.
			map.Set("_roomButtons", new[] { Room(beach, 0), Room(reef, 300) }).Set("_mapNavigator", navigator).Set("_moveDuration", 0.2f).Set("_crossWaitDuration", 0.1f)
				.Set("_moveCurve", AnimationCurve.Linear(0, 0, 1, 1)).Set("_pawnModel", On<Image>("Pawn", rooms).gameObject).Set("_pawnMovingParent", rooms);
			var summary = On<SummaryCanvas>("Summary", c, false);
			summary.Set("_selectedCharacter", On<LocalizeStringEvent>("Character", summary.transform)).Set("_gameTime", On<LocalizeStringEvent>("Time", summary.transform))
				.Set("_clues", On<LocalizeStringEvent>("Clues", summary.transform)).Set("_closeButton", On<Button>("Close", summary.transform))
				.Set("_backgroundImage", summary.gameObject.AddComponent<Image>()).Set("_endBackgroundSprites", new SummaryCanvas.EndStatePlayerSprite[0]);
			var buttons = new[] { "InventoryBtn", "CharacterBtn", "DiaryBtn", "MapBtn" };
			stage.Hud = new GameObject("HUD");
			stage.Hud.SetActive(false);
			stage.Hud.transform.SetParent(c);
			stage.GameMenu = On<Button>("GameMenu", c, false).gameObject;
			InputManager inputManager;
			// A LayerMask of ~0 includes every layer, for both the look and the blocking checks.
			using (Engine.Loading())
				inputManager = On<InputManager>("InputManager", c).Set("_characterController", stage.Player.GetComponent<PlayerCharacterController>())
					.Set("_gameManager", stage.Manager).Set("_camera", Camera.main)
					.Set("_defaultCursor", new InputManager.CursorData()).Set("_talkCursor", new InputManager.CursorData().Set("<CursorType>k__BackingField", InputManager.CursorType.Talk))
					.Set("_lookLayers", (LayerMask)~0).Set("_blockingLookLayers", (LayerMask)~0);
			// The single ending key maps EndState.ReefPlank to "StartTransition"; the ending fact
			// reaches that state.
			stage.Canvas = canvasGo.AddComponent<GameCanvas>().Set("_gameManager", stage.Manager).Set("_sceneTransition", transition).Set("_dialogWindow", stage.Window)
				.Set("_settingMenu", Part019MenuTests.Settings(canvasGo)).Set("_inventoryCanvas", On<Part010InventoryTests.PlayerScreen>("Inventory", c, false))
				.Set("_characterInfoFrameParent", On<RectTransform>("CharacterInfo", c, false).gameObject).Set("_characterInfoFrame", On<OWHCharacterInfoFrame>("CharacterFrame", c, false))
				.Set("_diaryCanvas", On<DiaryCanvas>("Diary", c)).Set("_player", stage.Player).Set("_tutorialFrame", On<TutorialFrame>("Tutorial", c, false))
				.Set("_mapCanvas", map).Set("_summaryCanvas", summary).Set("_searchButtonTextHelp", On<TextMeshProUGUI>("SearchHelp", c))
				.Set("_inputManager", inputManager).Set("_inputModule", On<InputSystemUIInputModule>("InputModule", c)).Set("_hUD", stage.Hud)
				.Set("_hUDActionButtons", System.Array.ConvertAll(buttons, b => On<Button>(b, stage.Hud.transform)))
				.Set("_inventoryNewImgGo", new GameObject("InventoryNew")).Set("_characterNewImgGo", new GameObject("CharacterNew"))
				.Set("_diaryNewImgGo", new GameObject("DiaryNew")).Set("_mapNewImgGo", new GameObject("MapNew"))
				.Set("_gameMenuFirstBtn", stage.GameMenu).Set("_gameMenuGo", stage.GameMenu)
				.Set("_endingKeys", new[] { (GameStateKeys)((object)new GameStateKeys()).Set("<State>k__BackingField", GameManager.EndState.ReefPlank).Set("<LocalizationKey>k__BackingField", "StartTransition") });
			// Wires the summary's Close button to ReturnToMainMenu, which the ending fact submits
			// to reach the MainMenu scene.
			summary.transform.Find("Close").GetComponent<Button>().onClick.AddListener(stage.Canvas.ReturnToMainMenu);
			// These back-references point to the canvas and the manager, so they can only be set
			// once both exist.
			inputManager.Set("_gameCanvas", stage.Canvas);
			events.Set("_gameCanvas", stage.Canvas).Set("_gameManager", stage.Manager);
			(stage.Events, stage.Progression) = (events, progression);
			// Henry is the only NPC, and the start settings name Margaret and CHAPITRE1.
			stage.Manager.Set("_gameCanvas", stage.Canvas).Set("_characterManager", stage.Cast).Set("_storyManager", story).Set("_progressionManager", progression)
				.Set("_eventManager", events).Set("_level", level).Set("_npcs", new[] { CharacterEnum.Henry })
				.Set("_startSettings", new NewGameSettings(CharacterEnum.Margaret, StoryChapter.CHAPITRE1, true, true));
			return stage;
		}

		[Fact]
		public void GameManagerSetsTheChapterUpThenStartsThePlayAndTheStory()
		{
			var game = Game();
			Engine.Step();

			// SetGameState switches State at once and returns a task; the chapter work finishes
			// over later steps and leaves the game in INVESTIGATION.
			var setUp = game.Manager.SetGameState(GameState.SC1_CHA1);
			Assert.Equal(GameState.SC1_CHA1, game.Manager.State);
			Assert.True(StepUntil(() => setUp.IsCompleted));
			// GetResult rethrows any exception the set-up task ended with.
			setUp.GetAwaiter().GetResult();
			Assert.Equal(GameState.INVESTIGATION, game.Manager.State);
			Assert.Equal((CharacterEnum.Margaret, "Henry"), (game.Player.CharEnum, game.Cast.NPC1.Name));
			Assert.True(game.Canvas.gameObject.activeSelf);

			var start = game.Manager.SetGameState(GameState.START);
			Assert.True(StepUntil(() => start.IsCompleted));
			start.GetAwaiter().GetResult();
			Assert.True(game.Hud.activeSelf);
			Assert.Equal(OWHPlayerCharacter.PlayerMode.Investigation, game.Player.Mode);
			// RunUntil allows at most 300 steps for the story's first line to reach the dialog
			// window.
			Assert.True(Engine.RunUntil(() => game.Window.gameObject.activeSelf && game.Lines.childCount > 0, 300));
			// Joining the exception texts into one string makes a failure print every logged
			// exception, not just a count.
			Assert.Equal("", string.Join("\n", Logs.FindAll(l => l.type == LogType.Exception).ConvertAll(l => l.text)));
		}
	
		/// <summary>The loading screen's scene: the screen (hidden) with its continue text, logo and progress bar.</summary>
		internal static void RegisterLoadingScreen()
		{
			// The callback runs when the scene loads and builds the hidden loading canvas with its
			// continue text, logo and progress bar.
			Engine.RegisterScene("LoadingScreen", scene =>
			{
				var go = new GameObject("LoadingCanvas", typeof(RectTransform));
				go.SetActive(false);
				go.AddComponent<LoadingScreen>().Set("_continueText", On<TextMeshProUGUI>("Continue", go.transform, false).gameObject)
					.Set("_logoSprite", On<Image>("Logo", go.transform)).Set("_progressBar", On<Image>("Progress", go.transform));
			});
		}

		[Fact]
		public void LoadingScreenLoadsTheGameShowsContinueAndAnyKeyHandsOver()
		{
			var game = Game(false);
			// The title music is started here so the fact can check that the hand-over stops it.
			AudioManager.Instance.PlayMainMenuMusic();
			RegisterLoadingScreen();
			// Loading the Game scene only activates the dormant manager built by Game(false).
			Engine.RegisterScene("Game", scene => game.Manager.gameObject.SetActive(true));
			SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Additive);
			Engine.Step();
			LoadingScreen screen = SceneManager.GetSceneByName("LoadingScreen").GetRootGameObjects()[0].GetComponent<LoadingScreen>();
			var settings = new NewGameSettings(CharacterEnum.Margaret, StoryChapter.First, false, true);

			screen.StartNewGame(settings);
			GameObject continueText = screen.transform.Find("Continue").gameObject;
			// This press comes before loading ends; the screen must still wait and show its
			// continue text without starting the game, so the HUD stays hidden.
			DeviceInput.PressAndRelease("<Keyboard>/space");
			Assert.True(StepUntil(() => continueText.activeSelf));
			Assert.Equal((GameState.INVESTIGATION, 1f), (game.Manager.State, screen.transform.Find("Progress").GetComponent<Image>().fillAmount));
			Assert.Same(settings, game.Manager.StartSettings);
			Assert.False(game.Hud.activeSelf);

			// The second press hands over to the game. The HUD shows, the screen is destroyed and
			// the title music stops.
			DeviceInput.PressAndRelease("<Keyboard>/space");
			Assert.True(Engine.RunUntil(() => game.Hud.activeSelf, 100));
			// Unity's overloaded == treats a destroyed component as null.
			Assert.True(screen == null);
			Assert.NotEqual(FMOD.Studio.PLAYBACK_STATE.PLAYING, Device.Last("event:/MUSIC/Title").State);
		}
	
		[Fact]
		public void MainMenuShowsItsVersionPlaysItsMusicTogglesSettingsAndPlayHandsANewGameToTheLoadingScreen()
		{
			Part019MenuTests.Managers();
			TextMeshProUGUI version = null;
			LocalizeStringEvent strip = null;
			Engine.RegisterScene("MainMenu", scene =>
			{
				var canvas = new GameObject("MenuCanvas", typeof(RectTransform));
				version = On<TextMeshProUGUI>("Version", canvas.transform);
				strip = On<LocalizeStringEvent>("Strip", canvas.transform);
				// The field name "_VesionTxt" is spelled as the class declares it.
				canvas.AddComponent<BaseMainMenuCanvas>().Set("_VesionTxt", version).Set("_localizedStrip", strip)
					.Set("_settingsMenu", Part019MenuTests.Settings(canvas)).Set("_welcomeKey", "MainMenuWelcome").Set("_settingsKey", "MainMenuSettings");
			});
			RegisterLoadingScreen();
			Engine.RegisterScene("Game", scene => { });
			SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Additive);
			Engine.Step();
			// The menu scene is made active and stepped once before it is read.
			SceneManager.SetActiveScene(SceneManager.GetSceneByName("MainMenu"));
			Engine.Step();
			var menu = SceneManager.GetSceneByName("MainMenu").GetRootGameObjects()[0].GetComponent<BaseMainMenuCanvas>();

			Assert.Equal("V: " + Application.version, version.text);
			Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, Device.Last("event:/MUSIC/Title").State);
			// The strip shows the settings key while settings are open; credits closes them and
			// restores the welcome key.
			menu.OnSettingsButtonClick();
			Assert.Equal("MainMenuSettings", strip.StringReference.TableEntryReference.Key);
			Assert.True(menu.transform.Find("Settings").gameObject.activeSelf);
			menu.OnCreditsBtnClick();
			Assert.Equal("MainMenuWelcome", strip.StringReference.TableEntryReference.Key);
			Assert.False(menu.transform.Find("Settings").gameObject.activeSelf);
			menu.OnSettingsButtonClick();
			menu.transform.Find("Settings/Music").GetComponent<Slider>().value = 0.3f;
			var french = UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale("fr");
			UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale = french;
			// Applying keeps the 0.3 music volume and the French locale, then returns the strip to
			// the welcome key.
			menu.transform.Find("Settings").GetComponent<BaseSettingsMenu>().OnApplySettingButtonClick();
			Assert.Equal("MainMenuWelcome", strip.StringReference.TableEntryReference.Key);
			Assert.Equal((0.3f, french), (AudioManager.Instance.MusicVolume, UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale));

			menu.OnFollowUsButtonClick();
			Assert.Contains(Logs, l => l.text == "OpenURL: https://followus.example");
			// Play must unload MainMenu and show the loading screen, each within 20 steps.
			menu.OnPlayButtonClick();
			Assert.True(Engine.RunUntil(() => !SceneManager.GetSceneByName("MainMenu").IsValid(), 20));
			var screen = SceneManager.GetSceneByName("LoadingScreen").GetRootGameObjects()[0];
			Assert.True(Engine.RunUntil(() => screen.activeSelf, 20));
			menu.OnQuitButtonClick();
			Assert.True(Engine.QuitRequested);
		}
	
		[Fact]
		public void DebugStartOfTheGameSceneBringsTheGlobalManagersAndPlaysStraightAway()
		{
			var game = Game(false);
			// The existing UserData is destroyed so that the DebugManager's global-manager object
			// brings its own.
			Object.Destroy(SELVILIN.User.UserData.Instance.gameObject);
			Engine.Step();
			// The globals and the audio child start inactive; the assertions check that the
			// DebugManager activates both and moves the audio object to the scene root.
			var globals = new GameObject("GlobalManagers");
			globals.SetActive(false);
			globals.AddComponent<SELVILIN.User.UserData>();
			var audio = new GameObject("AudioManagerPrefab");
			audio.SetActive(false);
			audio.transform.SetParent(globals.transform);
			var settings = new DebugStartGameSetting().Set("<Character>k__BackingField", CharacterEnum.Margaret)
				.Set("<Chapter>k__BackingField", StoryChapter.CH1).Set("<DisplayHUD>k__BackingField", true);
			// Given the dormant game manager, the debug start must run the chapter and START by
			// itself, ending in INVESTIGATION with the HUD shown.
			using (Engine.Loading())
				Scene.Add<DebugManager>().Set("_globalManagerGo", globals).Set("_gameManagerPrefab", game.Manager.gameObject)
					.Set("_audioManagerPrefab", audio).Set("_startGameSettings", settings);

			Assert.True(globals.activeSelf && audio.activeSelf && audio.transform.parent == null);
			Assert.True(StepUntil(() => game.Hud.activeSelf));
			Assert.Same(settings, game.Manager.StartSettings);
			Assert.Equal(GameState.INVESTIGATION, game.Manager.State);
			Assert.True(Engine.RunUntil(() => game.Lines.childCount > 0, 300));
		}
	
		/// <summary>The game set up for its first chapter.</summary>
		private static GameStage SetUp()
		{
			// Steps once before the set-up so the new scene objects exist before SC1_CHA1 starts.
			var game = Game();
			Engine.Step();
			var setUp = game.Manager.SetGameState(GameState.SC1_CHA1);
			Assert.True(StepUntil(() => setUp.IsCompleted));
			return game;
		}

		/// <summary>The game set up and started, its story begun.</summary>
		internal static GameStage Started()
		{
			var game = SetUp();
			var start = game.Manager.SetGameState(GameState.START);
			Assert.True(StepUntil(() => start.IsCompleted));
			start.GetAwaiter().GetResult();
			return game;
		}

		[Fact]
		public void EndingCaptionsTheLastSceneShowsTheSummaryAndClosingItReturnsToTheMenu()
		{
			var game = Started();
			// The registered MainMenu scene holds a single empty object, so reaching it only
			// checks the scene change.
			Engine.RegisterScene("MainMenu", scene => new GameObject("Menu"));
			var scene = game.Manager.ChangeScene(StoryScene.ReefPlank);
			// The 110 steps are the play time that the summary reports.
			Engine.Step(110);

			var end = game.Manager.FinishGame();
			var summary = game.Canvas.transform.Find("Summary");
			Assert.True(Engine.RunUntil(() => summary.gameObject.activeSelf, 300));
			// While the summary is shown, the player is held in Talk mode.
			Assert.Equal(OWHPlayerCharacter.PlayerMode.Talk, game.Player.Mode);
			Assert.Equal(new object[] { "0m 2s" }, ((LocalizeStringEvent)summary.Find("Time").GetComponent<LocalizeStringEvent>()).StringReference.Arguments);
			// The key press is what lets the FinishGame task complete; afterwards the Close button
			// is selected.
			DeviceInput.PressAndRelease("<Keyboard>/space");
			Assert.True(StepUntil(() => end.IsCompleted));
			Assert.Equal(summary.Find("Close").gameObject, EventSystem.current.currentSelectedGameObject);

			// Submitting on Close runs ReturnToMainMenu; the game manager instance is gone once
			// the menu scene is active.
			UIInput.Submit();
			Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10));
			Assert.True(GameManager.Instance == null);
		}
	
		[Fact]
		public void HudKeysOpenOneMenuAtATimeOutsideDialogsAndThePauseMenuPausesTheGame()
		{
			var game = Started();
			var diary = game.Canvas.transform.Find("Diary").gameObject;
			var actions = SELVILIN.UserInputs.UserInputController.Instance.Input.actions;
			// During the opening dialog the HUD key is ignored, so the window is closed first and
			// the player's mode is saved for later comparison.
			DeviceInput.PressAndRelease("<Keyboard>/j");
			Assert.False(diary.activeSelf);
			var close = game.Window.Close();
			Assert.True(StepUntil(() => close.IsCompleted));
			var mode = game.Player.Mode;

			DeviceInput.PressAndRelease("<Keyboard>/j");
			Assert.True(diary.activeSelf);
			Assert.True(Engine.RunUntil(() => game.Player.Mode == OWHPlayerCharacter.PlayerMode.InMenu, 60));
			// While a menu is open, the input manager's action map is disabled; closing the menu
			// enables it again.
			Assert.False(actions.FindActionMap(UserInputController.INPUT_MANAGER_ACTION_MAP).enabled);
			DeviceInput.PressAndRelease("<Keyboard>/j");
			Assert.False(diary.activeSelf);
			Assert.True(Engine.RunUntil(() => game.Player.Mode == mode, 60));
			Assert.True(actions.FindActionMap(UserInputController.INPUT_MANAGER_ACTION_MAP).enabled);

			// Opening a second menu over the first, then closing it, gives the player's mode back.
			DeviceInput.PressAndRelease("<Keyboard>/j");
			Assert.True(Engine.RunUntil(() => game.Player.Mode == OWHPlayerCharacter.PlayerMode.InMenu, 60));
			DeviceInput.PressAndRelease("<Keyboard>/m");
			Assert.False(diary.activeSelf);
			DeviceInput.PressAndRelease("<Keyboard>/m");
			Assert.True(Engine.RunUntil(() => game.Player.Mode == mode, 60));

			// Escape opens the game menu, puts the game in the Menu state and selects the menu
			// button; HUD keys are ignored until CloseGameMenu returns the game to Exploration.
			DeviceInput.PressAndRelease("<Keyboard>/escape");
			Engine.Step();
			Assert.Equal((GameState.Menu, true), (game.Manager.State, game.GameMenu.activeSelf));
			Assert.Equal(game.GameMenu, EventSystem.current.currentSelectedGameObject);
			DeviceInput.PressAndRelease("<Keyboard>/j");
			Assert.False(diary.activeSelf);
			game.Canvas.CloseGameMenu();
			Engine.Step();
			Assert.Equal((GameState.Exploration, false), (game.Manager.State, game.GameMenu.activeSelf));
		}
	
		[Fact]
		public void PointingAtAnNpcShowsTheTalkCursorAndClickingWalksUpAndTalks()
		{
			// Only the set-up is run, so no dialog is open; Investigation mode is set by hand.
			var game = SetUp();
			game.Player.SetMode(OWHPlayerCharacter.PlayerMode.Investigation);
			Engine.Step(2);
			OWHAICharacter henry = game.Cast.NPC1;
			// The camera at (10, 1, 6) with a -90° yaw looks along -x, so the screen-centre ray
			// meets Henry at (0, 0, 6).
			henry.transform.SetParent(null);
			henry.transform.position = new Vector3(0, 0, 6);
			Camera.main.transform.SetPositionAndRotation(new Vector3(10, 1, 6), Quaternion.Euler(0, -90, 0));
			var input = game.Canvas.transform.Find("InputManager").GetComponent<InputManager>();
			int lines = game.Lines.childCount;

			input.CheckMouseHoverState(new Vector2(Screen.width / 2f, Screen.height / 2f), false);
			Assert.Same(henry.gameObject, input.ObjectLooked);
			// CusorType is compared as a float, so the enum value is cast.
			Assert.Equal((float)InputManager.CursorType.Talk, AudioManager.Instance.CusorType);
			input.HandleAction();
			Assert.True(Engine.RunUntil(() => game.Lines.childCount > lines && game.Window.gameObject.activeSelf, 600));
			// The player walks up to Henry, and the fact accepts a final distance between 0.9 and
			// 1.2.
			Assert.InRange(Vector3.Distance(game.Player.transform.position, henry.transform.position), 0.9f, 1.2f);
		}
	
		[Fact]
		public void MapOpensOnTheNearestOpenRoomAndSubmittingItTakesThePlayerAndAllyThere()
		{
			var game = SetUp();
			// Puts the player group at the spawn, the beach, so the map opens with the reef, its
			// only accessible room, selected.
			game.Events.TeleportPCGroupAtStart();
			Engine.Step(2);
			var map = game.Canvas.transform.Find("Map");
			var reef = map.Find("Rooms/Reef").GetComponent<MapLocationBtn>();

			game.Canvas.ChangeMapState();
			Engine.Step(2);
			Assert.True(map.gameObject.activeSelf);
			Assert.Equal(reef.gameObject, EventSystem.current.currentSelectedGameObject);
			map.GetComponent<MapCanvas>().SubmitLocation(reef);
			Assert.True(Engine.RunUntil(() => !map.gameObject.activeSelf, 600));
			Assert.Same(reef.Location, game.Manager.Level.CurrentLocation);
			// Travel places the player and the ally exactly on the reef's PlayerSpot and AllySpot.
			Assert.Equal(reef.Location.transform.Find("PlayerSpot").position, game.Player.transform.position);
			Assert.Equal(reef.Location.transform.Find("AllySpot").position, game.Cast.NPC1.transform.position);
		}
	}
}
