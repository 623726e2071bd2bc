using System.IO;
using System.Linq;
using FMOD.StandIn;
using Ink;
using SELVILIN.Extensions;
using SELVILIN.Graph;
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
			string data = Addressables.DataFolder;
			Addressables.DataFolder = Directory.CreateTempSubdirectory().FullName;
			try
			{
				string story = Directory.CreateDirectory(Path.Combine(Addressables.DataFolder, "Story")).FullName;
				File.WriteAllText(Path.Combine(story, "MAIN.ink"), "INCLUDE Ch1\\Intro.ink\n-> Intro\n");
				File.WriteAllText(Path.Combine(story, "Intro.ink"), "=== Intro ===\nIntro_01\n-> END\n");
				var handler = new TextAssetFileHandler();
				Await(handler.Load().ContinueWith(_ => 0));

				var compiled = new Compiler(handler.LoadInkFileContents("MAIN"), new Compiler.Options { fileHandler = handler }).Compile();
				Assert.Equal("Intro_01", compiled.Continue().Trim());
			}
			finally { Addressables.DataFolder = data; }
		}

		[Fact]
		public void InkSourcesFromDiskResolveIncludesUnderTheirFolder()
		{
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
			var doc = new InkFunctionXml("GetActorName", "<summary>The name</summary>");
			Assert.Equal(("function", "GetActorName", "The name"), (doc.DocumentElement.Name, doc.DocumentElement.GetAttribute("name"), doc.DocumentElement.InnerText.Trim()));

			// ValidateFunction has no caller yet; it is reached as the class would reach it.
			var validate = typeof(InkFunctionXml).GetMethod("ValidateFunction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			string good = "<function name=\"F\"><summary>s</summary><param name=\"p\"><summary>s</summary><value>int</value></param><returns><summary>s</summary><value>int</value></returns></function>";
			Assert.True((bool)validate.Invoke(doc, new object[] { good }));
			Assert.False((bool)validate.Invoke(doc, new object[] { "<function name=\"F\"><summary>s</summary></function>" }));
		}
	
		[Fact]
		public void ChoiceButtonSelectsOnHoverSubmitsItsIndexOnClickAndGivesSelectionBack()
		{
			new GameObject("EventSystem").AddComponent<EventSystem>();
			using (Engine.Loading())
				Scene.Add<AudioManager>().Set("_overlay", "event:/UI/Overlay");
			var back = new GameObject("Back");
			var icon = Scene.Add<Image>("Icon");
			var choice = Scene.Add<ChoiceBtn>("Choice").Set("_text", Scene.Add<TextMeshProUGUI>("Text")).Set("_iconImg", icon).Set("_buttonEvent", "event:/UI/Choose");
			int submitted = -1, selected = -1, deselected = 0;
			choice.Init(2, back, i => submitted = i, i => selected = i, e => deselected++);

			UIInput.Click(choice.gameObject);
			Assert.Equal((2, 2, 1), (submitted, selected, deselected));
			Assert.Same(back, EventSystem.current.currentSelectedGameObject);
			Assert.Equal((Color.black, true), (choice.TextMesh.color, icon.gameObject.activeSelf));
			Assert.NotNull(Device.Last("event:/UI/Overlay"));
			Assert.NotNull(Device.Last("event:/UI/Choose"));

			var off = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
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
			story.BindExternalFunction("SetSpeakerNarratorAndReceiver", (System.Action<string, string>)((a, b) => calls.Add(a + b)));
			story.BindExternalFunction("SetSpeaker", (System.Action<string, string, string>)((a, b, c) => calls.Add(a + b + c)));
			story.Continue();
			Assert.Equal(new[] { "DialogMan", "WomanDialogPlayer" }, calls);
		}

		private static PortData Port(string pName) => new PortData(new PortData.PortInfo(pName, pName + "Guid"), null);

		/// <summary>A knot (or, with a parent, a stitch) holding one dialogue node and otherwise empty.</summary>
		private static StoryGroupData Group(string pTitle, DialogueNodeData pNode, string pParentKnot = null)
		{
			var args = new System.Collections.Generic.List<object> { pTitle, Vector2.zero, new OutputNodeData(pTitle + "In", null, "In", Vector2.zero, Port("out")) };
			foreach (var type in typeof(StitchData).GetConstructors()[0].GetParameters().Skip(3).Take(16))
				args.Add(System.Array.CreateInstance(type.ParameterType.GetElementType(), 0));
			args.Add(new[] { pNode });
			if (pParentKnot != null) args.Add(pParentKnot);
			return (StoryGroupData)System.Activator.CreateInstance(pParentKnot == null ? typeof(StoryGroupData) : typeof(StitchData), args.ToArray());
		}

		private static DialogueNodeData Line(string pGuid, params ChoicePortData[] pChoices) =>
			new DialogueNodeData(pGuid, new[] { "in" }, "Line", Vector2.zero, "Hello", pChoices, Port(pGuid + "Fallback"), 300, new SpeakerGraphSave());

		[Fact]
		public void DialogueGraphListsKnotsThenStitchesAndEveryNodeOnce()
		{
			var choice = new ChoicePortData(new PortData.PortInfo("c", "cGuid"), null, "Yes", true, false, new SpeakerGraphSave(), null, null);
			DialogueNodeData loose = Line("loose", choice), inKnot = Line("inKnot"), inStitch = Line("inStitch");
			var graph = ScriptableObject.CreateInstance<DialogueContainer>();
			graph.DialogueNodeDatas.Add(loose);
			graph.StitchDatas.Add((StitchData)Group("Stitch", inStitch, "Knot"));
			graph.KnotDatas.Add(Group("Knot", inKnot));

			Assert.Equal(new[] { "Knot", "Stitch" }, graph.AllGroups.Select(g => g.Title));
			Assert.Equal(new[] { "loose", "KnotIn", "inKnot", "StitchIn", "inStitch" }, graph.AllNodes.Select(n => n.Guid));
			Assert.Equal(new PortData[] { choice, loose.FallbackPortData }, loose.PortsData);
			Assert.Equal("Knot", graph.StitchDatas[0].ParentKnot);
		}

		[Fact]
		public void LegacyDialogueSpeakerTakesTheNewReceiverAndStartTypes()
		{
			var old = new Speaker(CharacterEnum.Man, Speaker.SpeakerType.Character, null);
			DialogMessage Message(DialogMessageType pType) => new DialogMessage(DialogMessageReceiverType.Characters, pType, CharacterEnum.Woman) { Characters = CharacterEnum.Woman, Guid = "port" };
			Speaker Migrated(DialogMessageType pType) => Line("n").Set("_newSpeaker", false).Set("_speakerObj", old).Set("_talkToObj", Message(pType)).GetSpeaker.Speaker;

			Assert.Equal((CharacterEnum.Man, Speaker.SpeakerType.Character), (Migrated(DialogMessageType.Dialog).Value, Migrated(DialogMessageType.Dialog).Type));
			Assert.Equal(new DialogMessage(DialogMessageReceiverType.Characters, DialogMessageType.StartDialog, CharacterEnum.Player), Migrated(DialogMessageType.Dialog).Message);
			Assert.Equal(new DialogMessage(DialogMessageReceiverType.MuleMessage, DialogMessageType.Mule, CharacterEnum.Player), Migrated(DialogMessageType.Mule).Message);
			Assert.Equal(new DialogMessage(DialogMessageReceiverType.Debate, DialogMessageType.StartDebate, CharacterEnum.Woman), Migrated(DialogMessageType.Debate).Message);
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

			Assert.Same(clue, refs.GetClue("Obj_Clue_" + guid));
			Assert.Same(fear, refs.GetEmotionalEvent(guid));
			Assert.Null(refs.GetClue("Obj_Clue_" + guid.Replace('0', 'f')));
		}
	}
}
