using SELVILIN.Graph;
using SELVILIN.Story;
using UnityEngine.StandIn;
using System.Collections.Generic;
using System.Threading.Tasks;
using SELVILIN.AI;
using SELVILIN.Extensions;
using SELVILIN.OWH;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part017StoryTests : EngineTest
	{
		[Fact]
		public void StoryFunctionNodeLeavesByItsOneOutput()
		{
			var output = new PortData(new PortData.PortInfo("Out", "p1"), new[] { new PortData.ConnectedPortInfo("n2", "p2") });
			var node = new StoryFunctionNodeData("n1", new[] { "in" }, "HaveItem", Vector2.zero, output, "HaveItem", true, IValuable.ValuableType.Bool);

			Assert.Equal(new[] { output }, node.PortsData);
			Assert.Equal(("HaveItem", true, IValuable.ValuableType.Bool, true), (node.SelectedFunctionName, node.IsInline, node.ReturnType, output.Connected));
		}

		[Fact]
		public void NarratorTakesItsLocalizedNameOnceLocalizationIsReady()
		{
			var narrator = Scene.Add<Narrator>();
			Engine.Step(3);
			Assert.Null(narrator.Name);

			Scene.Localization();
			Engine.Step();
			Assert.Equal(("Narrator", "Narrator", null), (narrator.Name, narrator.SpeakerName, narrator.Face));
		}

		[Fact]
		public void DialogHistoryTakesOldLinesScrollsToTheNewestAndOpensOnItsButton()
		{
			var content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
			var bar = Scene.Add<Scrollbar>();
			bar.value = 1;
			var history = Scene.Add<DialogHistory>().Set("_content", content).Set("_button", Scene.Add<Button>()).Set("_scrollBar", bar);
			var line = new GameObject("Line_Txt", typeof(RectTransform));

			history.AddContent(line.transform);
			Assert.Same(content, line.transform.parent);
			Assert.True(Engine.RunUntil(() => bar.value == 0, 200));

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
			history.AddContent(new GameObject("Line_Txt", typeof(RectTransform)).transform, new GameObject("Other", typeof(RectTransform)).transform);
			var pool = new Queue<GameObject>();

			history.ClearText("Line_Txt", pool);
			history.ClearText("Line_Txt", pool);

			Assert.Single(pool);
			Assert.False(pool.Peek().activeSelf);
		}

		static (ChangeSceneTransition, Image, TextMeshProUGUI) Transition(List<bool> pTriggers)
		{
			Part001AudioTests.Audio();
			var (lBlack, lText) = (Scene.Add<Image>(), Scene.Add<TextMeshProUGUI>());
			ChangeSceneTransition lTransition;
			using (Engine.Loading())
				lTransition = Scene.Add<ChangeSceneTransition>().Set("_blackFadeTime", 0.1f).Set("_blackFadeIteration", 5).Set("_textFadeTime", 0.1f)
					.Set("_textFadeIteration", 5).Set("_readTime", 0.2f).Set("_text", lText).Set("_blackImage", lBlack);
			lTransition.ActiveTrigger += pTriggers.Add;
			return (lTransition, lBlack, lText);
		}

		[Fact]
		public void SceneTransitionCoversTheScreenShowsItsCaptionThenGoesAway()
		{
			var events = Scene.Add<EventSystem>();
			var triggers = new List<bool>();
			var (transition, black, text) = Transition(triggers);

			var show = transition.Show("Chapter 1");
			Assert.True(transition.gameObject.activeSelf);
			Assert.False(events.enabled);
			Assert.True(Engine.RunUntil(() => transition.HidedScreen, 100));
			Assert.Equal(1f, black.color.a);

			Assert.True(Engine.RunUntil(() => show.IsCompleted, 200));
			Assert.Equal((false, true, 0f, "Chapter 1"), (transition.gameObject.activeSelf, events.enabled, black.color.a, text.text));
			Assert.Equal(new[] { true, false }, triggers);
		}

		[Fact]
		public void CancelledTransitionStaysBlackUntilSomeoneSeesTheScreenHidden()
		{
			var (transition, black, _) = Transition(new List<bool>());
			var show = transition.Show("Chapter 1", true);
			Engine.Step(2);

			transition.Cancel();
			Engine.Step(20);
			Assert.False(show.IsCompleted);
			Assert.Equal(1f, black.color.a);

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
			Assert.Equal((true, 1f), (transition.gameObject.activeSelf, text.alpha));

			DeviceInput.PressAndRelease("<Keyboard>/space");
			Engine.Step();
			Assert.False(transition.gameObject.activeSelf);
		}

		/// <summary>The story scene: the story manager with its dialog window, narrator, character manager, transition
		/// screen and a cast of a player (Henry) and an ally (Margaret), each character as its prefab holds it.</summary>
		sealed class StoryStage
		{
			public StoryManager Story;
			public DialogWindow Window;
			public RectTransform Lines;
			public GameObject Choices;
			public OWHPlayerCharacter Player;
			public OWHAICharacter Ally;

			public string[] Shown => System.Array.ConvertAll(Lines.GetComponentsInChildren<TextMeshProUGUI>(), t => t.text);
		}

		internal static CharacterProfileData ProfileData() => ScriptableObject.CreateInstance<CharacterProfileData>()
			.Set("_strength", new AttributeData(Attribute.AttributeType.Strength, 40)).Set("_endurance", new AttributeData(Attribute.AttributeType.Endurance, 40))
			.Set("_dexterity", new AttributeData(Attribute.AttributeType.Dexterity, 40)).Set("_agility", new AttributeData(Attribute.AttributeType.Agility, 40))
			.Set("_mind", new AttributeData(Attribute.AttributeType.Mind, 40)).Set("_melee", new SkillData(Skill.SkillType.Melee, SELVILIN.RPG.SkillExpertise.Expertise.Untrained))
			.Set("_shooting", new SkillData(Skill.SkillType.Shooting, SELVILIN.RPG.SkillExpertise.Expertise.Untrained)).Set("_stealth", new SkillData(Skill.SkillType.Stealth, SELVILIN.RPG.SkillExpertise.Expertise.Untrained));

		internal static T Character<T, C>(StoryCharacter.CharacterEnum pCharacter, string pName, bool pMale) where T : OWHCharacter where C : BaseCharacterController
		{
			var lBag = ScriptableObject.CreateInstance<BagData>().Set("_xSlotCapacity", (byte)2).Set("_ySlotCapacity", (byte)2);
			var lController = Part006CharacterTests.Character<C>(Vector3.zero, pName);
			using (Engine.Loading())
			{
				var lCharacter = lController.gameObject.AddComponent<T>().Set("_controller", lController).Set("_animator", lController.GetComponent<Animator>()).Set("_charEnum", pCharacter).Set("_male", pMale).Set("_entity", ScriptableObject.CreateInstance<NPCBrain>().Set("_name", pName).Set("_personalityTraits", new List<PersonalityTrait>()))
					.Set("_inventory", new OWHInventory().Set("_itemsParent", new GameObject("Carried"))).Set("_bagData", lBag)
					.Set("_profileData", ProfileData());
				if (lCharacter is OWHPlayerCharacter)
				{
					var lVolume = Scene.Add<UnityEngine.Rendering.Volume>();
					lVolume.sharedProfile = ScriptableObject.CreateInstance<UnityEngine.Rendering.VolumeProfile>();
					lCharacter.Set("_volumeProfile", lVolume);
				}
				return lCharacter;
			}
		}

		static StoryStage Stage()
		{
			var lStage = new StoryStage();
			Scene.Localization();
			Part001AudioTests.Audio();
			Scene.Add<EventSystem>();
			using (Engine.Loading())
			{
				var lTime = Scene.Add<TimeManager>().Set("GameTime", (SerializableDate)new System.DateTime(1920, 6, 1, 8, 0, 0));
				foreach (var lField in typeof(TimeManager).GetFields())
					if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(lField.FieldType)) lField.SetValue(lTime, System.Activator.CreateInstance(lField.FieldType));
			}
			lStage.Player = Character<OWHPlayerCharacter, PlayerCharacterController>(StoryCharacter.CharacterEnum.Henry, "Henry", true);
			lStage.Ally = Character<OWHAICharacter, AICharacterController>(StoryCharacter.CharacterEnum.Margaret, "Margaret", false);
			var lCharacters = Scene.Add<CharacterManager>().Set("_player", lStage.Player).Set("_npcCharacters", new[] { lStage.Ally });

			var lLine = Scene.Add<TextMeshProUGUI>("Line");
			var lChoice = Scene.Add<ChoiceBtn>("Choice").Set("_text", Scene.Add<TextMeshProUGUI>("ChoiceText")).Set("_iconImg", Scene.Add<Image>("Icon"));
			lStage.Lines = (RectTransform)new GameObject("Lines", typeof(RectTransform)).transform;
			lStage.Choices = new GameObject("Choices", typeof(RectTransform));
			var lPreview = Scene.Add<SELVILIN.RPG.RPGTestPreview>().Set("_secondCardTransform", new GameObject("Card", typeof(RectTransform)).transform)
				.Set("_bonusModifierParent", new GameObject("Bonus", typeof(RectTransform)).transform).Set("_malusModifierParent", new GameObject("Malus", typeof(RectTransform)).transform);
			var lCamera = Scene.Add<CameraController>();
			lCamera.enabled = false;
			using (Engine.Loading())
				lStage.Window = Scene.Add<DialogWindow>().Set("_cameraController", lCamera).Set("_textPrefab", lLine.gameObject).Set("_choicePrefab", lChoice.gameObject)
					.Set("_textParentGroup", lStage.Lines).Set("_choicesPanel", lStage.Choices).Set("_continueGrp", Scene.Add<Button>("Continue")).Set("_dialogGrp", Scene.Add<Button>("Dialog"))
					.Set("_scrollbar", Scene.Add<Scrollbar>()).Set("_timedChoiceImage", Scene.Add<Image>("Timer")).Set("_timedChoiceBackground", new GameObject("TimerBack"))
					.Set("_testPreview", lPreview).Set("_talkFontStyles", new BaseDialogWindow.TalkFontStyle[0]).Set("_currentFace", Scene.Add<Image>("Face"));
			lStage.Window.gameObject.SetActive(false);
			var (lTransition, _, _) = Transition(new List<bool>());
			var lAsset = new TextAsset("") { name = "MAIN" };
			using (Engine.Loading())
				lStage.Story = Scene.Add<StoryManager>().Set("_storyAsset", lAsset).Set("_dialogWindow", lStage.Window).Set("_nPCFiles", new NPCStoryFile[0])
					.Set("_playerFiles", new string[0]).Set("_narrator", Scene.Add<Narrator>()).Set("_characterManager", lCharacters).Set("_sceneTransition", lTransition)
					.Set("_tvDistinctions", new CharactersRelationByLocale[0]);
			Assert.True(Engine.RunUntil(() => lStage.Story.IsReady, 20));
			var lInit = lStage.Story.InitStory(lStage.Player, new OWHAICharacter[] { lStage.Ally }, StoryChapter.CHAPITRE1, StoryScene.Intro);
			Assert.True(StepUntil(() => lInit.IsCompleted));
			return lStage;
		}

		[Fact]
		public void StoryForACastPlaysAKnotLineByLineAndTakesTheChosenReply()
		{
			var stage = Stage();

			var read = stage.Story.ReadDiverts("Prologue");
			Assert.True(Engine.RunUntil(() => stage.Shown.Length == 1 && stage.Window.CurrentText.EndsWith("Hello."), 200));
			Assert.True(stage.Window.gameObject.activeSelf);
			stage.Window.ContinueStory();
			Assert.True(Engine.RunUntil(() => stage.Window.HasChoice, 500));
			Assert.Contains("Margaret looks at him.", stage.Window.CurrentText);

			stage.Window.SetChoice(0);
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("I trust you."), 300));
			Assert.Equal(1, stage.Story.GetVar<int>("Trust"));
			Assert.DoesNotContain(Logs, l => l.type == LogType.Exception || l.type == LogType.Error);
		}
	}
}
