/*
 * Tests the story side: story graph nodes, the narrator, the dialog history, the scene transition
 * screen, the story manager playing ink knots in its dialog window, ink source analysis, the
 * story-scene outline, and the investigation level's room travel. The static helpers Transition,
 * Character, Story and Stage build the scene pieces; other test classes in the project reuse them.
 * Stage builds the full cast and story, waits until the story is ready, and then awaits InitStory.
 * Tests drive the scene with Engine.Step or RunUntil and a frame budget. Private fields are set
 * and read by reflection, the same way a scene file would set them.
 */
using SELVILIN.Graph;
using SELVILIN.Story;
using UnityEngine.StandIn;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELVILIN.AI;
using SELVILIN.Extensions;
using SELVILIN.OWH;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part017StoryTests : EngineTest
	{
		[Fact]
		public void StoryFunctionNodeLeavesByItsOneOutput()
		{
			// An output port with exactly one connection, to port p2 of node n2.
			var output = new PortData(new PortData.PortInfo("Out", "p1"), new[] { new PortData.ConnectedPortInfo("n2", "p2") });
			var node = new StoryFunctionNodeData("n1", new[] { "in" }, "HaveItem", Vector2.zero, output, "HaveItem", true, IValuable.ValuableType.Bool);

			// The function node's only port is the output it was given.
			Assert.Equal(new[] { output }, node.PortsData);
			Assert.Equal(("HaveItem", true, IValuable.ValuableType.Bool, true), (node.SelectedFunctionName, node.IsInline, node.ReturnType, output.Connected));
		}

		[Fact]
		public void NarratorTakesItsLocalizedNameOnceLocalizationIsReady()
		{
			var narrator = Scene.Add<Narrator>();
			// Before localization is ready, no frames give the narrator a name.
			Engine.Step(3);
			Assert.Null(narrator.Name);

			Scene.Localization();
			Engine.Step();
			// One frame after localization is ready, the narrator has its localized name as both
			// Name and SpeakerName, and no face.
			Assert.Equal(("Narrator", "Narrator", null), (narrator.Name, narrator.SpeakerName, narrator.Face));
		}

		[Fact]
		public void DialogHistoryTakesOldLinesScrollsToTheNewestAndOpensOnItsButton()
		{
			var content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
			var bar = Scene.Add<Scrollbar>();
			// The scrollbar starts at the top (1). Adding a line should bring it down to 0, the
			// newest end.
			bar.value = 1;
			var history = Scene.Add<DialogHistory>().Set("_content", content).Set("_button", Scene.Add<Button>()).Set("_scrollBar", bar);
			var line = new GameObject("Line_Txt", typeof(RectTransform));

			history.AddContent(line.transform);
			// AddContent moves the line under the content transform.
			Assert.Same(content, line.transform.parent);
			Assert.True(Engine.RunUntil(() => bar.value == 0, 200));

			// The history button toggles the history: the first click hides the active history,
			// the second shows it again.
			history.OnHistoryBtnClick();
			Assert.False(history.gameObject.activeSelf);
			history.OnHistoryBtnClick();
			Assert.True(history.gameObject.activeSelf);
		}

		[Fact]
		public void DialogHistoryClearedTwicePoolsEachLineOnce()
		{
			var content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
			var history = Scene.Add<DialogHistory>().Set("_content", content).Set("_scrollBar", Scene.Add<Scrollbar>());
			// Two children are added, but only the one named Line_Txt matches the name passed to
			// ClearText below.
			history.AddContent(new GameObject("Line_Txt", typeof(RectTransform)).transform, new GameObject("Other", typeof(RectTransform)).transform);
			var pool = new Queue<GameObject>();

			history.ClearText("Line_Txt", pool);
			history.ClearText("Line_Txt", pool);

			// A second clear finds nothing left to pool, so the matching line is queued once.
			// Pooled lines are deactivated.
			Assert.Single(pool);
			Assert.False(pool.Peek().activeSelf);
		}

		internal static (ChangeSceneTransition, Image, TextMeshProUGUI) Transition(List<bool> pTriggers)
		{
			// Audio is set up first; the transition is then built with short fade times and
			// iteration counts so a whole show fits in a few hundred frames.
			Part001AudioTests.Audio();
			var (lBlack, lText) = (Scene.Add<Image>(), Scene.Add<TextMeshProUGUI>());
			ChangeSceneTransition lTransition;
			using (Engine.Loading())
				lTransition = Scene.Add<ChangeSceneTransition>().Set("_blackFadeTime", 0.1f).Set("_blackFadeIteration", 5).Set("_textFadeTime", 0.1f)
					.Set("_textFadeIteration", 5).Set("_readTime", 0.2f).Set("_text", lText).Set("_blackImage", lBlack);
			// Each ActiveTrigger value is appended to the caller's list, so a test can check the
			// order of screen-hidden and screen-shown signals.
			lTransition.ActiveTrigger += pTriggers.Add;
			return (lTransition, lBlack, lText);
		}

		[Fact]
		public void SceneTransitionCoversTheScreenShowsItsCaptionThenGoesAway()
		{
			var events = Scene.Add<EventSystem>();
			var triggers = new List<bool>();
			var (transition, black, text) = Transition(triggers);

			// The show activates the transition and turns the EventSystem off, so no input reaches
			// the UI behind the screen.
			var show = transition.Show("Chapter 1");
			Assert.True(transition.gameObject.activeSelf);
			Assert.False(events.enabled);
			Assert.True(Engine.RunUntil(() => transition.HidedScreen, 100));
			// HidedScreen is reached when the black image is fully opaque.
			Assert.Equal(1f, black.color.a);

			Assert.True(Engine.RunUntil(() => show.IsCompleted, 200));
			// When the show completes, the transition is inactive, input is back, and the black
			// image is clear again. The caption text stays in place.
			Assert.Equal((false, true, 0f, "Chapter 1"), (transition.gameObject.activeSelf, events.enabled, black.color.a, text.text));
			// The trigger is raised twice: true when the screen goes black, false when it clears.
			Assert.Equal(new[] { true, false }, triggers);
		}

		[Fact]
		public void CancelledTransitionStaysBlackUntilSomeoneSeesTheScreenHidden()
		{
			var (transition, black, _) = Transition(new List<bool>());
			var show = transition.Show("Chapter 1", true);
			Engine.Step(2);

			// Cancel is called two frames into the show.
			transition.Cancel();
			Engine.Step(20);
			Assert.False(show.IsCompleted);
			// Twenty frames later the show has not completed and the screen stays fully black.
			Assert.Equal(1f, black.color.a);

			// Once HidedScreen has been read as true, the show completes within ten frames and the
			// transition goes inactive.
			Assert.True(transition.HidedScreen);
			Assert.True(Engine.RunUntil(() => show.IsCompleted, 10));
			Assert.False(transition.gameObject.activeSelf);
		}

		[Fact]
		public void EndingCaptionWithoutAnEarlierTransitionWaitsForAKeyBeforeClosing()
		{
			var (transition, _, text) = Transition(new List<bool>());
			var ending = transition.TextFadeOut("The end");
			Assert.True(Engine.RunUntil(() => ending.IsCompleted, 200));
			// Without a show before it, the ending caption finishes faded in (alpha 1) and the
			// transition stays active.
			Assert.Equal((true, 1f), (transition.gameObject.activeSelf, text.alpha));

			// A key press closes it in the next frame.
			DeviceInput.PressAndRelease("<Keyboard>/space");
			Engine.Step();
			Assert.False(transition.gameObject.activeSelf);
		}

		/// <summary>The story scene: the story manager with its dialog window, narrator, character manager, transition
		/// screen and a cast of a player (Henry) and an ally (Margaret), each character as its prefab holds it.</summary>
		internal sealed class StoryStage
		{
			/// <summary>
			/// The story manager under test.
			/// </summary>
			public StoryManager Story;
			public DialogWindow Window;
			/// <summary>
			/// The parent under which the dialog window creates one text object per shown line.
			/// </summary>
			public RectTransform Lines;
			/// <summary>
			/// The panel that holds the choice buttons.
			/// </summary>
			public GameObject Choices;
			public OWHPlayerCharacter Player;
			public OWHAICharacter Ally;
			public CharacterManager Cast;

			/// <summary>
			/// The text of every line object under Lines, in hierarchy order.
			/// </summary>
			public string[] Shown => System.Array.ConvertAll(Lines.GetComponentsInChildren<TextMeshProUGUI>(), t => t.text);
		}

		/// <summary>
		/// Every attribute is 40 and every skill untrained, so skill checks do not depend on the
		/// character.
		/// </summary>
		internal static CharacterProfileData ProfileData() => ScriptableObject.CreateInstance<CharacterProfileData>()
			.Set("_strength", new AttributeData(Attribute.AttributeType.Strength, 40)).Set("_endurance", new AttributeData(Attribute.AttributeType.Endurance, 40))
			.Set("_dexterity", new AttributeData(Attribute.AttributeType.Dexterity, 40)).Set("_agility", new AttributeData(Attribute.AttributeType.Agility, 40))
			.Set("_mind", new AttributeData(Attribute.AttributeType.Mind, 40)).Set("_melee", new SkillData(Skill.SkillType.Melee, SELVILIN.RPG.SkillExpertise.Expertise.Untrained))
			.Set("_shooting", new SkillData(Skill.SkillType.Shooting, SELVILIN.RPG.SkillExpertise.Expertise.Untrained)).Set("_stealth", new SkillData(Skill.SkillType.Stealth, SELVILIN.RPG.SkillExpertise.Expertise.Untrained));

		internal static T Character<T, C>(StoryCharacter.CharacterEnum pCharacter, string pName, bool pMale) where T : OWHCharacter where C : BaseCharacterController
		{
			// A 2 x 2 bag.
			var lBag = ScriptableObject.CreateInstance<BagData>().Set("_xSlotCapacity", (byte)2).Set("_ySlotCapacity", (byte)2);
			var lController = Part006CharacterTests.Character<C>(Vector3.zero, pName);
			using (Engine.Loading())
			{
				// The character component is added to a controller from the character tests and
				// linked to that controller's animator. It gets its story enum, sex, an NPC brain
				// with the given name and no traits, an inventory with its own item parent, the
				// bag and the profile.
				var lCharacter = lController.gameObject.AddComponent<T>().Set("_controller", lController).Set("_animator", lController.GetComponent<Animator>()).Set("_charEnum", pCharacter).Set("_male", pMale).Set("_entity", ScriptableObject.CreateInstance<NPCBrain>().Set("_name", pName).Set("_personalityTraits", new List<PersonalityTrait>()))
					.Set("_inventory", new OWHInventory().Set("_itemsParent", new GameObject("Carried"))).Set("_bagData", lBag)
					.Set("_profileData", ProfileData());
				if (lCharacter is OWHPlayerCharacter)
				{
					// Only the player gets a post-processing Volume, with a fresh profile, in its
					// _volumeProfile field.
					var lVolume = Scene.Add<UnityEngine.Rendering.Volume>();
					lVolume.sharedProfile = ScriptableObject.CreateInstance<UnityEngine.Rendering.VolumeProfile>();
					lCharacter.Set("_volumeProfile", lVolume);
				}
				return lCharacter;
			}
		}

		/// <summary>The story manager of a cast, with its time, dialog window (its lines and choices), narrator and transition screen.</summary>
		internal static StoryManager Story(CharacterManager lCharacters, out DialogWindow pWindow, out RectTransform pLines, out GameObject pChoices, TextAsset pAsset = null)
		{
			using (Engine.Loading())
				Scene.Add<TimeManager>().Set("GameTime", (SerializableDate)new System.DateTime(1920, 6, 1, 8, 0, 0));

			// These objects serve as the window's prefabs: a line text, and a choice button with
			// its text parented under it and an icon.
			var lLine = Scene.Add<TextMeshProUGUI>("Line");
			var lChoiceText = Scene.Add<TextMeshProUGUI>("ChoiceText");
			var lChoice = Scene.Add<ChoiceBtn>("Choice").Set("_text", lChoiceText).Set("_iconImg", Scene.Add<Image>("Icon"));
			lChoiceText.transform.SetParent(lChoice.transform);
			pLines = (RectTransform)new GameObject("Lines", typeof(RectTransform)).transform;
			// A fixed size for the lines panel.
			pLines.sizeDelta = new Vector2(400, 40);
			pChoices = new GameObject("Choices", typeof(RectTransform));
			var lPreview = Scene.Add<SELVILIN.RPG.RPGTestPreview>().Set("_secondCardTransform", new GameObject("Card", typeof(RectTransform)).transform)
				.Set("_bonusModifierParent", new GameObject("Bonus", typeof(RectTransform)).transform).Set("_malusModifierParent", new GameObject("Malus", typeof(RectTransform)).transform);
			var lCamera = Scene.Add<CameraController>();
			// The camera controller is handed to the window but disabled, so it does not run
			// during the test.
			lCamera.enabled = false;
			using (Engine.Loading())
				pWindow = Scene.Add<DialogWindow>().Set("_cameraController", lCamera).Set("_textPrefab", lLine.gameObject).Set("_choicePrefab", lChoice.gameObject)
					.Set("_textParentGroup", pLines).Set("_choicesPanel", pChoices).Set("_continueGrp", Scene.Add<Button>("Continue")).Set("_dialogGrp", Scene.Add<Button>("Dialog"))
					.Set("_scrollbar", Scene.Add<Scrollbar>()).Set("_timedChoiceImage", Scene.Add<Image>("Timer")).Set("_timedChoiceBackground", new GameObject("TimerBack"))
					.Set("_testPreview", lPreview).Set("_talkFontStyles", new BaseDialogWindow.TalkFontStyle[0]).Set("_currentFace", Scene.Add<Image>("Face"));
			// The window stays hidden until the story shows it.
			pWindow.gameObject.SetActive(false);
			var (lTransition, _, _) = Transition(new List<bool>());
			// Without an asset, the story gets an empty text asset named MAIN.
			var lAsset = pAsset ?? new TextAsset("") { name = "MAIN" };
			using (Engine.Loading())
				return Scene.Add<StoryManager>().Set("_storyAsset", lAsset).Set("_dialogWindow", pWindow).Set("_nPCFiles", new NPCStoryFile[0])
					.Set("_playerFiles", new string[0]).Set("_narrator", Scene.Add<Narrator>()).Set("_characterManager", lCharacters).Set("_sceneTransition", lTransition)
					.Set("_tvDistinctions", new CharactersRelationByLocale[0]);
		}

		/// <summary>Henry and Margaret with their story; pAsset is the story's compiled asset (empty by default).</summary>
		internal static StoryStage Stage(TextAsset pAsset = null)
		{
			var lStage = new StoryStage();
			Scene.Localization();
			// Audio with no dialog keys.
			Part001AudioTests.Audio().Set("_dialogKeys", new string[0]);
			Scene.Add<EventSystem>();
			lStage.Player = Character<OWHPlayerCharacter, PlayerCharacterController>(StoryCharacter.CharacterEnum.Henry, "Henry", true);
			lStage.Ally = Character<OWHAICharacter, AICharacterController>(StoryCharacter.CharacterEnum.Margaret, "Margaret", false);
			lStage.Cast = Scene.Add<CharacterManager>().Set("_player", lStage.Player).Set("_npcCharacters", new[] { lStage.Ally });
			lStage.Story = Story(lStage.Cast, out lStage.Window, out lStage.Lines, out lStage.Choices, pAsset);
			// The story manager must report IsReady within 20 frames before InitStory is called.
			Assert.True(Engine.RunUntil(() => lStage.Story.IsReady, 20));
			var lInit = lStage.Story.InitStory(lStage.Player, new OWHAICharacter[] { lStage.Ally }, StoryChapter.CHAPITRE1, StoryScene.Intro);
			// InitStory binds Henry as player and Margaret as ally for chapter 1, intro scene. It
			// is waited with StepUntil, whose limit is 30 s of wall time rather than a frame
			// count.
			Assert.True(StepUntil(() => lInit.IsCompleted));
			return lStage;
		}

		[Fact]
		public void StoryForACastPlaysAKnotLineByLineAndTakesTheChosenReply()
		{
			var stage = Stage();

			var read = stage.Story.ReadDiverts("Prologue");
			// Exactly one line object shows, and it ends with the knot's first line; the window
			// was opened to show it.
			Assert.True(Engine.RunUntil(() => stage.Shown.Length == 1 && stage.Window.CurrentText.EndsWith("Hello."), 200));
			Assert.True(stage.Window.gameObject.activeSelf);
			stage.Window.ContinueStory();
			// Continuing types the next lines until the knot offers a choice.
			Assert.True(Engine.RunUntil(() => stage.Window.HasChoice, 500));
			Assert.Contains("Margaret looks at him.", stage.Window.CurrentText);

			stage.Window.SetChoice(0);
			// Choosing reply 0 leads to its answer and sets the ink variable Trust to 1. No error
			// or exception may have been logged along the way.
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("I trust you."), 300));
			Assert.Equal(1, stage.Story.GetVar<int>("Trust"));
			Assert.DoesNotContain(Logs, l => l.type == LogType.Exception || l.type == LogType.Error);
		}
		[Fact]
		public void InkSetsTheSpeakerWhoseTaggedLineTypesOutUntilAKeySkipsIt()
		{
			var stage = Stage();
			stage.Story.ReadDiverts("Prologue");
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Hello."), 200));
			stage.Window.ContinueStory();
			// The second line object appears; three more frames let it start typing.
			Assert.True(Engine.RunUntil(() => stage.Shown.Length == 2, 20));
			Engine.Step(3);

			var line = stage.Lines.GetComponentsInChildren<TextMeshProUGUI>()[1];
			// A tagged line is prefixed with the speaker's name, bold and white, on its own line.
			// Its visible characters start between 1 and 40 while it types.
			Assert.StartsWith("<b><color=#FFFFFF>MARGARET</color></b>\n", line.text);
			Assert.InRange(line.maxVisibleCharacters, 1, 40);
			// The ink tag makes Margaret the current speaker, talking to the player.
			Assert.Equal((Speaker.SpeakerType.Character, StoryCharacter.CharacterEnum.Margaret, DialogMessageType.Talk, DialogMessageReceiverType.Player),
				(stage.Story.CurrentSpeaker.Type, stage.Story.CurrentSpeaker.Value, stage.Story.CurrentSpeaker.Message.Type, stage.Story.CurrentSpeaker.Message.ReceiverType));
			// A key press skips the typing, and the choice appears within three frames.
			DeviceInput.PressAndRelease("<Keyboard>/space");
			Assert.True(Engine.RunUntil(() => stage.Window.HasChoice, 3));

			// Clearing twice pools each line object once.
			stage.Window.Clear();
			stage.Window.Clear();
			var pool = (System.Collections.Generic.Queue<GameObject>)typeof(BaseDialogWindow).GetField("_textPrefabPool", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(stage.Window);
			// Two lines were shown, so clearing twice puts each into the window's private pool
			// once.
			Assert.Equal(2, pool.Count);
		}

		[Fact]
		public void QueuedSoundPlaysJustBeforeItsLineShows()
		{
			var stage = Stage();
			stage.Story.ReadDiverts("Prologue");
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Hello."), 200));
			// The sound is not played while the first line shows.
			Assert.Null(FMOD.StandIn.Device.Last("event:/SFX/ChestOpen"));

			stage.Window.ContinueStory();
			Assert.True(Engine.RunUntil(() => stage.Shown.Length == 2, 20));
			// It has been played by the time the second line shows.
			Assert.NotNull(FMOD.StandIn.Device.Last("event:/SFX/ChestOpen"));
		}

		[Fact]
		public void TimedChoiceTakesAShownReplyWhenTheTimeRunsOutAndTheStoryStops()
		{
			var stage = Stage();
			stage.Story.ReadDiverts("Rush");
			Assert.True(Engine.RunUntil(() => stage.Window.HasChoice, 300));
			// The player is in dialog while the timed choice is open.
			Assert.True(stage.Player.InDialog);

			// With no input, the timer runs out: a reply is taken, the window closes, the player
			// leaves dialog, and Rush counts one visit.
			Assert.True(Engine.RunUntil(() => !stage.Window.gameObject.activeSelf, 200));
			Assert.False(stage.Player.InDialog);
			Assert.Equal(1, stage.Story.VisitCount("Rush"));
		}

		[Fact]
		public void LinesAndRepliesAreReadFromTheStoryTable()
		{
			var stage = Stage();
			stage.Story.ReadDiverts("Prologue");
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Hello."), 200));
			stage.Window.ContinueStory();
			Assert.True(Engine.RunUntil(() => stage.Window.HasChoice, 500));
			Engine.Step(100);

			// Replies are numbered by position before the text the story table gives them.
			Assert.Equal(new[] { "1. Trust her", "2. Leave" }, System.Array.ConvertAll(stage.Choices.GetComponentsInChildren<ChoiceBtn>(), c => c.TextMesh.text));
		}

		[Fact]
		public void InkChangesTheActorRunsASkillCheckGivesXpAndFinishesTheStory()
		{
			var stage = Stage();
			int finished = 0;
			var onFinish = new UnityEngine.Events.UnityEvent();
			onFinish.AddListener(() => finished++);
			// The finish event is replaced through its private field, so the count shows how many
			// times the story finished.
			stage.Story.Set("_onStoryFinish", onFinish);

			stage.Story.ReadDiverts("Meeting");
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Margaret waits."), 300));
			// The skill-check result is shown in blue when LastSimpleTestResult is true and in red
			// otherwise.
			Assert.Contains(stage.Story.GetVar<bool>("LastSimpleTestResult") ? "<color=#0000FF>" : "<color=#FF0000>", stage.Window.CurrentText);
			// The ally receives 10 XP during the knot.
			Assert.Equal(10, stage.Ally.Profile.Xp);

			stage.Window.ContinueStory();
			// Continuing past the last line closes the window and raises the finish event exactly
			// once.
			Assert.True(Engine.RunUntil(() => !stage.Window.gameObject.activeSelf, 100));
			Assert.Equal(1, finished);
		}

		[Fact]
		public void SideFlowReadsABubbleWithoutMovingTheDialog()
		{
			var stage = Stage();
			stage.Story.ReadDiverts("Prologue");
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Hello."), 200));

			// GetTexts reads the Bubble flow's lines directly. The dialog is not moved: continuing
			// afterwards still reaches the Prologue choice.
			Assert.Equal(new[] { "I trust you.", "Hello." }, stage.Story.GetTexts("Bubble"));
			stage.Window.ContinueStory();
			Assert.True(Engine.RunUntil(() => stage.Window.HasChoice, 500));
			Assert.Contains("Margaret looks at him.", stage.Window.CurrentText);
		}

		[Fact]
		public void StoryStateIsReadAndChangedFromCode()
		{
			var stage = Stage();
			var seen = new List<object>();
			// The observer records each new value of Trust.
			stage.Story.ObserveVariable<int>("Trust", (n, v) => seen.Add(v));

			stage.Story.SetVar("Trust", 4);
			// Trust reads back as set, and the ink function twice returns 4 x 2 = 8; the chapter
			// and scene are those passed to InitStory.
			Assert.Equal((4, 8, StoryChapter.CHAPITRE1, StoryScene.Intro), (stage.Story.GetVar<int>("Trust"), stage.Story.EvaluateInkFunction<int>("twice", new object[] { 4 }),
				stage.Story.CurrentChapter, stage.Story.CurrentScene));
			stage.Story.CurrentScene = StoryScene.Sc1;
			// The PC and Ally ink variables resolve to the characters bound by InitStory.
			Assert.Equal((StoryScene.Sc1, "Henry", "Margaret"), (stage.Story.CurrentScene, stage.Story.GetCharacterVar<OWHCharacter>("PC").Name, stage.Story.GetCharacterVar<OWHCharacter>("Ally").Name));

			stage.Story.ReadDiverts("Prologue");
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Hello."), 200));
			stage.Window.ContinueStory();
			Assert.True(Engine.RunUntil(() => stage.Window.HasChoice, 500));
			stage.Window.SetChoice(0);
			// Choosing reply 0 adds 1 to Trust, so the observer sees 4 + 1 = 5.
			Assert.True(Engine.RunUntil(() => seen.Contains(5), 300));
		}
		[Fact]
		public void InteractiveTriggerFadesItsOutlineInAndOut()
		{
			var outline = Scene.Add<SELVILIN.Story.Outline>();
			var trigger = Scene.Add<InteractiveStoryTextTrigger>().Set("_outline", outline);

			trigger.StartOutline();
			Engine.Step(10);
			// Ten frames in, the outline is partway faded in; it reaches full visibility within 30
			// frames.
			Assert.InRange(outline.Visibility, 0.3f, 0.5f);
			Assert.True(Engine.RunUntil(() => outline.Visibility == 1f, 30));

			trigger.StopOutline();
			// StopOutline fades it back to 0 within 11 frames.
			Assert.True(Engine.RunUntil(() => outline.Visibility == 0f, 11));
		}

		[Fact]
		public void InkSourceAnalysisFindsVariablesExternalsFunctionsListsAndKnots()
		{
			string path = System.IO.Path.GetTempFileName();
			// The source declares an external, a list, five variables of four kinds, two knots
			// (one written with ===, one with ==), and a function.
			System.IO.File.WriteAllText(path, "EXTERNAL PlaySFX(sound)\nLIST Mood = (Calm, Angry)\nVAR Trust = 3\nVAR Ratio = 0.5\nVAR Named = \"Rose\"\nVAR Met = true\nVAR Debt = -3\n"
				+ "=== Prologue ===\nHello\n-> END\n== Epilogue ==\nBye\n-> END\n=== function twice(x) ===\n~ return x * 2\n");

			InkUtility.ExtractAllData(path, (g, t) => null, out var properties, out var externals, out var functions, out var lists);
			// Variables come back in declaration order, without the LIST and EXTERNAL lines. Their
			// types follow their literals: 3 and -3 int, 0.5 float, the quoted text string, true
			// bool.
			Assert.Equal(new[] { "Trust", "Ratio", "Named", "Met", "Debt" }, System.Array.ConvertAll(properties, p => p.PrintedValue));
			Assert.Equal(new[] { SELVILIN.Graph.IValuable.ValuableType.Int, SELVILIN.Graph.IValuable.ValuableType.Float, SELVILIN.Graph.IValuable.ValuableType.String, SELVILIN.Graph.IValuable.ValuableType.Bool, SELVILIN.Graph.IValuable.ValuableType.Int },
				System.Array.ConvertAll(properties, p => p.ValueType));
			Assert.Equal(new[] { "PlaySFX" }, externals);
			Assert.Equal(("twice", 1), (functions[0].FunctionName, functions[0].Parameters.Count));
			// A list entry holds its name followed by its items.
			Assert.Equal(new[] { "Mood", "Calm", "Angry" }, lists[0]);
			// With pKnotsOnly, both knot spellings are found and the function is left out.
			Assert.Equal(new[] { "Prologue", "Epilogue" }, InkUtility.ExtractDestination(path, pKnotsOnly: true).Keys.Select(k => k[0]));
		}

		[Fact]
		public void DialogFontScaleAppliesToShownLines()
		{
			var stage = Stage();
			stage.Story.ReadDiverts("Prologue");
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Hello."), 200));

			stage.Window.SetFontScale(2f);
			// A scale of 2 gives the shown line a font size of 50.
			Assert.Equal(50f, stage.Lines.GetComponentInChildren<TextMeshProUGUI>().fontSize);
		}

		[Fact]
		public void AutoContinueShowsEveryLineInTurnWithoutInput()
		{
			var stage = Stage();
			// AutoContinue is set through its compiler-generated backing field.
			stage.Story.Set("<AutoContinue>k__BackingField", true);
			var read = stage.Story.ReadDiverts("Bubble");

			Assert.True(Engine.RunUntil(() => read.IsCompleted, 300));
			// Inactive line objects are included as well. Each text is cut after its last newline,
			// which removes the speaker header, so only the spoken words are compared.
			Assert.Equal(new[] { "I trust you.", "Hello." }, System.Array.ConvertAll(stage.Lines.GetComponentsInChildren<TextMeshProUGUI>(true), t => t.text.Substring(t.text.LastIndexOf((char)10) + 1)));
		}

		[Fact]
		public void TVDistinctionHoldsForTheListedSpeakerAndReceiverInTheSelectedLanguage()
		{
			var stage = Stage();
			// A default struct is boxed so that Set can write its backing fields into the box;
			// casting back gives the changed value.
			var relation = (CharactersRelation)((object)default(CharactersRelation)).Set("<Character1>k__BackingField", StoryCharacter.CharacterEnum.Henry)
				.Set("<Character2>k__BackingField", StoryCharacter.CharacterEnum.Margaret);
			var english = (CharactersRelationByLocale)((object)default(CharactersRelationByLocale)).Set("<CharacterRelations>k__BackingField", new[] { relation })
				.Set("<Locale>k__BackingField", UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale);
			stage.Story.Set("_tvDistinctions", new[] { english });

			// The relation only holds in the listed direction, Henry speaking to Margaret. An
			// unknown receiver gives false.
			Assert.Equal((true, false, false), (stage.Story.GetTVDistinction("Henry", "Margaret"), stage.Story.GetTVDistinction("Margaret", "Henry"), stage.Story.GetTVDistinction("Henry", "Nobody")));
			// With the relation present, the greeting uses its distinction form; once the list is
			// emptied, the same key gives the other form.
			Assert.Equal("Good day, Margaret.", SELVILIN.Localization.LocalizationManager.Instance.GetLocalizedString("MAIN", "Intro_Greeting"));
			stage.Story.Set("_tvDistinctions", new CharactersRelationByLocale[0]);
			Assert.Equal("Hi, Margaret.", SELVILIN.Localization.LocalizationManager.Instance.GetLocalizedString("MAIN", "Intro_Greeting"));
		}

		[Fact]
		public void DestroyedStoryManagerNoLongerFollowsTheInkActor()
		{
			var stage = Stage();
			var actor = (UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable)SELVILIN.Localization.LocalizationManager
				.GetCharacterNestedVar(SELVILIN.Localization.LocalizationManager.ACTOR_NESTED_GROUP_NAME).Value[SELVILIN.Localization.LocalizationManager.NAME_VAR_NAME];
			// The story manager's private ink story, kept so it can be changed after its manager
			// is destroyed.
			var ink = (Ink.Runtime.Story)typeof(StoryManager).GetField("_inkStory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(stage.Story);

			Object.Destroy(stage.Story.gameObject);
			Engine.Step();
			// After the destroy and one frame, the instance is cleared. Setting Actor in ink then
			// no longer changes the localized actor name.
			ink.variablesState["Actor"] = stage.Story.CastToInkList(StoryCharacter.CharacterEnum.Margaret);
			Assert.Null(StoryManager.Instance);
			Assert.NotEqual("Margaret", actor.Value);
		}
		static InvestigationSpaceLocation Room(string pName)
		{
			// Each room gets its own player and NPC anchor objects, an empty list of events and
			// items, and one light object, all named after the room.
			var lRoom = Scene.Add<InvestigationSpaceLocation>(pName).Set("_playerLocation", new GameObject(pName + "Player").transform)
				.Set("_npcLocation", new[] { new GameObject(pName + "Npc").transform }).Set("_events", new List<string>())
				.Set("_lightsGoToEnable", new[] { new GameObject(pName + "Light") }).Set("<Items>k__BackingField", new List<BaseItem>());
			return lRoom;
		}

		/// <summary>
		/// Reads the room's first light object from the base class's private field.
		/// </summary>
		static GameObject Light(InvestigationSpaceLocation pRoom) => ((GameObject[])typeof(SpaceLocation3D).GetField("_lightsGoToEnable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pRoom))[0];

		[Fact]
		public void GroupTravelsRoomByRoomAlongTheCheapestPathAndATravelToTheCurrentRoomEndsAtOnce()
		{
			var player = Character<OWHPlayerCharacter, PlayerCharacterController>(StoryCharacter.CharacterEnum.Henry, "Henry", true);
			var ally = Character<OWHAICharacter, AICharacterController>(StoryCharacter.CharacterEnum.Margaret, "Margaret", false);
			var (hall, corridor, library) = (Room("Hall"), Room("Corridor"), Room("Library"));
			// Hall and Library are each reachable only through Corridor.
			hall.Set("<AccessibleLocation>k__BackingField", new[] { corridor });
			corridor.Set("<AccessibleLocation>k__BackingField", new[] { hall, library });
			library.Set("<AccessibleLocation>k__BackingField", new[] { corridor });
			var level = Scene.Add<InvestigationLevel>().Set("_ScenarioLocation", new[] { hall, corridor, library });

			level.Moove("Hall", player, ally);
			// Moove puts the player and the ally under the hall's anchors and marks the hall
			// visited.
			Assert.Equal((hall, "HallPlayer", "HallNpc", true), (level.CurrentLocation, player.transform.parent.name, ally.transform.parent.name, hall.Visited));

			// To go from Hall to Library, the group passes through Corridor. Each TravelNextPoint
			// call returns the next room on the path, and the travel is not complete until the
			// last step.
			var travel = level.GoTo(library, player, ally);
			Assert.Equal(corridor, level.TravelNextPoint());
			Assert.False(travel.IsCompleted);
			Assert.Equal(library, level.TravelNextPoint());
			Assert.True(Engine.RunUntil(() => travel.IsCompleted, 5));
			// On arrival, the group sits under the library's anchors; the hall light is off and
			// the library light is on.
			Assert.Equal((library, "LibraryPlayer", false, true), (level.CurrentLocation, player.transform.parent.name, Light(hall).activeSelf, Light(library).activeSelf));

			// Going to the room the group is already in completes within three frames and keeps
			// the location.
			Assert.True(Engine.RunUntil(() => level.GoTo(library, player).IsCompleted, 3));
			Assert.Equal(library, level.CurrentLocation);

			// A travel stopped before its first step leaves the group where it was.
			travel = level.GoTo(hall, player, ally);
			level.StopTravel();
			Assert.True(Engine.RunUntil(() => travel.IsCompleted, 5));
			// The stopped travel ends without a fault, and the group stays in the library with its
			// light still on.
			Assert.Equal((library, false, true), (level.CurrentLocation, travel.IsFaulted, Light(library).activeSelf));

			// The map lists every room with someone in it, one character included.
			level.Moove("Hall", ally);
			// Only the ally is in the hall and only the player in the library, yet both rooms are
			// listed.
			Assert.Equal(new[] { hall, library }, level.GetCharactersLocation().Select(l => l.Location));
		}
		[Fact]
		public void InkGivesThePlayerAClueAndThenFindsItInHisHands()
		{
			var stage = Stage();
			var clue = ScriptableObject.CreateInstance<SELVILIN.Clues.Clue>();
			clue.ID = 12;
			stage.Player.Set("_notificationDisplayer", Part001UiTests.Notifications(out _));
			// The story resolves its clue reference by GUID to this clue object, with ID 12.
			stage.Story.Set("_guidObjectReferences", ScriptableObject.CreateInstance<StoryGuidObjectReferences>()
				.Set("_clueReference", new[] { new GuidObject<SELVILIN.Clues.Clue>("0123456789abcdef0123456789abcdef", clue) }));

			stage.Story.ReadDiverts("Evidence");
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Hello."), 200));
			// The clue is in the player's hands by the time the Evidence knot's first line shows.
			Assert.True(stage.Player.HaveClue(clue));
			stage.Window.ContinueStory();
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("I trust you."), 200));
		}
		[Fact]
		public void OwhDialogWindowMovesOldLinesIntoItsHistoryLockedWhileTyping()
		{
			var stage = Stage();
			OWHDialogWindow window;
			var content = new GameObject("History", typeof(RectTransform)).transform;
			var history = Scene.Add<DialogHistory>().Set("_content", content).Set("_button", Scene.Add<Button>("HistoryBtn")).Set("_scrollBar", Scene.Add<Scrollbar>());
			using (Engine.Loading())
			{
				window = Scene.Add<OWHDialogWindow>().Set("_history", history).Set("_spiritFace", new GameObject("Spirit"));
				// Every serialized private field of the base dialog window is copied from the
				// stage's window, so the OWH window uses the same prefabs, panels and preview.
				foreach (var field in typeof(BaseDialogWindow).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
					if (field.IsDefined(typeof(SerializeField), false)) field.SetValue(window, field.GetValue(stage.Window));
			}
			window.gameObject.SetActive(false);
			stage.Story.Set("_dialogWindow", window);

			stage.Story.ReadDiverts("Prologue");
			Assert.True(Engine.RunUntil(() => window.CurrentText.EndsWith("Hello."), 200));
			// The history cannot be used while the line is typing. It becomes usable once the
			// typing ends.
			Assert.False(history.Interractable);
			Assert.True(Engine.RunUntil(() => history.Interractable, 100));
			window.ContinueStory();
			// Continuing moves the previous line into the history's content.
			Assert.True(Engine.RunUntil(() => content.childCount == 1, 20));
			Assert.EndsWith("Hello.", content.GetComponentInChildren<TextMeshProUGUI>(true).text);

			Assert.True(Engine.RunUntil(() => window.HasChoice, 300));
			history.Show();
			// With the history open, ContinueStory closes the history instead of moving the story,
			// so the choice is still shown.
			window.ContinueStory();
			Assert.False(history.gameObject.activeSelf);
			Assert.True(window.HasChoice);
		}
		[Fact]
		public void StoryThatFailsToCompileFallsBackToItsCompiledAssetWithTheCastStillBound()
		{
			string folder = System.IO.Directory.CreateTempSubdirectory().FullName;
			// A story source that does not compile, placed in a temporary data folder.
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "Story"));
			System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Story", "MAIN.ink"), "-> nowhere\n");
			string shipped = UnityEngine.AddressableAssets.Addressables.DataFolder;
			// The data folder is switched for this test only; the finally block below puts back
			// the previous value.
			UnityEngine.AddressableAssets.Addressables.DataFolder = folder;
			try
			{
				// Stage gets a compiled asset to fall back on. With it, the cast is still bound to
				// PC and Ally, and Prologue plays in the dialog.
				var stage = Stage(new TextAsset("{\"inkVersion\":21,\"root\":[[\"done\",[\"done\",{\"#n\":\"g-0\"}],null],\"done\",{\"Prologue\":[\"^Intro_02\",\"\\n\",\"end\",null],\"global decl\":[\"ev\",{\"list\":{},\"origins\":[\"CharacterEnum\"]},{\"VAR=\":\"CharacterEnum\"},{\"list\":{},\"origins\":[\"StoryChapter\"]},{\"VAR=\":\"StoryChapter\"},{\"list\":{},\"origins\":[\"StoryScene\"]},{\"VAR=\":\"StoryScene\"},{\"list\":{}},{\"VAR=\":\"PC\"},{\"list\":{}},{\"VAR=\":\"Ally\"},{\"list\":{}},{\"VAR=\":\"NPC\"},{\"list\":{}},{\"VAR=\":\"Actor\"},{\"list\":{}},{\"VAR=\":\"Chapter\"},{\"list\":{}},{\"VAR=\":\"Scene\"},\"/ev\",\"end\",null]}],\"listDefs\":{\"CharacterEnum\":{\"Margaret\":1,\"Henry\":2},\"StoryChapter\":{\"CHAPITRE1\":1},\"StoryScene\":{\"Intro\":1}}}") { name = "MAIN" });
				Assert.Equal(("Henry", "Margaret"), (stage.Story.GetCharacterVar<OWHCharacter>("PC").Name, stage.Story.GetCharacterVar<OWHCharacter>("Ally").Name));
				stage.Story.ReadDiverts("Prologue");
				Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Hello."), 200));
				Assert.True(stage.Player.InDialog);
			}
			finally
			{
				UnityEngine.AddressableAssets.Addressables.DataFolder = shipped;
			}
		}
	}
}
