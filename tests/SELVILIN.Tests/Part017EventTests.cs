/*
 * Tests for the story layer: loading and compiling Ink sources, Ink speaker and function helpers,
 * dialogue graph data, the scene event manager, chapter and scene progression, story triggers and
 * the dialogue panel. The story-driven tests share the stage built by Part017StoryTests.Stage,
 * with its story manager, dialog window, cast and characters. They start a knot, then advance
 * frames with Engine.RunUntil until the window text ends as expected. Set calls and the Group and
 * Filled helpers build data that scene or asset files would normally hold.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FMOD.StandIn;
using Ink;
using SELVILIN.Extensions;
using SELVILIN.Graph;
using SELVILIN.OWH;
using SELVILIN.Story;
using static SELVILIN.Story.StoryCharacter;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part017EventTests : EngineTest
	{
		[Fact]
		public void InkSourcesFromAddressablesCompileWithTheirIncludes()
		{
			// The data folder is saved and restored in finally, so a failing assertion cannot
			// leave other tests reading from the temporary directory.
			string data = Addressables.DataFolder;
			Addressables.DataFolder = Directory.CreateTempSubdirectory().FullName;
			try
			{
				string story = Directory.CreateDirectory(Path.Combine(Addressables.DataFolder, "Story")).FullName;
				// MAIN includes Ch1\Intro.ink, but Intro.ink sits directly in Story; the test
				// still expects its text, so this handler finds the include without following the
				// Ch1 folder.
				File.WriteAllText(Path.Combine(story, "MAIN.ink"), "INCLUDE Ch1\\Intro.ink\n-> Intro\n");
				File.WriteAllText(Path.Combine(story, "Intro.ink"), "=== Intro ===\nIntro_01\n-> END\n");
				var handler = new TextAssetFileHandler();
				// Load is awaited to completion before any contents are read.
				Await(handler.Load().ContinueWith(_ => 0));

				// The main file is asked for by name without extension, and the same handler is
				// given to the compiler to resolve INCLUDE.
				var compiled = new Compiler(handler.LoadInkFileContents("MAIN"), new Compiler.Options { fileHandler = handler }).Compile();
				Assert.Equal("Intro_01", compiled.Continue().Trim());
			}
			finally { Addressables.DataFolder = data; }
		}

		[Fact]
		public void InkSourcesFromDiskResolveIncludesUnderTheirFolder()
		{
			// Here the include path is taken relative to the root folder, so Intro.ink has to be
			// inside Ch1.
			string root = Directory.CreateTempSubdirectory().FullName;
			Directory.CreateDirectory(Path.Combine(root, "Ch1"));
			File.WriteAllText(Path.Combine(root, "Ch1", "Intro.ink"), "=== Intro ===\nHello\n-> END\n");
			var handler = new UnityInkFileHandler(root);

			var story = new Compiler("INCLUDE Ch1\\Intro.ink\n-> Intro\n", new Compiler.Options { fileHandler = handler }).Compile();
			Assert.Equal("Hello", story.Continue().Trim());
		}

		[Fact]
		public void InkFunctionDocIsAFunctionElementValidatedByItsSchema()
		{
			// The summary passed in becomes the inner text of a function element that carries the
			// name attribute.
			var doc = new InkFunctionXml("GetActorName", "<summary>The name</summary>");
			Assert.Equal(("function", "GetActorName", "The name"), (doc.DocumentElement.Name, doc.DocumentElement.GetAttribute("name"), doc.DocumentElement.InnerText.Trim()));

			// ValidateFunction has no caller yet; it is reached as the class would reach it.
			var validate = typeof(InkFunctionXml).GetMethod("ValidateFunction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			// A valid function has a summary, a param with its summary and value, and a returns
			// block; a function with only a summary is rejected.
			string good = "<function name=\"F\"><summary>s</summary><param name=\"p\"><summary>s</summary><value>int</value></param><returns><summary>s</summary><value>int</value></returns></function>";
			Assert.True((bool)validate.Invoke(doc, new object[] { good }));
			Assert.False((bool)validate.Invoke(doc, new object[] { "<function name=\"F\"><summary>s</summary></function>" }));
		}
	
		[Fact]
		public void ChoiceButtonSelectsOnHoverSubmitsItsIndexOnClickAndGivesSelectionBack()
		{
			// An EventSystem must exist so that EventSystem.current can report where the selection
			// goes.
			new GameObject("EventSystem").AddComponent<EventSystem>();
			using (Engine.Loading())
				Scene.Add<AudioManager>().Set("_overlay", "event:/UI/Overlay");
			var back = new GameObject("Back");
			var icon = Scene.Add<Image>("Icon");
			var choice = Scene.Add<ChoiceBtn>("Choice").Set("_text", Scene.Add<TextMeshProUGUI>("Text")).Set("_iconImg", icon).Set("_buttonEvent", "event:/UI/Choose");
			int submitted = -1, selected = -1, deselected = 0;
			// Index 2 is passed to both the submit and the select callback; back is where the
			// selection goes after the click.
			choice.Init(2, back, i => submitted = i, i => selected = i, e => deselected++);

			UIInput.Click(choice.gameObject);
			// One click submits, selects and deselects once each.
			Assert.Equal((2, 2, 1), (submitted, selected, deselected));
			Assert.Same(back, EventSystem.current.currentSelectedGameObject);
			Assert.Equal((Color.black, true), (choice.TextMesh.color, icon.gameObject.activeSelf));
			// Both the AudioManager overlay event and the button's own event are expected to have
			// played.
			Assert.NotNull(Device.Last("event:/UI/Overlay"));
			Assert.NotNull(Device.Last("event:/UI/Choose"));

			var off = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
			// With the button not interactable, the second sprite goes on the icon, the icon
			// object is hidden and the text turns grey.
			choice.SetIconSprites(null, off);
			choice.Interactable = false;
			Assert.Equal((Color.grey, off, false), (choice.TextMesh.color, icon.sprite, icon.gameObject.activeSelf));
		}
	
		[Fact]
		public void SpeakerNamesTheInkExternalThatTakesStoryManagersArguments()
		{
			IInkFunctionCall narrator = Speaker.CreateNarratorSpeaker(new DialogMessage(DialogMessageReceiverType.Characters, DialogMessageType.Dialog, CharacterEnum.Man));
			IInkFunctionCall woman = Speaker.CreateCharacterSpeaker(CharacterEnum.Woman, new DialogMessage());
			Assert.Equal("Narrator Dialog To Man", narrator.ToString());
			Assert.Equal(("SetSpeakerNarratorAndReceiver", "SetSpeaker"), (narrator.FunctionName, woman.FunctionName));

			// The declarations take the calls in the form StoryManager binds: message type first, then receivers.
			var story = new Compiler($"{narrator.FunctionDeclaration}\n{woman.FunctionDeclaration}\n"
				+ "~ SetSpeakerNarratorAndReceiver(\"Dialog\", \"Man\")\n~ SetSpeaker(\"Woman\", \"Dialog\", \"Player\")\nHi\n-> END\n").Compile();
			var calls = new System.Collections.Generic.List<string>();
			// The delegate types fix the arity: two strings for the narrator call and three for
			// the character call, matching the declarations.
			story.BindExternalFunction("SetSpeakerNarratorAndReceiver", (System.Action<string, string>)((a, b) => calls.Add(a + b)));
			story.BindExternalFunction("SetSpeaker", (System.Action<string, string, string>)((a, b, c) => calls.Add(a + b + c)));
			// One Continue runs both ~ calls before the Hi line, so calls holds both entries in
			// order.
			story.Continue();
			Assert.Equal(new[] { "DialogMan", "WomanDialogPlayer" }, calls);
		}

		/// <summary>
		/// The port's guid is its name followed by Guid.
		/// </summary>
		private static PortData Port(string pName) => new PortData(new PortData.PortInfo(pName, pName + "Guid"), null);

		/// <summary>A knot (or, with a parent, a stitch) holding one dialogue node and otherwise empty.</summary>
		private static StoryGroupData Group(string pTitle, DialogueNodeData pNode, string pParentKnot = null)
		{
			// Title, position and an In output node come first, matching the first three
			// constructor parameters.
			var args = new System.Collections.Generic.List<object> { pTitle, Vector2.zero, new OutputNodeData(pTitle + "In", null, "In", Vector2.zero, Port("out")) };
			// Parameters 4 to 19 of StitchData's first constructor get empty arrays of their
			// element types. The same list also builds a knot, so StoryGroupData's constructor is
			// expected to take the same types up to the node array.
			foreach (var type in typeof(StitchData).GetConstructors()[0].GetParameters().Skip(3).Take(16))
				args.Add(System.Array.CreateInstance(type.ParameterType.GetElementType(), 0));
			args.Add(new[] { pNode });
			// Only a stitch gets the extra parent knot argument, which selects the StitchData
			// constructor.
			if (pParentKnot != null) args.Add(pParentKnot);
			return (StoryGroupData)System.Activator.CreateInstance(pParentKnot == null ? typeof(StoryGroupData) : typeof(StitchData), args.ToArray());
		}

		/// <summary>
		/// Each line node has one input, the given choices and a fallback port named pGuid followed
		/// by Fallback.
		/// </summary>
		private static DialogueNodeData Line(string pGuid, params ChoicePortData[] pChoices) =>
			new DialogueNodeData(pGuid, new[] { "in" }, "Line", Vector2.zero, "Hello", pChoices, Port(pGuid + "Fallback"), 300, new SpeakerGraphSave());

		[Fact]
		public void DialogueGraphListsKnotsThenStitchesAndEveryNodeOnce()
		{
			var choice = new ChoicePortData(new PortData.PortInfo("c", "cGuid"), null, "Yes", true, false, new SpeakerGraphSave(), null, null);
			DialogueNodeData loose = Line("loose", choice), inKnot = Line("inKnot"), inStitch = Line("inStitch");
			var graph = ScriptableObject.CreateInstance<DialogueContainer>();
			graph.DialogueNodeDatas.Add(loose);
			// The stitch is added before its knot, so the order asserted below comes from
			// AllGroups and not from insertion.
			graph.StitchDatas.Add((StitchData)Group("Stitch", inStitch, "Knot"));
			graph.KnotDatas.Add(Group("Knot", inKnot));

			Assert.Equal(new[] { "Knot", "Stitch" }, graph.AllGroups.Select(g => g.Title));
			// Loose nodes come first, then each group's In node followed by its own node, knots
			// before stitches.
			Assert.Equal(new[] { "loose", "KnotIn", "inKnot", "StitchIn", "inStitch" }, graph.AllNodes.Select(n => n.Guid));
			// PortsData lists the choice ports first and the fallback last.
			Assert.Equal(new PortData[] { choice, loose.FallbackPortData }, loose.PortsData);
			Assert.Equal("Knot", graph.StitchDatas[0].ParentKnot);
		}

		[Fact]
		public void LegacyDialogueSpeakerTakesTheNewReceiverAndStartTypes()
		{
			var old = new Speaker(CharacterEnum.Man, Speaker.SpeakerType.Character, null);
			DialogMessage Message(DialogMessageType pType) => new DialogMessage(DialogMessageReceiverType.Characters, pType, CharacterEnum.Woman) { Characters = CharacterEnum.Woman, Guid = "port" };
			// _newSpeaker false makes GetSpeaker build the speaker from the old _speakerObj and
			// _talkToObj fields.
			Speaker Migrated(DialogMessageType pType) => Line("n").Set("_newSpeaker", false).Set("_speakerObj", old).Set("_talkToObj", Message(pType)).GetSpeaker.Speaker;

			Assert.Equal((CharacterEnum.Man, Speaker.SpeakerType.Character), (Migrated(DialogMessageType.Dialog).Value, Migrated(DialogMessageType.Dialog).Type));
			// A plain Dialog message migrates to StartDialog addressed to the Player, not to the
			// stored Woman.
			Assert.Equal(new DialogMessage(DialogMessageReceiverType.Characters, DialogMessageType.StartDialog, CharacterEnum.Player), Migrated(DialogMessageType.Dialog).Message);
			Assert.Equal(new DialogMessage(DialogMessageReceiverType.MuleMessage, DialogMessageType.Mule, CharacterEnum.Player), Migrated(DialogMessageType.Mule).Message);
			// Debate keeps its Woman receiver and becomes StartDebate.
			Assert.Equal(new DialogMessage(DialogMessageReceiverType.Debate, DialogMessageType.StartDebate, CharacterEnum.Woman), Migrated(DialogMessageType.Debate).Message);
			// For a Statement the receiver string is the message's Guid.
			Assert.Equal("port", SpeakerGraphSave.CreateSpeakerFromOldSave(old, Message(DialogMessageType.Statement)).ReceiverString);
		}
	
		[Fact]
		public void InkObjectFormsFindTheirAssetsByTheTrailingGuid()
		{
			const string guid = "0123456789abcdef0123456789abcdef";
			var refs = ScriptableObject.CreateInstance<StoryGuidObjectReferences>();
			var clue = ScriptableObject.CreateInstance<SELVILIN.Clues.Clue>();
			var fear = ScriptableObject.CreateInstance<SELVILIN.AI.BaseEmotionalEventData>();
			refs.SetClues(new[] { new GuidObject<SELVILIN.Clues.Clue>(guid, clue) });
			refs.SetEmotionEventData(new[] { new GuidObject<SELVILIN.AI.BaseEmotionalEventData>(guid, fear) });

			// GetClue takes the full object name and matches on the trailing 32-character guid;
			// GetEmotionalEvent takes the bare guid.
			Assert.Same(clue, refs.GetClue("Obj_Clue_" + guid));
			Assert.Same(fear, refs.GetEmotionalEvent(guid));
			// Turning every 0 into f gives a guid with no entry, which returns null.
			Assert.Null(refs.GetClue("Obj_Clue_" + guid.Replace('0', 'f')));
		}

		public class Events : BaseEventManager
		{
			public string Heard;
			public void Open(string pWho) => Heard = pWho;
			/// <summary>
			/// The text changes only after a frame, so reading waited shows that the caller awaited
			/// the task.
			/// </summary>
			public async Task Wait() { await Awaitable.NextFrameAsync(); Heard += " waited"; }
			/// <summary>
			/// Throws so the test can check that a failing event method gets logged.
			/// </summary>
			public void Fail() => throw new System.InvalidOperationException("jammed");
		}

		[Fact]
		public void NamedSceneEventFiresOnceUntilTurnedBackOn()
		{
			int fired = 0;
			var door = new UnityEngine.Events.UnityEvent();
			door.AddListener(() => fired++);
			// One named event, Door, starts active and counts each call it receives.
			var events = Scene.Add<BaseEventManager>().Set("_events", new[] { new BaseEventManager.NamedEvent { Name = "Door", Active = true, Event = door } });
			var twin = Scene.Add<BaseEventManager>();
			// After a step the second manager is destroyed and the first stays Instance; Unity's
			// == reports a destroyed object as null.
			Engine.Step();
			Assert.True(BaseEventManager.Instance == events && twin == null);

			// With true, firing turns Door inactive, so the next such call returns false until
			// SetUnityEventActive turns it back on. With false the call fires even though the call
			// before it left Door inactive. Unknown names return false, and Door fires 3 times in
			// all.
			Assert.True(events.InvokeUnityEvent("Door", true));
			Assert.False(events.InvokeUnityEvent("Door", true));
			events.SetUnityEventActive("Door", true);
			Assert.True(events.InvokeUnityEvent("Door", true));
			Assert.True(events.InvokeUnityEvent("Door", false));
			Assert.False(events.InvokeUnityEvent("Window", false));
			Assert.Equal(3, fired);
		}

		[Fact]
		public void InkCallsEventMethodsByNameAndWaitsForTheirTasks()
		{
			var stage = Part017StoryTests.Stage();
			var events = Scene.Add<Events>();
			// The story manager is pointed at this Events object so the knot's calls reach Open
			// and Wait.
			stage.Story.Set("_eventManager", events);

			// Events_Call is expected to call Open with Margaret, then Wait, before it writes
			// Hello.
			stage.Story.ReadDiverts("Events_Call");
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Hello."), 300));
			Assert.Equal("Margaret waited", events.Heard);
		}

		[Fact]
		public void EventMethodsThatFailOrDoNotExistAreLoggedAndDone()
		{
			var events = Scene.Add<Events>();
			// Each call returns a task that is already complete, even on error. The three cases
			// are a missing name, a thrown exception, and Open called without its string argument,
			// each logged as an error.
			Assert.True(events.InvokeEventReflexivityAsync("Missing").IsCompleted);
			Assert.True(events.InvokeEventReflexivityAsync("Fail").IsCompleted);
			Assert.True(events.InvokeEventReflexivityAsync("Open").IsCompleted);
			Assert.Contains(Logs, l => l.type == LogType.Error && l.text.Contains("Missing. Is it a valid name"));
			Assert.Contains(Logs, l => l.type == LogType.Error && l.text.Contains("jammed"));
			Assert.Contains(Logs, l => l.type == LogType.Error && l.text.Contains("for the function Open"));
		}

		[Fact]
		public void InspectorWiredHelpersReadAKnotAndContinueIt()
		{
			var stage = Part017StoryTests.Stage();
			var events = Scene.Add<Events>();
			var door = new GameObject("Door");
			door.SetActive(false);

			// Reads Prologue; ContinueDialog then advances until a choice shows.
			events.SetInkDivert("Prologue");
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Hello."), 200));
			events.ContinueDialog();
			Assert.True(Engine.RunUntil(() => stage.Window.HasChoice, 500));
			events.ActivateGo(door);
			Assert.True(door.activeSelf);
		}

		sealed class CastEvents : EventCharacter3DManager<CharacterManager, OWHPlayerCharacter, OWHAICharacter, OWHCharacter>
		{
			/// <summary>
			/// Exposes the protected _player so the test can see which player Init picked.
			/// </summary>
			public OWHPlayerCharacter Player => _player;
		}

		[Fact]
		public void EventManagerTakesThePlayerOfItsCharacterManager()
		{
			var stage = Part017StoryTests.Stage();
			var events = Scene.Add<CastEvents>();
			// Init takes its player from the cast passed in.
			events.Init(stage.Cast);
			Assert.Same(stage.Player, events.Player);
		}

		sealed class Progression : Story3DProgressionManager<CharacterManager, OWHPlayerCharacter, OWHAICharacter, OWHCharacter, SpaceLocation3D>
		{
			public readonly List<string> Hooks = new List<string>();
			/// <summary>
			/// Each hook records its name, so tests can check which hooks ran and in what order.
			/// </summary>
			protected override void Ch1Start() => Hooks.Add("Ch1");
			protected override void Ch1Sc1Start() => Hooks.Add("Sc1");
			protected override void Ch1Sc2Start() => Hooks.Add("Sc2");
			protected override void Ch1Sc3Start() => Hooks.Add("Sc3");
			/// <summary>
			/// Completes at once, so no test waits on a dead end.
			/// </summary>
			public override Task StoryDeadEnd() => Task.CompletedTask;
		}

		/// <summary>A serialized struct whose fields are auto-properties, filled as a scene file would.</summary>
		private static T Filled<T>(params (string field, object value)[] pFields) where T : struct
		{
			// The struct is boxed first so that Set changes the box; setting fields on an unboxed
			// copy would leave the returned value unchanged. Each name targets the hidden backing
			// field of an auto-property.
			object box = default(T);
			foreach (var (field, value) in pFields) box.Set($"<{field}>k__BackingField", value);
			return (T)box;
		}

		/// <summary>The story stage with a progression over it: Margaret starts scene 2 of chapter 1 in the salon, and
		/// talking to a character in that scene reads Talk_{character}.</summary>
		private static (Part017StoryTests.StoryStage stage, Progression progression, Transform seat) Chapter()
		{
			var stage = Part017StoryTests.Stage();
			var seat = new GameObject("Seat").transform;
			// The salon puts the player at a Door transform and its one NPC at seat; the empty
			// events and lights lists keep those fields from being null.
			var salon = Scene.Add<SpaceLocation3D>("Salon").Set("_playerLocation", new GameObject("Door").transform).Set("_npcLocation", new[] { seat })
				.Set("_events", new List<string>()).Set("_lightsGoToEnable", new GameObject[0]);
			var sc2 = new StoryPoint(StoryChapter.CH1, StoryScene.Sc2);
			var clue = ScriptableObject.CreateInstance<SELVILIN.Clues.Clue>();
			clue.ID = 12;
			// CH1 Sc2 gets the divert pattern Talk_{0}, Margaret starts Sc2 in the salon, and her
			// NPC clue list holds the clue with ID 12.
			var progression = Scene.Add<Progression>().Set("_storyManager", stage.Story).Set("_characterManager", stage.Cast)
				.Set("_storyPath", Filled<Progression.StoryPaths>(("Paths", new[] { Filled<Progression.StoryPath>(("StoryPoint", sc2), ("DivertPatern", "Talk_{0}")) })))
				.Set("_characterStartSceneLocations", new[] { Filled<Progression.CharacterStoryPointLocation<SpaceLocation3D>>(("Character", CharacterEnum.Margaret),
					("StoryPointsLocation", new[] { Filled<Progression.StoryPointLocation<SpaceLocation3D>>(("StoryPoint", sc2), ("Location", salon)) })) })
				.Set("_cluesForNPC", new SELVILIN.Clues.NPCCluesReaction().Set("CluesForNPC", new[] { new SELVILIN.Clues.NPCClues().Set("<Character>k__BackingField", CharacterEnum.Margaret)
					.Set("<CluesRelated>k__BackingField", new[] { clue }) }));
			return (stage, progression, seat);
		}

		[Fact]
		public void ChapterStartRunsItsHooksAndPutsNpcsAtTheSceneStart()
		{
			var (stage, progression, seat) = Chapter();

			// Starting Sc1 runs the chapter hook, then the scene hook; no location is set for Sc1,
			// so the ally stays unparented.
			Await(progression.InitStoryPoint(new StoryPoint(StoryChapter.CH1, StoryScene.Sc1)).ContinueWith(_ => 0));
			Assert.Equal(new[] { "Ch1", "Sc1" }, progression.Hooks);
			Assert.Null(stage.Ally.transform.parent);

			// NextScene moves both the progression and the story manager to Sc2 and seats the ally
			// at the salon's NPC point.
			Await(progression.NextScene().ContinueWith(_ => 0));
			Assert.Equal((StoryScene.Sc2, StoryScene.Sc2), (progression.CurrentScene, stage.Story.CurrentScene));
			Assert.Same(seat, stage.Ally.transform.parent);
		}

		[Fact]
		public void StoryPointOfANewChapterStartsTheChapterAndItsScene()
		{
			var (stage, progression, seat) = Chapter();

			// Jumping straight to Sc2 runs the chapter hook and only the Sc2 scene hook.
			Await(progression.ChangeStoryPoint(new StoryPoint(StoryChapter.CH1, StoryScene.Sc2)).ContinueWith(_ => 0));
			Assert.Equal(new[] { "Ch1", "Sc2" }, progression.Hooks);
			Assert.Equal(StoryScene.Sc2, stage.Story.CurrentScene);
			Assert.Same(seat, stage.Ally.transform.parent);
		}

		[Fact]
		public void TalkingToACharacterReadsItsKnotForTheStoryPoint()
		{
			var (stage, progression, _) = Chapter();
			// Before any story point no path matches, so TalkTo logs an error and returns a
			// completed task.
			Assert.True(progression.TalkTo(CharacterEnum.Margaret).IsCompleted);
			Assert.Contains(Logs, l => l.type == LogType.Error && l.text.Contains("Can't find story path for character Margaret"));

			Await(progression.InitStoryPoint(new StoryPoint(StoryChapter.CH1, StoryScene.Sc2)).ContinueWith(_ => 0));
			// At Sc2 the pattern Talk_{0} is filled with Margaret, so the Talk_Margaret knot is
			// read.
			progression.TalkTo(CharacterEnum.Margaret);
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("I trust you."), 200));
			// Ink's SetSpeaker reached the window (Margaret's tag) and the character manager (she talks to the player).
			Assert.Contains("MARGARET", stage.Window.CurrentText);
			Assert.Contains(Logs, l => l.text.Contains("ChangeSpeakerCharacter Speaker: Margaret Receiver Type:Player Message Type:Talk"));
		}

		[Fact]
		public void WorldStoryTriggerReadsItsKnotAndClickedTriggersOnlyRunTheirListeners()
		{
			var stage = Part017StoryTests.Stage();
			var player = stage.Player.GetComponent<PlayerCharacterController>();
			var crate = new GameObject("Crate");
			// ReadDivert reads the knot named by _value and destroys the listed objects.
			var trigger = Scene.Add<StoryTextTrigger>().Set("_type", StoryTrigger.StoryTriggerType.ReadDivert).Set("_value", "Talk_Margaret").Set("_toDestroyOnTriggerGo", new[] { crate });
			int heard = 0;
			trigger.OnTrigger = new UnityEngine.Events.UnityEvent<PlayerCharacterController>();
			trigger.OnTrigger.AddListener(p => heard++);

			trigger.Trigger(player);
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("I trust you."), 200));
			// Unity's == reports the destroyed crate as null.
			Assert.True(crate == null && heard == 1);

			// The Inspect type with nothing to destroy only runs the OnTrigger listeners.
			trigger.Set("_type", StoryTrigger.StoryTriggerType.Inspect).Set("_toDestroyOnTriggerGo", new GameObject[0]);
			trigger.Trigger(player);
			Assert.Equal(2, heard);
		}

		[Fact]
		public void PressOnTheDialogPanelClicksContinueAndLeavingItHidesTheTestPreview()
		{
			var preview = new GameObject("Preview", typeof(RectTransform)).AddComponent<SELVILIN.RPG.RPGTestPreview>().Set("_secondCardTransform", new GameObject("Card", typeof(RectTransform)).transform)
				.Set("_bonusModifierParent", new GameObject("Bonus", typeof(RectTransform)).transform).Set("_malusModifierParent", new GameObject("Malus", typeof(RectTransform)).transform);
			var next = Scene.Add<Button>("Next");
			int clicks = 0;
			next.onClick.AddListener(() => clicks++);
			var panel = Scene.Add<DialogGroup>().Set("_continueBtn", next).Set("_dialogWindow", Scene.Add<BaseDialogWindow>().Set("_testPreview", preview));
			panel.transform.position = new Vector3(500, 500, 0);

			// A click on the panel presses continue once and hides the test preview.
			UIInput.Click(panel.gameObject);
			Assert.Equal((1, false), (clicks, preview.gameObject.activeSelf));
			// Once the panel is not interactable, a click no longer reaches the button.
			panel.interactable = false;
			UIInput.Click(panel.gameObject);
			Assert.Equal(1, clicks);
		}
	}
}
