/*
 * Checks game-specific pieces: a debug key that grants a clue, the parameters and story diverts
 * GGJCh1ProgressionManager produces for clues, and the end-of-game summary window. Characters,
 * casts and the story stage come from helpers in Part014OwhTests and Part017StoryTests. Each test
 * sets private fields by name inside Engine.Loading(), then drives input or calls the manager
 * directly.
 */
using System.Collections.Generic;
using SELVILIN.Clues;
using SELVILIN.GGJ;
using SELVILIN.OWH;
using SELVILIN.Story;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Components;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using CharacterEnum = SELVILIN.Story.StoryCharacter.CharacterEnum;

namespace SELVILIN.Tests
{
	public class Part019GameTests : EngineTest
	{
		[Fact]
		public void KGrantsTheDebugClueOnce()
		{
			var player = Part014OwhTests.Player(out _, false);
			var clue = ScriptableObject.CreateInstance<Clue>();
			clue.ID = 3;
			using (Engine.Loading())
				Scene.Add<TestScript>().Set("_player", player).Set("_clue", clue);
			Engine.Step();

			DeviceInput.PressAndRelease("<Keyboard>/k");
			Engine.Step();
			// A second press of K must not add the clue again: the count stays 1.
			DeviceInput.Press("<Keyboard>/k");
			Engine.Step();
			Assert.Equal(1, player.CluesCount);
			Assert.True(player.HaveClue(clue));
		}

		[Fact]
		public void InkGetsTheClueParamsWithThePlayedGirlAndTheMurdererFlags()
		{
			var player = Part017StoryTests.Character<OWHPlayerCharacter, PlayerCharacterController>(CharacterEnum.Girl, "Lea", false);
			var npcs = new List<OWHAICharacter>();
			foreach (var (who, name) in new[] { (CharacterEnum.Margaret, "Margaret"), (CharacterEnum.Albert, "Albert"), (CharacterEnum.Henry, "Henry") })
				npcs.Add(Part017StoryTests.Character<OWHAICharacter, AICharacterController>(who, name, true));
			var cast = Scene.Add<CharacterManager>().Set("_player", player).Set("_npcCharacters", npcs.ToArray());
			GGJCh1ProgressionManager progression;
			using (Engine.Loading())
				progression = Scene.Add<GGJCh1ProgressionManager>().Set("_characterManager", cast).Set("_cluesForNPC", new NPCCluesReaction().Set("CluesForNPC", new NPCClues[0]));

			// The played character is the girl. The test expects the first two values to match for
			// Henry and Albert, and only the third to differ: true for Henry, false for Albert.
			Assert.Equal(new object[] { false, true, true }, progression.GetParamsForClue(CharacterEnum.Henry, 4));
			Assert.Equal(new object[] { false, true, false }, progression.GetParamsForClue(CharacterEnum.Albert, 4));
			Assert.True(progression.StoryDeadEnd().IsCompleted);
		}

		[Fact]
		public void AskingAnNpcAboutAClueReadsItsStitchWithWhetherItWasAskedBefore()
		{
			var stage = Part017StoryTests.Stage();
			var clue = ScriptableObject.CreateInstance<Clue>();
			clue.ID = 12;
			var albert = Part017StoryTests.Character<OWHAICharacter, AICharacterController>(CharacterEnum.Albert, "Albert", true);
			var john = Part017StoryTests.Character<OWHAICharacter, AICharacterController>(CharacterEnum.John, "John", true);
			var cast = stage.Cast.Set("_npcCharacters", new[] { stage.Ally, albert, john });
			GGJCh1ProgressionManager progression;
			using (Engine.Loading())
				progression = Scene.Add<GGJCh1ProgressionManager>().Set("_storyManager", stage.Story).Set("_characterManager", cast).Set("_cluesForNPC", new NPCCluesReaction()
					.Set("CluesForNPC", new[] { new NPCClues().Set("<Character>k__BackingField", CharacterEnum.Margaret).Set("<CluesRelated>k__BackingField", new[] { clue }) }));

			progression.ReadClueDivert(CharacterEnum.Margaret, 12);
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("Hello."), 200));
			// After the first reading, the manager records that Margaret was asked about clue 12.
			Assert.True(progression.NPCAskedAboutClue(CharacterEnum.Margaret, 12));
			progression.ReadClueDivert(CharacterEnum.Margaret, 12);
			stage.Window.ContinueStory();
			Assert.True(Engine.RunUntil(() => stage.Window.CurrentText.EndsWith("I trust you."), 200));
			// Neither reading may log an error or exception.
			Assert.DoesNotContain(Logs, l => l.type == LogType.Error || l.type == LogType.Exception);
		}

		[Fact]
		public void SummaryShowsThePlayAndTheEndingPictureOfThePlayedCharacterAndAnyKeyCloses()
		{
			Scene.Localization();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			var player = Part017StoryTests.Character<OWHPlayerCharacter, PlayerCharacterController>(CharacterEnum.Girl, "Lea", false);
			Sprite plank = Sprite.Blank("plank"), girl = Sprite.Blank("girl"), man = Sprite.Blank("man");
			SummaryCanvas.EndStatePlayerSprite Entry(GameManager.EndState pEnd, CharacterEnum pWho, Sprite pSprite) => (SummaryCanvas.EndStatePlayerSprite)((object)new SummaryCanvas.EndStatePlayerSprite())
				.Set("<EndState>k__BackingField", pEnd).Set("<PlayedCharacter>k__BackingField", pWho).Set("<Sprite>k__BackingField", pSprite);
			var go = new GameObject("Summary");
			// The summary starts hidden, so Show is what must activate it.
			go.SetActive(false);
			var close = Scene.Add<Button>("Close");
			int closed = 0;
			close.onClick.AddListener(() => closed++);
			var texts = new[] { "Character", "Time", "Clues" };
			var events = System.Array.ConvertAll(texts, t => Scene.Add<LocalizeStringEvent>(t));
			var summary = go.AddComponent<SummaryCanvas>().Set("_selectedCharacter", events[0]).Set("_gameTime", events[1]).Set("_clues", events[2])
				.Set("_closeButton", close).Set("_backgroundImage", go.AddComponent<Image>())
				.Set("_endBackgroundSprites", new[] { Entry(GameManager.EndState.ReefPlank, CharacterEnum.Man, man), Entry(GameManager.EndState.ReefPlant, CharacterEnum.Girl, plank), Entry(GameManager.EndState.ReefPlank, CharacterEnum.Girl | CharacterEnum.Scare, girl) });

			summary.Show(player, GameManager.EndState.ReefPlank, "3m 5s");
			summary.Select();
			Engine.Step();
			Assert.True(go.activeSelf);
			Assert.Same(girl, go.GetComponent<Image>().sprite);
			Assert.Equal(new object[] { "Lea" }, events[0].StringReference.Arguments);
			Assert.Equal(new object[] { "3m 5s" }, events[1].StringReference.Arguments);
			// The player holds no clues, so the clue count argument is 0.
			Assert.Equal(new object[] { 0 }, events[2].StringReference.Arguments);
			// Select is expected to put focus on the close button.
			Assert.Equal(close.gameObject, EventSystem.current.currentSelectedGameObject);

			EventSystem.current.SetSelectedGameObject(go);
			// With focus back on the summary, Cancel and Submit must each trigger close, giving 2
			// clicks.
			UIInput.Cancel();
			UIInput.Submit();
			Assert.Equal(2, closed);
		}
	}
}
