/*
 * Drives the character-choice screen through a registered scene. Its private fields are filled by
 * name, and only Margaret is allowed. Selecting Scare aims the spotlight's look-at constraint at
 * Scare's spine bone but leaves confirm non-interactable. Selecting Margaret aims the light at her
 * bone and makes confirm interactable. Confirming then leads through the registered loading screen
 * into the "Game" scene. There the GameManager's StartSettings name Character1, the first chapter,
 * a start transition and the HUD.
 */
using System.Threading.Tasks;
using SELVILIN.Extensions;
using SELVILIN.GGJ;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static SELVILIN.Tests.Part006SelectionTests;
using CharacterEnum = SELVILIN.Story.StoryCharacter.CharacterEnum;

namespace SELVILIN.Tests
{
	public class Part019SelectTests : EngineTest
	{
		[Fact]
		public void TheLightFollowsThePickConfirmWorksOnlyForAnAllowedOneAndTheGameStartsAsCharacter1()
		{
			Part006CharacterTests.Audio();
			Scene.Add<EventSystem>();
			Scene.Add<PlayerInput>();
			GGJChooseYourCharacter screen = null;
			LookAtConstraint light = null;
			Button confirm = null;
			PlayerCharacterController margaret = null, scare = null;
			GameManager manager = null;
			// The builder runs when the scene loads, so the locals declared above are filled only
			// after the load.
			Engine.RegisterScene("ChooseCharacter", s =>
			{
				var camera = Scene.Add<Camera>();
				camera.transform.position = new Vector3(0, 0.25f, -10);
				var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(GraphicRaycaster));
				OWHCharacterInfoFrame sheet = Part014OwhTests.Sheet(out _, out _, out _, out _);
				sheet.transform.SetParent(canvas.transform, false);
				confirm = Scene.Add<Button>("Confirm");
				(margaret, scare) = (Selectable("Margaret", 0), Selectable("Scare", 3));
				foreach (var character in new[] { margaret, scare })
					new GameObject("CC_Base_Spine02").transform.SetParent(character.transform.Find("Head"), false);
				light = Scene.Add<LookAtConstraint>();
				// One empty source is added so that GetSource(0) exists before any pick replaces
				// its transform.
				light.AddSource(new ConstraintSource());
				var spot = new GameObject("Selected").transform;
				spot.position = new Vector3(1.5f, 0, -3);
				// Each choice gets its character, and a profile is written straight into the
				// ProfileData auto-property's backing field.
				OWHChooseCharacter Choose(PlayerCharacterController c) => Choice<OWHChooseCharacter>(c.name, c).Set("<ProfileData>k__BackingField", Part017StoryTests.ProfileData());
				using (Engine.Loading())
					screen = Scene.Add<GGJChooseYourCharacter>().Set("_camera", camera).Set("_confirmBtnSelectable", confirm).Set("_eventSystem", EventSystem.current)
						.Set("_selectedTransform", spot).Set("_choosedTransform", new GameObject("Exit").transform).Set("_fadeImage", Scene.Add<Image>())
						.Set("_nextSceneBuildIndex", s.buildIndex + 1).Set("_characterInfoFrame", sheet).Set("_confirmCharacterFrame", confirm.gameObject)
						.Set("_characters", new[] { Choose(margaret), Choose(scare) }).Set("_raycaster", canvas.GetComponent<GraphicRaycaster>())
						.Set("_allowedCharacters", new BaseCharacterController[] { margaret }).Set("_lightLookAt", light);
			});
			Part019FlowTests.RegisterLoadingScreen();
			Engine.RegisterScene("Game", s => manager = Scene.Add<GameManager>());
			// The scene is loaded additively and made active one frame later, after the step has
			// run its builder.
			SceneManager.LoadSceneAsync("ChooseCharacter", LoadSceneMode.Additive);
			Engine.Step();
			SceneManager.SetActiveScene(SceneManager.GetSceneByName("ChooseCharacter"));
			Engine.Step();

			Task pick = screen.SelectCharacter(1);
			// The pick task can finish before the confirm frame appears, so the wait covers both,
			// up to 200 frames.
			Assert.True(Engine.RunUntil(() => pick.IsCompleted && confirm.gameObject.activeSelf, 200));
			// Scare is not in _allowedCharacters, so confirm stays non-interactable even though
			// the light follows the pick.
			Assert.Equal((scare.transform.Find("Head/CC_Base_Spine02"), false), (light.GetSource(0).sourceTransform, confirm.interactable));
			pick = screen.SelectCharacter(0);
			Assert.True(Engine.RunUntil(() => pick.IsCompleted && confirm.gameObject.activeSelf, 300));
			Assert.Equal((margaret.transform.Find("Head/CC_Base_Spine02"), true), (light.GetSource(0).sourceTransform, confirm.interactable));

			screen.OnConfirmBtnClick();
			// StepUntil comes from the static import of Part006SelectionTests. It waits for the
			// Game scene's builder to assign manager.
			Assert.True(StepUntil(() => manager != null && manager.StartSettings.Character == CharacterEnum.Character1));
			Assert.Equal((StoryChapter.First, true, true), (manager.StartSettings.Chapter, manager.StartSettings.PlayStartTransition, manager.StartSettings.DisplayHUD));
		}
	}
}
