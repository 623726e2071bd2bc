// The game scene (chapter 1 on stage), as its scene file holds it: the game manager and what it sets up.
using SELVILIN.AI;
using SELVILIN.Extensions;
using SELVILIN.GGJ;
using SELVILIN.OWH;
using SELVILIN.Story;
using SELVILIN.UI;
using SELVILIN.UserInputs;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Attribute = SELVILIN.OWH.Attribute;
using Exp = SELVILIN.RPG.SkillExpertise.Expertise;
using Character = SELVILIN.Story.StoryCharacter.CharacterEnum;

namespace SELVILIN.Player
{
	public static partial class Scenes
	{
		/// <summary>The player's character (Scare) and the NPCs of chapter 1: the ally first.</summary>
		private static readonly Character[] Npcs = { Character.Margaret, Character.Albert, Character.Henry };

		private static void GameObjects()
		{
			// The EventSystem is created first because InventoryScreen gives it to the inventory
			// canvas when Canvas runs at the end of this method.
			var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
			Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
			// The MainCamera tag lets Unity's Camera.main return this camera. The same camera is
			// passed to the theatre, the bubbles, the input manager and the player.
			camera.tag = "MainCamera";
			var manager = new GameObject("GameManager").AddComponent<GameManager>();
			// The HUD canvas has no parent. Cast places the speech-bubble canvas under it, so it
			// must exist before Cast runs.
			var hud = UI<Canvas>("HUD", null);
			// The theatre must be built before Cast, because Cast parents the player under the
			// loader's PlayerFolder and uses its NPCFolder as the NPC spawn parent.
			Theater theater = Theater(camera);
			// Cast fills this dictionary with each NPC's brain, keyed by character. The last line
			// of this method reads Margaret's entry, so Cast must run before StoryReferences;
			// otherwise the lookup throws.
			var brains = new System.Collections.Generic.Dictionary<Character, NPCBrain>();
			CharacterManager cast = Cast(camera, hud, theater.characterLoaderManager, brains);
			// The story asset is an empty TextAsset named "MAIN". Each Set call names a serialized
			// field and returns the same object, so the wiring chains.
			var story = new GameObject("StoryManager").AddComponent<StoryManager>().Set("_storyAsset", new TextAsset("") { name = "MAIN" }).Set("_characterManager", cast)
				.Set("_narrator", new GameObject("Narrator").AddComponent<Narrator>());
			// The level is built before the canvas, because Map looks up the Beach and Reef
			// locations by name with GameObject.Find.
			GGJLevel level = Level();
			story.Set("_level", level);
			var (world, time) = World();
			// The event manager receives the level, story, game manager, world, time and theatre
			// here. It gets the canvas only after Canvas has run, further down.
			GGJCh1EventManager events = new GameObject("EventManager").AddComponent<GGJCh1EventManager>().Set("_level", level)
				.Set("_storyManager", story).Set("_gameManager", manager).Set("_worldManager", world).Set("_timeManager", time).Set("_theaterScene", theater);
			GGJCh1ProgressionManager progression = new GameObject("ProgressionManager").AddComponent<GGJCh1ProgressionManager>().Set("_storyManager", story)
				.Set("_characterManager", cast).Set("_manorLevel", level);
			// The story manager and the two managers refer to each other. Those links are set only
			// once both sides exist.
			story.Set("_eventManager", events).Set("_storyProgressionManager", progression);
			// Entering the reef (its location's event) reads the story's Reef knot.
			var reef = new UnityEngine.Events.UnityEvent();
			// The listener calls SetInkDivert with "Reef", the name of the story's Reef knot.
			reef.AddListener(() => events.SetInkDivert("Reef"));
			// The event's Name must equal the entry "Reef" in the reef location's _events list set
			// in Level. That shared string is what ties the location to this event.
			events.Set("_events", new[] { new BaseEventManager.NamedEvent { Name = "Reef", Active = true, Event = reef } });
			// Canvas reads the player that Cast put on the character manager, and it creates the
			// InputManager object that is looked up by name a few lines below.
			GameCanvas canvas = Canvas(manager, cast.Player, camera, eventSystem);
			// _npcs is the shared Npcs array, so the manager's NPCs, the stage spawns and the NPC
			// prefabs all come from the same three entries.
			manager.Set("_characterManager", cast).Set("_npcs", Npcs).Set("_storyManager", story).Set("_level", level).Set("_eventManager", events)
				.Set("_progressionManager", progression).Set("_gameCanvas", canvas);
			// The event manager is given the canvas only here, because the canvas did not exist
			// when the event manager was created.
			events.Set("_gameCanvas", canvas);
			var finish = new UnityEngine.Events.UnityEvent();
			// FinishGame's return value is discarded; nothing waits on it when the story finishes.
			finish.AddListener(() => _ = manager.FinishGame());
			story.Set("_onStoryFinish", finish);
			// The dialog window is deactivated when it is built. The true argument makes
			// GetComponentInChildren include inactive children, so the window is found anyway.
			var dialog = canvas.GetComponentInChildren<OWHDialogWindow>(true);
			// GameObject.Find returns only active objects. The InputManager object is created
			// active inside Canvas; if it were missing or inactive, GetComponent would be called
			// on null and throw.
			progression.Set("_gameCanvas", canvas).Set("_dialogWindow", dialog).Set("_inputManager", GameObject.Find("InputManager").GetComponent<GGJ.InputManager>());
			// The transition is also hidden, so this search likewise needs the include-inactive
			// flag.
			story.Set("_dialogWindow", dialog).Set("_sceneTransition", canvas.GetComponentInChildren<ChangeSceneTransition>(true));
			// Margaret's brain, taken from the dictionary that Cast filled, becomes the patient of
			// the emotional event.
			StoryReferences(story, canvas, progression, cast.Player, brains[Character.Margaret]);
		}

		/// <summary>A text whose string is the localized entry, kept up to date.</summary>
		private static LocalizeStringEvent Localized(string name, Component parent, string table, string key)
		{
			// The text starts empty, and the localized string arrives through the event.
			var text = Text(name, parent, "");
			var e = text.gameObject.AddComponent<LocalizeStringEvent>();
			// The listener is attached before StringReference is assigned, so strings produced for
			// the new reference are written into the text.
			e.OnUpdateString.AddListener(v => text.SetText(v));
			e.StringReference = new LocalizedString(table, key);
			return e;
		}

		/// <summary>The story's references: the tutorials, the roll screen, the clues it names, the talk paths and the clues each NPC reacts to,
		/// the player's notifications.</summary>
		private static void StoryReferences(StoryManager story, GameCanvas canvas, GGJCh1ProgressionManager progression, OWHPlayerCharacter player, NPCBrain margaret)
		{
			// The tutorial frame is looked up among inactive children too, because Canvas creates
			// it hidden.
			var frame = canvas.GetComponentInChildren<TutorialFrame>(true);
			// The arrow buttons call the frame's own PreviousPage and NextPage. The TutorialButton
			// child, which points back at this frame, is the first selected object.
			frame.Set("_image", UI<Image>("Image", frame)).Set("_title", Text("Title", frame, "")).Set("_description", Text("Description", frame, ""))
				.Set("_pageCountTxt", Text("Pages", frame, "")).Set("_leftArrow", Button("Previous", frame, "<", frame.PreviousPage)).Set("_rightArrow", Button("Next", frame, ">", frame.NextPage))
				.Set("_closeButtonTxt", Text("Close", frame, "")).Set("_defaultSelectedGameObject", UI<TutorialButton>("TutorialButton", frame).Set("_frame", frame).gameObject);
			// Each entry gets a sprite array as long as its page count. For example,
			// Entry(TUTORIAL_INVENTORY, 2) holds two sprites.
			TutorialEntry Entry(int id, int pages) => ScriptableObject.CreateInstance<TutorialEntry>().Set("_id", id).Set("_pages", pages).Set("_sprites", System.Array.ConvertAll(new int[pages], n => Sprite.Blank("Tutorial" + id)));
			// The collection has two entries: id 0 with one page, and the inventory tutorial with
			// two pages.
			var tutorials = new GameObject("TutorialManager").AddComponent<TutorialManager>().Set("_frame", frame)
				.Set("_collection", ScriptableObject.CreateInstance<TutorialCollection>().Set("_tutorialEntries", new System.Collections.Generic.List<TutorialEntry> { Entry(0, 1), Entry(TutorialManager.TUTORIAL_INVENTORY, 2) }));
			// A single RPGData instance is shared by every card, by the roll displayer and by the
			// preview built below.
			var rpgData = ScriptableObject.CreateInstance<SELVILIN.RPG.RPGData>();
			// Card wires the parts shared by the roll frame and the preview frame. It is generic
			// so that each caller keeps its concrete frame type for further Set calls.
			F Card<F>(string name, Component parent) where F : SELVILIN.RPG.RPGFrame
			{
				F card = UI<F>(name, parent);
				return card.Set("_testTarget", Text("Target", card, "")).Set("_testIconImg", UI<Image>("Icon", card)).Set("_textBackgroundImg", UI<Image>("Background", card))
					.Set("_textWithBackground", Localized("Result", card, "RPG", "")).Set("_coloredTxt", Text("Colored", card, "")).Set("_rpgData", rpgData);
			}
			// The roll screen starts hidden under the game canvas.
			var rolls = Hidden(UI<SELVILIN.RPG.RPGRollDisplayer>("RollScreen", canvas));
			// Children of an inactive object are inactive as well, so the roll card, modifier and
			// other templates placed here stay out of the active scene.
			Transform prefabs = new GameObject("StoryPrefabs").transform;
			prefabs.gameObject.SetActive(false);
			var rollPrefab = Card<SELVILIN.RPG.RPGRollFrame>("Roll", prefabs);
			// Faces returns an array of ten sprites. The unit die and the dozen die each get their
			// own array.
			Sprite[] Faces(string name) => System.Array.ConvertAll(new int[10], n => Sprite.Blank(name + n));
			rollPrefab.Set("_unitImage", UI<Image>("Unit", rollPrefab)).Set("_dozenImage", UI<Image>("Dozen", rollPrefab)).Set("_titleText", Localized("Title", rollPrefab, "RPG", ""))
				.Set("_targetValueText", Localized("TargetValue", rollPrefab, "RPG", "")).Set("_translateCurve", AnimationCurve.Linear(0, 0, 1, 1))
				.Set("_unitDiceSprites", Faces("Unit")).Set("_dozenDiceSprites", Faces("Dozen"));
			// The reroll bar, with its continue and reroll buttons, sits hidden inside the roll
			// screen. Its buttons call the roll displayer's handlers.
			var reroll = Hidden(UI<Image>("RerollBar", rolls));
			rolls.Set("_reRoolBarImage", UI<Image>("Bar", reroll)).Set("_rerollStringEvent", Localized("RerollText", reroll, "RPG", "")).Set("_rerollParentGo", reroll.gameObject)
				.Set("_continueBtn", Button("RollContinue", reroll, "Continue", rolls.OnContinueBtnClick)).Set("_reRollBtn", Button("Reroll", reroll, "Reroll", rolls.OnRerollBtnClick))
				.Set("_rpgRollPrefab", rollPrefab.gameObject).Set("_rpgData", rpgData);
			// The preview exists because DialogWindow built it through TestPreview; it is hidden,
			// so the search includes inactive objects.
			var preview = canvas.GetComponentInChildren<SELVILIN.RPG.RPGTestPreview>(true);
			var previewCard = Card<SELVILIN.RPG.RPGTestPreviewFrame>("Card", preview);
			// The bonus and malus texts of the preview card use the RPG table keys ModifierAssist
			// and ModifierDifficulty.
			previewCard.Set("_bonusLocalizeString", Localized("BonusText", previewCard, "RPG", "ModifierAssist")).Set("_malusLocalizeString", Localized("MalusText", previewCard, "RPG", "ModifierDifficulty"));
			// The modifier display is a template under the inactive prefab holder, with a value
			// text and a reason text.
			var modifier = UI<SELVILIN.RPG.RPGModifierDisplay>("Modifier", prefabs);
			preview.Set("_rpgFrame", previewCard).Set("_modifierPrefab", modifier.Set("_valueTxt", Text("Value", modifier, "")).Set("_ReasonTxt", Text("Reason", modifier, "")).gameObject);
			// This clue, with ID 12, is used twice: once as the GUID-referenced clue and once as
			// the clue Margaret reacts to.
			var clue = ScriptableObject.CreateInstance<SELVILIN.Clues.Clue>();
			clue.ID = 12;
			// Each GUID reference pairs a fixed 32-character key with one object: the clue, the
			// coconut item data and the emotional event.
			story.Set("_tutorialManager", tutorials).Set("_testRollDiplayer", rolls).Set("_guidObjectReferences", ScriptableObject.CreateInstance<StoryGuidObjectReferences>()
				.Set("_clueReference", new[] { new GuidObject<SELVILIN.Clues.Clue>("0123456789abcdef0123456789abcdef", clue) })
				.Set("_itemReference", new[] { new GuidObject<BaseItemData>("0123456789abcdef0123456789abcd21", Item("Coconut", null, Vector3.zero, 21, BaseItem.ItemType.Consumable)) })
				// A wave: harm that may come to Margaret herself.
				.Set("_emotionalEventReference", new[] { new GuidObject<BaseEmotionalEventData>("0123456789abcdef0123456789abcd30", ScriptableObject.CreateInstance<BaseEmotionalEventData>()
					.Set("_patient", margaret).Set("_action", ScriptableObject.CreateInstance<Action>().Set("_effect", -0.2f)).Set("_certainty", 0.5f)) }));
			// There is one story path for each of four chapter-1 scenes. The MURDER path uses the
			// pattern "Beach_{0}", and every other path uses "Talk_{0}"; each pattern has one {0}
			// slot.
			var paths = System.Array.ConvertAll(new[] { StoryScene.Sc1, StoryScene.MURDER, StoryScene.ReefPlant, StoryScene.ReefPlank }, scene => Value<StoryProgressionManager<InvestigationSpaceLocation>.StoryPath>(
				("StoryPoint", new StoryPoint(StoryChapter.CH1, scene)), ("DivertPatern", scene == StoryScene.MURDER ? "Beach_{0}" : "Talk_{0}")));
			// The NPC reaction list holds one entry: Margaret, with the single clue created above.
			progression.Set("_storyPath", Value<StoryProgressionManager<InvestigationSpaceLocation>.StoryPaths>(("Paths", paths)))
				.Set("_cluesForNPC", new SELVILIN.Clues.NPCCluesReaction().Set("CluesForNPC", new[] { new SELVILIN.Clues.NPCClues().Set("<Character>k__BackingField", Character.Margaret)
					.Set("<CluesRelated>k__BackingField", new[] { clue }) }));
			// The notification is a hidden model object that the displayer is given as its
			// template.
			var model = Hidden(UI<UINotification>("Notification", canvas));
			model.Set("_image", UI<Image>("Icon", model)).Set("_text", Text("Text", model, "")).Set("_canvasGroup", model.gameObject.AddComponent<CanvasGroup>());
			// The displayer is attached to the player, so the player's notifications appear under
			// the NotificationList rect on the game canvas.
			player.Set("_notificationDisplayer", UI<NotificationDisplayer>("Notifications", canvas).Set("_notificationModel", model.gameObject)
				.Set("_notificationParent", UI<RectTransform>("NotificationList", canvas)));
		}

		/// <summary>
		/// Deactivates the component's GameObject and returns the same component, so a hidden
		/// element can be built and wired in one chained expression.
		/// </summary>
		private static T Hidden<T>(T component) where T : Component { component.gameObject.SetActive(false); return component; }

		/// <summary>An empty object under the parent, at a world position.</summary>
		private static Transform Place(string name, Transform parent, Vector3 at) { var t = new GameObject(name).transform; t.SetParent(parent); t.position = at; return t; }

		/// <summary>The layer of what the exploration looks at: props, items and NPCs.</summary>
		private const int LookLayer = 6;

		/// <summary>An item's data and the prefab its copies are made from; with a parent, one such item lies there in the world.</summary>
		private static OWHItemData Item(string name, Transform parent, Vector3 at, uint id, BaseItem.ItemType type)
		{
			// The prefab holder is inactive, so the prefab copy of the item stays out of the
			// active scene.
			var prefabs = new GameObject(name + "Prefab");
			prefabs.SetActive(false);
			// The stack number is 5 for every item built here. The subtype is the type passed in,
			// for example Consumable for the coconut.
			OWHItemData data = ScriptableObject.CreateInstance<OWHItemData>().Set("_id", id).Set("_stackNumber", 5).Set("_subType", type).Set("_sprite", Sprite.Blank(name));
			Transform ItemOn(Transform under)
			{
				// Putting the item on LookLayer (6) lets the input manager's look mask, 1 << 6 =
				// 64, hit it.
				var go = new GameObject(name) { layer = LookLayer };
				go.transform.SetParent(under);
				go.AddComponent<BoxCollider>();
				go.AddComponent<OWHItem>().Set("_data", data).Set("_quantity", 1);
				return go.transform;
			}
			// The data's prefab is the copy under the inactive holder.
			data.Set("_prefab", ItemOn(prefabs.transform).gameObject);
			// Only a non-null parent gets a world copy. The coconut, built with a null parent,
			// exists only as data and a prefab, while the shell lies on the beach stage.
			if (parent != null) ItemOn(parent).position = at;
			return data;
		}

		/// <summary>A struct value with its [field: SerializeField] properties set.</summary>
		private static T Value<T>(params (string property, object value)[] values) where T : struct
		{
			// The struct is boxed once. Each Set call then writes into that same box, and the
			// final unboxing returns the filled value; setting fields on an unboxed struct would
			// change a copy instead.
			object box = new T();
			// Each property name is turned into its backing field's name. For example, ("State",
			// x) writes the field <State>k__BackingField.
			foreach (var (property, value) in values) box.Set("<" + property + ">k__BackingField", value);
			return (T)box;
		}

		/// <summary>The game canvas, shown once the game starts: HUD, pause menu, dialog, transition, map, diary, character sheet, summary.</summary>
		private static GameCanvas Canvas(GameManager manager, OWHPlayerCharacter player, Camera camera, EventSystem eventSystem)
		{
			// The game canvas starts hidden with no parent, and every other screen in this method
			// is built under it.
			GameCanvas canvas = Hidden(UI<GameCanvas>("GameCanvas", null));
			var transition = Hidden(UI<ChangeSceneTransition>("Transition", canvas));
			// The transition's fade times and step counts are fixed here: 0.5 s and 10 steps for
			// both the black fade and the text fade, and 1 s of reading time.
			transition.Set("_blackImage", transition.gameObject.AddComponent<Image>()).Set("_text", Text("Text", transition, ""))
				.Set("_blackFadeTime", 0.5f).Set("_blackFadeIteration", 10).Set("_textFadeTime", 0.5f).Set("_textFadeIteration", 10).Set("_readTime", 1f);
			// HUD: the player's frame, the menu buttons and their "new" badges
			var hud = UI<Image>("HUD", canvas);
			// The player's HUD frame, with its face and gauges, is built under the HUD image.
			player.Set("_frame", Frame(hud));
			// Each badge is a hidden Image named "New" inside its button.
			GameObject Badge(Component button) => Hidden(UI<Image>("New", button)).gameObject;
			// Each HUD button calls a GameCanvas method. Search switches between talking and
			// examining.
			Button inventory = Button("Inventory", hud, "Inventory", canvas.ChangeInventoryState), sheet = Button("CharacterSheet", hud, "Character", canvas.ChangeCharacterInfoState),
				diary = Button("Diary", hud, "Diary", canvas.ChangeDiaryState), map = Button("Map", hud, "Map", canvas.ChangeMapState),
				search = Button("Search", hud, "Search", canvas.SwipeTalkOrExamine);
			// The pause menu starts hidden. Its Resume button is also the menu's first selected
			// button and the settings window's return target.
			GameObject pause = Hidden(UI<Image>("GameMenu", canvas)).gameObject;
			Button resume = Button("Resume", pause.transform, "Resume", canvas.CloseGameMenu);
			Button("GameSettings", pause.transform, "Settings", canvas.OpenSettingMenu);
			Button("MainMenu", pause.transform, "Main menu", canvas.ReturnToMainMenu);
			Button("QuitGame", pause.transform, "Quit", canvas.Quit);
			// The look mask is 1 << 6 = 64, so only layer 6 is looked at. The blocking mask is 1 |
			// 64 = 65, which adds Unity's Default layer 0, so default objects can block the look
			// ray.
			var inputManager = new GameObject("InputManager").AddComponent<GGJ.InputManager>().Set("_characterController", player.GetComponent<PlayerCharacterController>())
				.Set("_gameCanvas", canvas).Set("_gameManager", manager).Set("_camera", camera).Set("_cameraTransform", camera.transform)
				.Set("_lookLayers", (LayerMask)(1 << LookLayer)).Set("_blockingLookLayers", (LayerMask)(1 | 1 << LookLayer));
			// Each CursorType value gets a CursorData with a 32x32 texture. The field name is "_"
			// plus the whole lowercased value name plus "Cursor", so a value named PointAt would
			// need a field named _pointatCursor.
			foreach (GGJ.InputManager.CursorType type in System.Enum.GetValues(typeof(GGJ.InputManager.CursorType)))
				inputManager.Set("_" + type.ToString().ToLower() + "Cursor", new GGJ.InputManager.CursorData().Set("<Texture>k__BackingField", new Texture2D(32, 32)).Set("<CursorType>k__BackingField", type));
			// The character sheet's parent starts hidden. The canvas receives both the parent
			// object and the sheet itself.
			var frameParent = Hidden(UI<Image>("CharacterSheet", canvas));
			// The ending keys map three end states to their localization keys. The remaining
			// fields connect the canvas to every screen built above.
			return canvas.Set("_gameManager", manager).Set("_sceneTransition", transition).Set("_dialogWindow", DialogWindow(canvas, player))
				.Set("_settingMenu", SettingsWindow(canvas, resume.gameObject)).Set("_characterInfoFrameParent", frameParent.gameObject)
				.Set("_characterInfoFrame", CharacterSheet(frameParent)).Set("_diaryCanvas", Diary(canvas, player))
				.Set("_player", player).Set("_tutorialFrame", Hidden(UI<TutorialFrame>("Tutorial", canvas))).Set("_mapCanvas", Map(canvas))
				.Set("_summaryCanvas", Summary(canvas)).Set("_inventoryCanvas", InventoryScreen(canvas, player, eventSystem)).Set("_helpShortcutsGo", UI<Image>("Shortcuts", hud).gameObject).Set("_searchButtonTextHelp", Text("Help", search, ""))
				.Set("_searchButtonSpriteHelp", search.gameObject.AddComponent<InputActionControlSprite>()).Set("_inputManager", inputManager)
				.Set("_inputModule", new GameObject("UIInputModule").AddComponent<UnityEngine.InputSystem.UI.InputSystemUIInputModule>())
				.Set("_hUD", hud.gameObject).Set("_hUDActionButtons", new[] { inventory, sheet, diary, map, search })
				.Set("_inventoryNewImgGo", Badge(inventory)).Set("_characterNewImgGo", Badge(sheet)).Set("_diaryNewImgGo", Badge(diary)).Set("_mapNewImgGo", Badge(map))
				.Set("_gameMenuFirstBtn", resume.gameObject).Set("_gameMenuGo", pause)
				.Set("_endingKeys", new[] { Value<GameStateKeys>(("State", GameManager.EndState.None), ("LocalizationKey", "Ending_None")), Value<GameStateKeys>(("State", GameManager.EndState.ReefPlant), ("LocalizationKey", "Ending_ReefPlant")),
					Value<GameStateKeys>(("State", GameManager.EndState.ReefPlank), ("LocalizationKey", "Ending_ReefPlank")) });
		}

		/// <summary>The inventory screen: the player's bag as a grid of cells with its items, the selection cursor; the bag shows on it.</summary>
		private static GGJInventoryCanvas InventoryScreen(Component parent, OWHPlayerCharacter player, EventSystem eventSystem)
		{
			// The inventory screen starts hidden under the game canvas.
			GGJInventoryCanvas screen = Hidden(UI<GGJInventoryCanvas>("InventoryScreen", parent));
			var prefabs = new GameObject("InventoryPrefabs");
			prefabs.SetActive(false);
			InventorySlotUI slot = UI<InventorySlotUI>("Cell", prefabs.transform);
			// Each cell's Image is its Selectable's target graphic, so its selection states have
			// something to draw on.
			slot.targetGraphic = slot.gameObject.AddComponent<Image>();
			InventoryItemUI item = UI<InventoryItemUI>("Item", prefabs.transform);
			item.Set("_imgTransform", UI<Image>("Image", item).rectTransform).Set("_text", Text("Quantity", item, ""));
			var grid = UI<InventoryUI>("Bag", screen);
			// The grid uses 64 by 64 cells. Cells and items get separate parent rects.
			grid.Set("_slotPrefab", slot).Set("_itemPrefab", item).Set("_slotsParent", UI<RectTransform>("Cells", grid)).Set("_itemsParent", UI<RectTransform>("Items", grid))
				.Set("_slotSize", new Vector2(64, 64));
			((OWHInventory)typeof(OWHCharacter).GetField("_inventory", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(player)).Set("_displayer", grid);
			// The selection cursor draws with its own Image and, like the grid, is a child of the
			// screen.
			var cursor = UI<SquareSelectionCursor>("Cursor", screen);
			return screen.Set("_characterInventoryUI", grid).Set("_cursor", cursor.Set("_image", cursor.gameObject.AddComponent<Image>())).Set("_eventSystem", eventSystem);
		}

		/// <summary>The character sheet: the attributes and skills with their level-up buttons, the secondary values, the biography.</summary>
		private static OWHCharacterInfoFrame CharacterSheet(Component parent)
		{
			// The static reference manager is created here with a fresh GameData asset, before the
			// sheet and its icons are built.
			new GameObject("StaticReferences").AddComponent<StaticReferenceManager>().Set("_data", ScriptableObject.CreateInstance<GameData>()
				);
			OWHCharacterInfoFrame sheet = UI<OWHCharacterInfoFrame>("CharacterInfoFrame", parent);
			// Icon wires an attribute or skill icon with increase and decrease buttons that call
			// the icon's own level methods.
			I Icon<I>(string name, Component under) where I : SELVILIN.RPG.RPGIcon
			{
				I icon = UI<I>(name, under).Set("_iconImage", UI<Image>("Icon", under)).Set("_valueTxt", Text("Value", under, ""));
				icon.Set("_increaseLvl", Button("Increase", icon, "+", icon.IncreaseLevel)).Set("_decreaseLvl", Button("Decrease", icon, "-", icon.DecreaseLevel));
				// Only skill icons get the four star objects for expertise; attribute icons are
				// returned unchanged.
				return icon is GGJSkillIcon ? icon.Set("_expertiseStars", new[] { new GameObject("Star1"), new GameObject("Star2"), new GameObject("Star3"), new GameObject("Star4") }) : icon;
			}
			// The sheet holds seven attribute icons and fourteen skill icons, all added to this
			// vertical group.
			var stats = UI<VerticalLayoutGroup>("AttributesAndSkills", sheet);
			// Each secondary row uses its own transform as both its true-condition and its
			// false-condition container.
			RPGSecondaryAttributeLayout Row(string name)
			{
				var row = UI<RPGSecondaryAttributeLayout>(name, sheet);
				return row.Set("_containerConditionTrue", row.transform).Set("_containerConditionFalse", row.transform).Set("_textValue", Text("Value", row, ""));
			}
			// The confirm window starts hidden inside the sheet.
			var confirm = Hidden(UI<ConfirmWindow>("Confirm", sheet));
			confirm.Set("_titleTxt", Text("Title", confirm, "")).Set("_msgTxt", Text("Message", confirm, ""));
			// The tooltip has no parent and is given to the sheet only as a prefab, built from its
			// hidden object.
			var tooltip = Hidden(UI<TooltipWindow>("TooltipWindow", null));
			tooltip.Set("_titleIcon", UI<Image>("Icon", tooltip)).Set("_title", Text("Title", tooltip, "")).Set("_contentLocalizeStringEvent", Localized("Content", tooltip, "RPG", ""));
			// The biography text is updated through its own LocalizeStringEvent, attached the same
			// way as in Localized but without setting a string reference.
			var biography = Text("Biography", sheet, "");
			var bio = biography.gameObject.AddComponent<LocalizeStringEvent>();
			bio.OnUpdateString.AddListener(v => biography.SetText(v));
			// The sheet starts in SpendingXP mode. Confirm calls ConfirmLevelUp, and the Back
			// button is built without a click action.
			return sheet.Set("_nameTxt", Text("Name", sheet, "")).Set("_confirmWindow", confirm)
				.Set("_attributes", System.Array.ConvertAll(new int[7], i => Icon<GGAttributeIcon>("Attribute", stats)))
				.Set("_skill", System.Array.ConvertAll(new int[14], i => Icon<GGJSkillIcon>("Skill", stats))).Set("_characterPortrait", UI<Image>("Portrait", sheet))
				.Set("_frameMode", OWHCharacterInfoFrame.FrameMode.SpendingXP).Set("_confirmButton", Button("ConfirmLevelUp", sheet, "Confirm", sheet.ConfirmLevelUp))
				.Set("_backButton", Button("SheetBack", sheet, "Back", null)).Set("_tooltipWindowPrefab", tooltip.gameObject).Set("_biographyLocalizeStringEvent", bio).Set("_physicalLayout", Row("Physical"))
				.Set("_resistanceLayout", Row("Resistance")).Set("_hpLayout", Row("HP")).Set("_xpLayout", Row("XP")).Set("_attributesAndSkills", stats);
		}

		/// <summary>
		/// The diary, titled "Diary", is hidden and given the player and an empty entries text.
		/// DiaryCanvas fills that text each time it opens and returns early if either reference is
		/// missing.
		/// </summary>
		private static DiaryCanvas Diary(Component parent, OWHPlayerCharacter player)
		{
			DiaryCanvas diary = Hidden(UI<DiaryCanvas>("DiaryCanvas", parent));
			Text("Title", diary, "Diary");
			return diary.Set("_player", player).Set("_entriesTxt", Text("Entries", diary, ""));
		}

		/// <summary>The dialog window: the lines, the story choices (numbered "1. ...") and the continue button.</summary>
		private static OWHDialogWindow DialogWindow(Component parent, OWHPlayerCharacter player)
		{
			OWHDialogWindow window = Hidden(UI<OWHDialogWindow>("DialogWindow", parent));
			// The lines group holds the dialog's line copies made from the template below.
			var lines = UI<VerticalLayoutGroup>("Lines", window);
			((RectTransform)lines.transform).sizeDelta = new Vector2(600, 0); // nothing is laid out here: the lines never overflow
			// The choices panel starts hidden.
			var choices = Hidden(UI<VerticalLayoutGroup>("Choices", window));
			// The line and choice templates live under an inactive holder, so only their copies
			// appear in the dialog.
			var prefabs = new GameObject("DialogPrefabs");
			prefabs.SetActive(false);
			TextMeshProUGUI line = Text("Line", prefabs.transform, "");
			ChoiceBtn choice = UI<ChoiceBtn>("Choice", prefabs.transform);
			choice.Set("_text", Text("Text", choice, "")).Set("_iconImg", UI<Image>("Icon", choice));
			// Continue calls the window's ContinueStory. The same button is the dialog group's
			// continue button and the selectable to the right of the choices.
			Button next = Button("Continue", window, "Continue", window.ContinueStory);
			// The history is given a content group, a button and its own scrollbar, separate from
			// the window's scrollbar.
			var history = UI<DialogHistory>("History", window);
			history.Set("_content", UI<VerticalLayoutGroup>("Content", history).transform).Set("_button", UI<Button>("HistoryButton", history)).Set("_scrollBar", UI<Scrollbar>("Scrollbar", history));
			// The timed-choice image starts hidden and serves as both the timer image and its
			// background object.
			var timed = Hidden(UI<Image>("TimedChoice", window));
			timed.sprite = Sprite.Blank("Timer");
			// The first-person camera controller is searched for among the player's children,
			// including inactive ones. The typewriter display is turned off.
			return window.Set("_cameraController", player.GetComponentInChildren<CinemachineFPController>(true)).Set("_textPrefab", line.gameObject)
				.Set("_choicePrefab", choice.gameObject).Set("_textParentGroup", lines.transform).Set("_choicesPanel", choices.gameObject)
				.Set("_continueGrp", next).Set("_dialogGrp", lines.gameObject.AddComponent<DialogGroup>().Set("_continueBtn", next).Set("_dialogWindow", window)).Set("_scrollbar", UI<Scrollbar>("Scrollbar", window))
				.Set("_timedChoiceImage", timed).Set("_timedChoiceBackground", timed.gameObject).Set("_choicesRightSelectable", next)
				.Set("_testPreview", TestPreview(window))
				.Set("_history", history).Set("_spiritFace", Hidden(UI<Image>("SpiritFace", window)).gameObject).Set("_typeWritterDisplay", false);
		}

		/// <summary>The skill-check preview beside a line or choice: its bonus and malus lists and its second card.</summary>
		private static SELVILIN.RPG.RPGTestPreview TestPreview(Component parent)
		{
			// The skill-check preview starts hidden inside the dialog window. StoryReferences
			// later finds it there and adds its card.
			var preview = Hidden(UI<SELVILIN.RPG.RPGTestPreview>("TestPreview", parent));
			// Each part is a VerticalLayoutGroup object, and its RectTransform is what the preview
			// receives.
			RectTransform Part(string name) => UI<VerticalLayoutGroup>(name, preview).GetComponent<RectTransform>();
			return preview.Set("_bonusModifierParent", Part("Bonus")).Set("_malusModifierParent", Part("Malus")).Set("_secondCardTransform", Part("SecondCard"));
		}

		/// <summary>The map: a room button for the beach and one for the reef, the pawns and the back button.</summary>
		private static MapCanvas Map(Component parent)
		{
			// The map starts hidden. The GraphicRaycaster lets its room buttons receive pointer
			// clicks.
			MapCanvas map = Hidden(UI<MapCanvas>("MapCanvas", parent));
			map.gameObject.AddComponent<GraphicRaycaster>();
			var view = UI<Image>("MapView", map);
			RectTransform rooms = UI<Image>("Rooms", view).rectTransform;
			// The navigator moves the map with the gamepad's left stick and zooms it with the
			// right trigger, over the single rooms rect, which is also its only floor background.
			var navigator = view.gameObject.AddComponent<Map2DNavigator>().Set("_mapParent", rooms).Set("_floorBackgrounds", new[] { rooms })
				.Set("_moveAction", new UnityEngine.InputSystem.InputActionProperty(new UnityEngine.InputSystem.InputAction("Move", binding: "<Gamepad>/leftStick")))
				.Set("_zoomAction", new UnityEngine.InputSystem.InputActionProperty(new UnityEngine.InputSystem.InputAction("Zoom", binding: "<Gamepad>/rightTrigger")));
			MapLocationBtn Room(string name)
			{
				MapLocationBtn room = UI<MapLocationBtn>(name, rooms);
				room.targetGraphic = room.gameObject.AddComponent<Image>();
				// Clicking a room submits that room's button to the map.
				room.onClick.AddListener(() => map.SubmitLocation(room));
				// GameObject.Find returns only active objects. It finds the level's locations
				// named Beach and Reef, which Level created active before Canvas runs; the map and
				// its buttons are still hidden at this point.
				return room.Set("<Location>k__BackingField", GameObject.Find(name).GetComponent<InvestigationSpaceLocation>()).Set("<PawnsParent>k__BackingField", UI<RectTransform>("Pawns", room))
					.Set("_roomTitleGo", Text("Title", room, name).gameObject);
			}
			// The pawn is a template image under the rooms rect, which also serves as the parent
			// pawns move in.
			var pawn = UI<Image>("Pawn", rooms);
			// The map offers two rooms, Beach and Reef, in that order. Back calls
			// OnReturnBtnClick.
			return map.Set("_roomButtons", new[] { Room("Beach"), Room("Reef") }).Set("_backButton", Button("Back", map, "Back", map.OnReturnBtnClick))
				.Set("_mapNavigator", navigator).Set("_pawnModel", pawn.gameObject).Set("_pawnMovingParent", rooms).Set("_moveCurve", AnimationCurve.Linear(0, 0, 1, 1));
		}

		/// <summary>The ending summary: the character played, the time and the clues found; closing it returns to the main menu.</summary>
		private static SummaryCanvas Summary(GameCanvas canvas)
		{
			// The summary starts hidden. Its three lines take their keys from the UI localization
			// table.
			SummaryCanvas summary = Hidden(UI<SummaryCanvas>("Summary", canvas));
			LocalizeStringEvent Line(string name, string key) => Localized(name, summary, "UI", key);
			// Close returns to the main menu through the game canvas.
			return summary.Set("_selectedCharacter", Line("Character", "Summary_Character")).Set("_gameTime", Line("Time", "Summary_Time")).Set("_clues", Line("Clues", "Summary_Clues"))
				.Set("_closeButton", Button("Close", summary, "Close", canvas.ReturnToMainMenu)).Set("_backgroundImage", summary.gameObject.AddComponent<Image>());
		}

		/// <summary>The theatre: curtain, camera views, the cast's folders, and its stages as addressable prefabs "Scene0".."Scene3" (the beach, the reef),
		/// each with its spots for the cast and its spotlights.</summary>
		private static Theater Theater(Camera camera)
		{
			// The character loader sits on the theatre's own object, and its PlayerFolder and
			// NPCFolder are placed at the theatre's origin.
			var theater = new GameObject("Theater").AddComponent<Theater>();
			var loader = theater.gameObject.AddComponent<CharacterLoaderManager>();
			loader.PlayerFolder = Place("PlayerFolder", theater.transform, Vector3.zero).gameObject;
			loader.NPCFolder = Place("NPCFolder", theater.transform, Vector3.zero).gameObject;
			var curtain = new GameObject("Curtain").AddComponent<Curtain>();
			// The curtain list is ordered open then closed. The open transform is 8 units above
			// the closed one.
			curtain.Transforms = new System.Collections.Generic.List<Transform> { Place("CurtainOpen", theater.transform, new Vector3(0, 8, 0)), Place("CurtainClosed", theater.transform, Vector3.zero) };
			var views = new GameObject("CameraManager").AddComponent<CameraManager>();
			views.mainCamera = camera;
			// The main view is at (0, 3, -10). The scene-change view is higher and further back,
			// at (0, 6, -14).
			views.mainTransform = Place("MainView", theater.transform, new Vector3(0, 3, -10));
			views.sceneChangementTransform = Place("SceneChangeView", theater.transform, new Vector3(0, 6, -14));
			theater.characterLoaderManager = loader;
			theater.Curtain = curtain;
			theater.CameraManager = views;
			// The stage holder is inactive, so the stages stay out of the active scene.
			var prefabs = new GameObject("Stages");
			prefabs.SetActive(false);
			// All four stages get spawns, a floor and lights. Only stage 0 (the beach) and stage 1
			// (the reef) also get props.
			for (int i = 0; i < 4; i++)
			{
				var stage = new GameObject("Scene" + i);
				stage.transform.SetParent(prefabs.transform);
				var spawns = new System.Collections.Generic.List<CharacterSpawn>();
				// The loop uses <= so there are Npcs.Length + 1 = 4 spawns, with character indexes
				// 0 to 3, one for the player and one for each NPC. Spawn c of stage i is placed at
				// (2c, 0, i); for example, spawn 3 of stage 2 is at (6, 0, 2).
				for (int c = 0; c <= Npcs.Length; c++)
				{
					var spawn = Place("Spawn" + c, stage.transform, new Vector3(c * 2, 0, i)).gameObject.AddComponent<CharacterSpawn>();
					spawn.CharacterIndex = c;
					spawns.Add(spawn);
				}
				stage.AddComponent<TheaterScene>().CharacterSpawns = spawns;
				// The box collider is 1 unit in size, centered at y -1.5 and scaled 100 by 1 by
				// 100, so its top face is at y -1 and it spans 100 by 100 units.
				var floor = Place("Floor", stage.transform, new Vector3(0, -1.5f, 0)).gameObject.AddComponent<BoxCollider>();
				floor.transform.localScale = new Vector3(100, 1, 100);
				var lights = Place("Lights", stage.transform, Vector3.zero).gameObject.AddComponent<TheatreLights>();
				// Each ETheatreLights value gets one spotlight 10 units up. Each spotlight starts
				// at intensity 0, with a preferred intensity of 30 and a preferred fade of 1.
				foreach (ETheatreLights key in System.Enum.GetValues(typeof(ETheatreLights)))
				{
					var spot = Place(key.ToString(), lights.transform, new Vector3(0, 10, 0)).gameObject.AddComponent<Light>();
					spot.intensity = 0;
					lights.spotlights.Add(new EnumSpotlightPair { key = key, value = spot.gameObject, preferedIntensity = 30, preferedFade = 1 });
				}
				// A prop the exploration looks at: inspecting it walks the player there and reads its knot; the story's events enable it.
				Collider[] Prop(string name, Vector3 at, string knot, bool enabled = false)
				{
					// A prop on LookLayer is hit by the input manager's look mask.
					GameObject prop = Place(name, stage.transform, at).gameObject;
					prop.layer = LookLayer;
					var inspect = prop.AddComponent<StoryTextTrigger>().Set("_type", StoryTrigger.StoryTriggerType.Inspect).Set("_value", knot);
					var read = prop.AddComponent<StoryTextTrigger>().Set("_type", StoryTrigger.StoryTriggerType.ReadDivert).Set("_value", knot);
					// Inspecting a prop also fires its ReadDivert trigger, which reads the same
					// knot name.
					inspect.OnTrigger.AddListener(c => read.TriggerSwitch());
					var box = prop.AddComponent<BoxCollider>();
					// The collider is off unless enabled is true, so the prop cannot be looked at
					// until something turns its collider on.
					box.enabled = enabled;
					return new Collider[] { box };
				}
				if (i == 0)
				{
					// The tree's collider array is used twice below, as the second choice's
					// colliders and as the coconut colliders, so both refer to the same collider.
					Collider[] tree = Prop("CoconutTree", new Vector3(3, 1, 4), "CoconutTree");
					var coconut = Hidden(Place("Coconut", stage.transform, new Vector3(2, 0.5f, 3)));
					// The only array element is the prop's own box. Its transform is moved under
					// the hidden coconut with worldPositionStays false, so the prop takes the
					// coconut's position. The prop's collider is enabled, but it stays inactive
					// while the coconut is hidden.
					Prop("Coconut", Vector3.zero, "Coconut", true)[0].transform.SetParent(coconut, false);
					stage.AddComponent<Beach>().Set("Choice1Colliders", Prop("Fishnet", new Vector3(-3, 0.5f, 3), "Fishnet")).Set("Choice2Colliders", tree)
						.Set("_coconutInTree", Place("CoconutInTree", stage.transform, new Vector3(3, 2.5f, 4)).gameObject).Set("_coconutOnGround", coconut.gameObject)
						.Set("_coconutColliders", tree);
					// Walking up to the tree, the player thinks aloud.
					var thought = Place("TreeThought", stage.transform, new Vector3(1.5f, 0.5f, 3.6f)).gameObject;
					// Layer 2 is Unity's Ignore Raycast layer, outside both look masks (64 and
					// 65), so the thought trigger never blocks looking at the tree.
					thought.layer = 2;
					// DestroyOnTrigger makes the bubble a one-time trigger.
					thought.AddComponent<StoryTextTrigger>().Set("_type", StoryTrigger.StoryTriggerType.TalkBubble).Set("_value", "Bubble_Tree").DestroyOnTrigger = true;
					// The trigger box is scaled to 1.5 by 1 by 1.5 and placed between the player's
					// side of the beach and the tree.
					thought.AddComponent<BoxCollider>().isTrigger = true;
					thought.transform.localScale = new Vector3(1.5f, 1, 1.5f);
					// The shell, item id 20 and a Material, is placed on the beach stage.
					Item("Shell", stage.transform, new Vector3(-1, 0.25f, 2), 20, BaseItem.ItemType.Material);
				}
				else if (i == 1)
					stage.AddComponent<Reef>().Set("Choice3Colliders", Prop("Plant", new Vector3(-2, 0.5f, 3), "Plant")).Set("Choice4Colliders", Prop("Plank", new Vector3(2, 0.25f, 3), "Plank"));
				// Each stage is registered under its object name, Scene0 to Scene3.
				Addressables.Register(stage.name, stage);
			}
			return theater;
		}

		/// <summary>The world (sky, weather, sun and moon) and the game time, which stops while a dialog is open.</summary>
		private static (WorldManager, TimeManager) World()
		{
			// The sun and the moon each get their own light, wrapped in a
			// LightIntensityController.
			var sun = new GameObject("Sun").AddComponent<SunMove>().Set("_model", new SolarModel())
				.Set("_sunLight", new LightIntensityController().Set("_light", new GameObject("SunLight").AddComponent<Light>()))
				.Set("_moonLight", new LightIntensityController().Set("_light", new GameObject("MoonLight").AddComponent<Light>()));
			var world = new GameObject("WorldManager").AddComponent<WorldManager>().Set("_sky", new GameObject("Sky").AddComponent<Gaia.PWSkyStandalone>())
				.Set("_pWWeather", new GameObject("Weather").AddComponent<Gaia.ProceduralWorldsGlobalWeather>()).Set("_sun", sun);
			// Time runs at a multiplier of 1 from a fixed starting date and time, and the time
			// manager is linked to the world manager built above.
			var time = new GameObject("TimeManager").AddComponent<TimeManager>().Set("TimeMultiplicator", 1).Set("_worldManager", world)
				.Set("GameTime", (SerializableDate)new System.DateTime(1900, 6, 21, 9, 0, 0));
			return (world, time);
		}

		/// <summary>The level: the beach, where the play starts, and the reef beyond it.</summary>
		private static GGJLevel Level()
		{
			// Each location is a child of the level object.
			GGJLevel level = new GameObject("Level").AddComponent<GGJLevel>();
			InvestigationSpaceLocation Location(string name)
			{
				InvestigationSpaceLocation location = new GameObject(name).AddComponent<InvestigationSpaceLocation>();
				location.transform.SetParent(level.transform);
				Transform Spot(string spot, float x) => Place(spot, location.transform, new Vector3(x, 0, -2));
				// The player spot is at x 0. The three NPC spots are at x 1.5, 3 and 4.5, all at z
				// -2, with the ally's spot first, one for each entry of Npcs.
				return location.Set("_playerLocation", Spot("PlayerSpot", 0)).Set("_npcLocation", new[] { Spot("AllySpot", 1.5f), Spot("NPC2Spot", 3), Spot("NPC3Spot", 4.5f) });
			}
			// Only the reef lists the event "Reef", which matches the named event in GameObjects.
			InvestigationSpaceLocation beach = Location("Beach"), reef = Location("Reef").Set("_events", new System.Collections.Generic.List<string> { "Reef" });
			// Each location lists the other as accessible, so travel works both ways.
			beach.Set("<AccessibleLocation>k__BackingField", new[] { reef });
			reef.Set("<AccessibleLocation>k__BackingField", new[] { beach });
			// The beach is the spawn location. The scenario locations are the beach and the reef,
			// in that order.
			return level.Set("spawnLocation", beach).Set("_ScenarioLocation", new[] { beach, reef });
		}

		/// <summary>A character's profile: its attributes and skills.</summary>
		private static CharacterProfileData Profile() => ScriptableObject.CreateInstance<CharacterProfileData>()
			.Set("_strength", new AttributeData(Attribute.AttributeType.Strength, 40)).Set("_endurance", new AttributeData(Attribute.AttributeType.Endurance, 45))
			.Set("_dexterity", new AttributeData(Attribute.AttributeType.Dexterity, 30)).Set("_agility", new AttributeData(Attribute.AttributeType.Agility, 50))
			.Set("_mind", new AttributeData(Attribute.AttributeType.Mind, 35)).Set("_melee", new SkillData(Skill.SkillType.Melee, Exp.Amateur))
			.Set("_shooting", new SkillData(Skill.SkillType.Shooting, Exp.Untrained)).Set("_stealth", new SkillData(Skill.SkillType.Stealth, Exp.Expert));

		private static CinemachineFPController FPCamera(GameObject player)
		{
			var go = new GameObject("FPCamera");
			go.transform.SetParent(player.transform);
			// The first-person camera object is a child of the player and carries both the
			// controller and its CinemachineCamera.
			return go.AddComponent<CinemachineFPController>().Set("_cinemachineCamera", go.AddComponent<Unity.Cinemachine.CinemachineCamera>());
		}

		/// <summary>The player's frame on the HUD: face, health and moral gauges.</summary>
		private static PlayerFrameUI Frame(Component hud)
		{
			// The health and moral gauges are built the same way, each with a text starting at
			// "0".
			PlayerFrameUI frame = UI<PlayerFrameUI>("PlayerFrame", hud);
			OWHGauge Gauge(string name)
			{
				OWHGauge gauge = UI<OWHGauge>(name, frame);
				return gauge.Set("_text", Text("Value", gauge, "0")).Set("_fillImg", UI<Image>("Fill", gauge)).Set("_backgroundImage", gauge.gameObject.AddComponent<Image>())
					.Set("_states", new[] { new OWHGauge.GaugeState { threshold = 1f } });
			}
			return frame.Set("_characterFace", UI<Image>("Face", frame)).Set("_healthGauge", Gauge("Health")).Set("_moralGauge", Gauge("Moral"));
		}

		/// <summary>A character's brain: its moral code and how events and time weigh on its emotions.</summary>
		private static NPCBrain Brain(string name) => ScriptableObject.CreateInstance<NPCBrain>().Set("_name", name)
			.Set("_moralCode", ScriptableObject.CreateInstance<NPCMoralCode>())
			.Set("_influenceOnEmotion", AnimationCurve.Linear(-1f, 0f, 1f, 2f)).Set("_influenceOnPositiveEmotionDecrease", AnimationCurve.Linear(0f, 0f, 1f, 0.5f))
			.Set("_influenceOnNegativeEmotionDecrease", AnimationCurve.Linear(0f, 0f, 1f, 0.5f));

		/// <summary>The character manager with the player on stage and, as addressable assets, the player's data and the NPC prefabs.</summary>
		private static CharacterManager Cast(Camera camera, Component hud, CharacterLoaderManager stage, System.Collections.Generic.Dictionary<Character, NPCBrain> brains)
		{
			// The bubble template, the player model and the NPC prefabs all sit under this
			// inactive holder.
			var prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			var bubble = UI<SELVILIN.UI.DialogBubble>("Bubble", prefabs.transform);
			bubble.Set("_text", Text("Text", bubble, "")).Set("_image", bubble.gameObject.AddComponent<Image>()).Set("_contentSizeFitter", bubble.gameObject.AddComponent<ContentSizeFitter>());
			// The bubble canvas is placed under the HUD and uses the scene camera.
			var bubbles = UI<BubbleCanvas>("Bubbles", hud).Set("_bubblePrefab", bubble.gameObject).Set("_camera", camera);
			var go = new GameObject("Player");
			go.transform.SetParent(stage.PlayerFolder.transform);
			// The player's controller gets its own CharacterController, NavMeshAgent,
			// NavMeshObstacle and Animator on the same object.
			var controller = go.AddComponent<PlayerCharacterController>().Set("_characterController", go.AddComponent<CharacterController>())
				.Set("_agent", go.AddComponent<NavMeshAgent>()).Set("_navMeshObstacle", go.AddComponent<NavMeshObstacle>()).Set("_animator", go.AddComponent<Animator>());
			// The player's volume uses a fresh profile with three overrides: depth of field,
			// vignette and color adjustments.
			var volume = go.AddComponent<Volume>();
			volume.sharedProfile = ScriptableObject.CreateInstance<VolumeProfile>();
			volume.sharedProfile.components.AddRange(new VolumeComponent[] { ScriptableObject.CreateInstance<DepthOfField>(), ScriptableObject.CreateInstance<Vignette>(), ScriptableObject.CreateInstance<ColorAdjustments>() });
			// The player gets its own inventory with a separate "Carried" object. InventoryScreen
			// later reaches this inventory by reflection to set its displayer.
			OWHPlayerCharacter player = go.AddComponent<OWHPlayerCharacter>().Set("_controller", controller).Set("_bubbleCanvas", bubbles).Set("_volumeProfile", volume).Set("_cameraTransform", camera.transform)
				.Set("_inventory", new OWHInventory().Set("_itemsParent", new GameObject("Carried")))
				.Set("_cameraController", FPCamera(go).Set("_cameraTransform", camera.transform).Set("_flashLight", new GameObject("Light").transform));
			var model = new GameObject("Model");
			model.transform.SetParent(prefabs.transform);
			// The model's animator holds the pick-up states that collecting waits for.
			model.AddComponent<Animator>().AddState("Idle").AddState("PickUpGroundStart", 0.2f).AddState("PickUpGroundEnd", 0.2f)
				.AddTransition(null, "PickUpGroundStart", "GatherGround").AddTransition("PickUpGroundStart", "PickUpGroundEnd").AddTransition("PickUpGroundEnd", "Idle");
			// The model holds an AnimationUtility component, and the model is given to the
			// player's character data below.
			model.AddComponent<AnimationUtility>();
			new GameObject("mixamorig:Jaw").transform.SetParent(model.transform);
			// Character.Scare + "Data" gives the address "ScareData". That asset pairs the Scare
			// brain, a profile and the model.
			Addressables.Register(Character.Scare + "Data", ScriptableObject.CreateInstance<CharacterData>().Set("_entity", Brain("Scare")).Set("_profileData", Profile())
				.Set("_model", model).Set("_character", Character.Scare));
			// Each NPC prefab is on LookLayer, with a box collider and a Head child 1.6 units up
			// that its controller targets for looking.
			foreach (Character npc in Npcs)
			{
				var prefab = new GameObject(npc.ToString());
				prefab.transform.SetParent(prefabs.transform);
				prefab.layer = LookLayer;
				prefab.AddComponent<BoxCollider>();
				var head = new GameObject("Head").transform;
				head.SetParent(prefab.transform);
				head.localPosition = new Vector3(0, 1.6f, 0);
				prefab.AddComponent<AICharacterController>().Set("<TargetToBeLooked>k__BackingField", head).Set("_characterController", prefab.AddComponent<CharacterController>()).Set("_agent", prefab.AddComponent<NavMeshAgent>())
					.Set("_navMeshObstacle", prefab.AddComponent<NavMeshObstacle>()).Set("_animator", prefab.AddComponent<Animator>());
				// The assignment inside Set stores the new brain in the dictionary, which is how
				// GameObjects later gets Margaret's brain.
				prefab.AddComponent<OWHAICharacter>().Set("_entity", brains[npc] = Brain(npc.ToString())).Set("_bubbleCanvas", bubbles).Set("_profileData", Profile()).Set("_charEnum", npc)
					.Set("_inventory", new OWHInventory().Set("_itemsParent", new GameObject("Carried"))).Set("_animator", prefab.GetComponent<Animator>())
					.Set("_blendShapeWeight", prefab.AddComponent<BlendShapeWeight>().Set("skinnedMeshRenderer", prefab.AddComponent<SkinnedMeshRenderer>()));
				// Each prefab is registered as "AI" plus the character name, for example
				// "AIMargaret".
				Addressables.Register("AI" + npc, prefab);
			}
			// NPCs spawn under the theatre's NPC folder.
			return new GameObject("CharacterManager").AddComponent<CharacterManager>().Set("_player", player).Set("_npcSpawn", stage.NPCFolder.transform)
				.Set("_talkToAllTransfrom", new GameObject("TalkToAll").transform);
		}
	}
}
